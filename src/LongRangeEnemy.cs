using UnityEngine;

public class LongRangeEnemy: CoreCharacteristics
{
    public GameObject bullet;
    // Start is called before the first frame update
    void Start()
    {   
        initAllStats();
        initAllStatusEffects();
        myGameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
        setCount(0);
    }

    // Update is called once per frame
    void Update()
    {
        ifDead();
        incrementCount();
        // This counts frames, not seconds, so the firing rate follows the frame rate: one bullet
        // per 100 frames.
        if(getCount() >= 100)
        {
            attack();
            setCount(0);
        }
    }
    private void attack()
    {
        Instantiate(bullet,transform.position,Quaternion.identity);
    }
}
