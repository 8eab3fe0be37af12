/*
 * Moves the player from WASD input by adding to the rigidbody velocity. Left Shift adds a dodge
 * impulse. The last direction moved is kept for the attack hitbox. Update moves the player first
 * and then records the direction, so the direction already reflects this frame's input.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public int speed;
    public int dodgeSpeed;
    Rigidbody2D myrb;
    Vector2 directions;
    // Start is called before the first frame update
    void Start()
    {
        myrb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        basicPlayerMovement();
        updateDirection();
    }

    void basicPlayerMovement(){
        if(Input.GetKey(KeyCode.W)){
            // speed is added on every frame the key is held, so velocity builds up over frames
            // unless something else lowers it.
            myrb.velocity += new Vector2(0,speed);
        }
        if(Input.GetKey(KeyCode.A)){
            myrb.velocity += new Vector2(-speed,0);
        }
        if(Input.GetKey(KeyCode.D)){
            myrb.velocity += new Vector2(speed,0);
        }
        if(Input.GetKey(KeyCode.S)){
            myrb.velocity += new Vector2(0,-speed);
        }
        if(Input.GetKeyDown(KeyCode.LeftShift)){
            // When the player is still, the normalized velocity is zero and the dodge adds no
            // force.
            Vector2 dodgeDirection = myrb.velocity.normalized;
            myrb.AddForce(dodgeDirection*dodgeSpeed,ForceMode2D.Impulse);
        }
    }
    public void updateDirection()
    {
        // While stopped, the direction keeps its last nonzero value, so the player keeps facing
        // where it last moved.
        if (myrb.velocity != new Vector2(0, 0))
        {
            directions = myrb.velocity.normalized;
        }
    }
    public Vector2 getDirection()
    {
        return directions;
    }
}
