/*
 * Basic types for the tile grid. Coordinate is a mutable integer pair. Tile joins a coordinate, a
 * wall flag and its scene object. Obstacle orders sprites by sorting order, so LayerSorter's list
 * sort puts the lowest order first.
 */
using UnityEngine;

public class Coordinate{
    public int x;
    public int y;

    public Coordinate(int _x, int _y){
        x = _x;
        y = _y;
    }

}

public static class GameData{
    /// <summary>
    /// A static field that can be changed at run time, shared by everything that reads it.
    /// </summary>
    public static int MINIMUM_PASSAGEWAYS = 10;
}

public class Obstacle : MonoBehaviour, System.IComparable<Obstacle>
{
    [HideInInspector]
    public SpriteRenderer SR;

    void Awake()
    {
        SR = GetComponent<SpriteRenderer>();
    }


    void Update()
    {

    }

    /// <summary>
    /// Ascending by sortingOrder: 3 against 7 gives -1, so 3 sorts first. Equal orders give 0.
    /// </summary>
    public int CompareTo(Obstacle other)
    {
        if (SR.sortingOrder > other.gameObject.GetComponent<SpriteRenderer>().sortingOrder)
        {
            return 1;
        }
        else if (SR.sortingOrder < other.gameObject.GetComponent<SpriteRenderer>().sortingOrder)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}

public class Tile
{
    public Coordinate position;
    /// <summary>
    /// Reads the scene object's world position, so tileGameObject must be assigned before this is
    /// used.
    /// </summary>
    public Vector2 vectorPosition{get{return tileGameObject.transform.position;}}
    public bool isWall;

    public GameObject tileGameObject;

    /// <summary>
    /// Reads through position, so a tile built with a null coordinate throws here.
    /// </summary>
    public int x{get{return getPosition().x;}}

    public int y{get{return getPosition().y;}}
    public Tile(Coordinate _position, bool _isWall)
    {
        position = _position;
        isWall = _isWall;
    }

    
    public void setWall(bool value)
    {
        isWall = value;
    }
    public Coordinate getPosition()
    {
        return position;
    }

}
