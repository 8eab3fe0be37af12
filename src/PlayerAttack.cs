/*
 * Player hitbox that looks like the enemy hitbox. Its sprite turns red while isAttacking is set
 * and white otherwise. The flag starts false and changes only through setIsAttacking, since this
 * class itself never sets it to true.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour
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
        // Looks for an enemy characteristics component on this object or its parents.
        myChar = GetComponentInParent<CoreEnemyCharacteristics>();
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
        Input.GetKey(KeyCode.Mouse0);
        updateGraphic();
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag.Equals("Enemy"))
        {
        }
    }
    void updateGraphic()
    {
        // The colour is set again every frame from the flag, so any setIsAttacking call shows on
        // the next Update.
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
    /// <summary>
    /// The parameter hides the field, so this. is needed to store it.
    /// </summary>
    public void setIsAttacking(bool isAttacking)
    {
        this.isAttacking = isAttacking;
    }

    
}
