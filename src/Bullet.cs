/*
 * Fires a projectile at the object tagged Player when the bullet spawns. The bullet is pushed once
 * toward the player and is not steered after that. It is destroyed when it touches the player,
 * after dealing damage, or when it gets too far from the player.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    Collider2D myCd;
    int damage;
    GameObject player;
    int distancetoDespawn;
    Rigidbody2D myrb;
    int speed;
    
    // Start is called before the first frame update
    void Start()
    {
        damage = 5;
        distancetoDespawn = 150;
        speed = 200;
        // The bullet's target and its despawn distance both depend on this player reference, which
        // is taken once at spawn.
        player = GameObject.FindGameObjectWithTag("Player");
        myrb = GetComponent<Rigidbody2D>();
        Vector2 direction = player.transform.position - transform.position;
        // A single force, applied once, of 200 along the unit direction; after this, physics alone
        // moves the bullet.
        myrb.AddForce(direction.normalized * speed);
    }

    // Update is called once per frame
    void Update()
    {
        checkifOutofBounds();
    }
    private void OnTriggerStay2D(Collider2D collision){
        if (collision.gameObject.tag.Equals("Player"))
        {
            // Applies the fixed damage of 5 through the player's clamped hit, then removes the
            // bullet so it hits only once.
            collision.gameObject.GetComponent<PlayerController>().hit(damage);
            Destroy(this.gameObject);
        }
    }
    private void checkifOutofBounds()
    {
        // Euclidean distance to the player; for example, a bullet 120 units right and 100 up is
        // about 156 away, which is past 150, so it is destroyed.
        if (distancetoDespawn < Mathf.Sqrt(Mathf.Pow(transform.position.x - player.transform.position.x,2) + Mathf.Pow(transform.position.y - player.transform.position.y, 2)))
        {
            Destroy(this.gameObject);
        }
        
    }
}
