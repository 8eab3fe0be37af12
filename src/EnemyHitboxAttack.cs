/*
 * Melee hitbox for an enemy. It is armed by the parent CoreEnemyCharacteristics and turns red
 * while armed. The first collision with the player disarms it and damages the player with the
 * parent's current strength. If a StatChanges component sits on the hitbox, its values are also
 * copied into a free slot on the player.
 */
using UnityEngine;

public class EnemyHitboxAttack : MonoBehaviour
{
    bool isAttacking;
    BoxCollider2D myCollider;
    CoreEnemyCharacteristics myChar;
    SpriteRenderer mySprite;
    bool isStatChange;
    StatChanges myStatChange;
    // Start is called before the first frame update
    void Start()
    {

        mySprite = GetComponent<SpriteRenderer>();
        myCollider = GetComponent<BoxCollider2D>();
        isAttacking = false;
        myChar = GetComponentInParent<CoreEnemyCharacteristics>();
        // Having the component is optional; its presence alone decides whether hits also apply a
        // stat change.
        myStatChange = GetComponent<StatChanges>();
        if(myStatChange == null)
        {
            isStatChange = false;
        }
        else
        {
            isStatChange = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        updateGraphic();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        
        if (collision.gameObject.tag.Equals("Player")&& isAttacking)
        {
            // Disarming first limits damage to one collision per arming.
            isAttacking = false;
            PlayerController target = collision.gameObject.GetComponent<PlayerController>();
            // The damage is the parent's current strength, which is 10 after initAllStats unless
            // it has been changed.
            target.hit(myChar.getCurrentStrength());
            if (isStatChange)
            {
                // The player copies the values, so this component can be reused for later hits.
                target.addStatChange(myStatChange);

            }
        }
    }
    void updateGraphic()
    {
        // The colour shows the armed state every frame.
        if (isAttacking)
        {
            mySprite.color = Color.red;
        }
        else
        {
            mySprite.color = Color.white;
        }
    }
    public bool getIsAttacking()
    {
        return isAttacking;
    }
    public void setIsAttacking(bool isAttacking)
    {
        this.isAttacking = isAttacking;
    }


}
