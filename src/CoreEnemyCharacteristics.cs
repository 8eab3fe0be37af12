/*
 * Gives an enemy a periodic melee attack. Once per second of game time it arms the hitbox held by
 * its first child. The hitbox deals the damage itself when it collides while armed.
 */
using UnityEngine;

public class CoreEnemyCharacteristics: CoreCharacteristics
{
    private int attack;
    private EnemyHitboxAttack myHitboxAttack;
    Transform hitboxTransform;
    GameObject child;
    // Start is called before the first frame update
    void Start()
    {
        // The first child must carry EnemyHitboxAttack; a different child order breaks the attack.
        hitboxTransform = gameObject.transform.GetChild(0);
        child = gameObject.transform.GetChild(0).gameObject;
        myHitboxAttack = child.GetComponent<EnemyHitboxAttack>();
        initAllStats();
        initAllStatusEffects();
        myGameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
        setCount(0);
        attack = 1;
    }

    // Update is called once per frame
    void Update()
    {
        // count starts at 0, so the enemy arms at time 0, again at 1, and so on. If time jumps
        // ahead, it catches up one arm per frame.
        if(getCount() <= myGameManager.getTime())
        {
            incrementCount();
            myHitboxAttack.setIsAttacking(true);
        }
    }

    public int Hit()
    {
        return attack;
    }
    public int getAttack()
    {
        return attack;
    }

}
