/*
 * Player melee hitbox. Each frame it sits one unit from the player in the last direction moved.
 * Holding P starts a swing that lasts 0.1 s of game time, with a 0.1 s gap before the next. While
 * a swing is active, the first enemy in the trigger takes the player's current strength as damage
 * and ends the swing.
 */
using UnityEngine;

public class PlayerAttackHitbox : MonoBehaviour
{
    PlayerMovement myPlayerMovement;
    bool isAttacking;
    SpriteRenderer mySprite;
    PlayerController myPlayerController;
    double timeofLastAttack;
    double attackCooldown;
    GameplayManager gm;
    double timeofAttack;
    StatChanges myStatChange;
    bool isStatChange;
    // Start is called before the first frame update
    void Start()
    {
        myPlayerMovement = GetComponentInParent<PlayerMovement>();
        myPlayerController = GetComponentInParent<PlayerController>();
        mySprite = GetComponent<SpriteRenderer>();
        gm = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
        // Both durations are in GameplayManager time, which is seconds added up from deltaTime.
        attackCooldown = .1;
        timeofAttack = .1;
        if (myStatChange == null)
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
        // getDirection is a unit vector, or zero before the player first moves, in which case the
        // hitbox sits on the player.
        transform.position = myPlayerMovement.getDirection() + (Vector2)myPlayerMovement.transform.position;
        updateGraphic();
        // updateAttack runs before attack, so a swing started this frame is not cleared on the
        // same frame.
        updateAttack();
        if (Input.GetKey(KeyCode.P))
        {
            attack();
        }
    }
    void updateGraphic()
    {
        if (isAttacking)
        {
            mySprite.color = Color.red;
        }
        else
        {
            mySprite.color = Color.white;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
       if (isAttacking && collision.gameObject.tag.Equals("Enemy"))
        {
            // Clearing the flag first makes each swing hit one enemy, even if several overlap.
            isAttacking = false;
            CoreCharacteristics target = collision.gameObject.GetComponent<CoreCharacteristics>();
            target.hit(myPlayerController.getCurrentStrength());
            if (isStatChange)
            {
                target.addStatChange(myStatChange);

            }
            Debug.Log(target.getCurrentHealth() + "/" + target.getHealth());

        }

    }
    void attack()
    {
        if (!isAttacking)
        {
            // timeofLastAttack starts at 0, so the first swing needs time past 0.1. After a swing
            // at 2.00, the next one is allowed once time passes 2.10.
            if (gm.getTime() - attackCooldown > timeofLastAttack)
            {
                timeofLastAttack = gm.getTime();
                isAttacking = true;
            }
        }

    }
    void updateAttack()
    {
        // A swing at 2.00 stays active until time passes 2.10.
        if (gm.getTime() > timeofLastAttack+timeofAttack)
        {
            isAttacking = false;
        }
    }
}
