using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a child of the shadow sprite. It keeps that parent's sorting order one below the
/// lowest-ordered obstacle it overlaps, so the shadow draws behind it.
/// </summary>
public class LayerSorter : MonoBehaviour
{

    public List<Obstacle> obstacles = new List<Obstacle>();
    SpriteRenderer SR;

    private void Awake()
    {
        // Needs a parent that has a SpriteRenderer.
        SR = transform.parent.GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Obstacle")
        {
            Obstacle _obstacle = col.GetComponent<Obstacle>();

            // Find out which object is closer to us
            if (obstacles.Count == 0 || col.gameObject.GetComponent<SpriteRenderer>().sortingOrder -1 < SR.sortingOrder)
            {
                SR.sortingOrder = col.gameObject.GetComponent<SpriteRenderer>().sortingOrder-1;
            }

            // Added after the check, so an empty list means this is the first overlapping
            // obstacle.
            obstacles.Add(_obstacle);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Obstacle")                // REMOVE an obstacle from our dynamic sorting order list
        {
            Obstacle _obstacle = col.GetComponent<Obstacle>();
            obstacles.Remove(_obstacle);

            if (obstacles.Count == 0)
            {
                // the closest object is a high order number, it's a good way to keep shadow BEHIND bush
                SR.sortingOrder = 20000;
            }
            else
            {
                // Sort list and match the lowest sorting order
                obstacles.Sort();
                // Sort uses Obstacle.CompareTo, which is ascending by sorting order, so index 0
                // holds the lowest.
                SR.sortingOrder = obstacles[0].gameObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
            }
        }
    }
}
