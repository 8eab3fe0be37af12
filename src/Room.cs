/*
 * Represents one cell of the room grid: its layout text, grid coordinate, type, world-space corner
 * and center derived from the fixed 20 by 20 size, and four opening flags. Sides are numbered 0
 * left, 1 top, 2 right, 3 bottom, and the Inverse methods address the opposite side. That way one
 * side number describes the same opening from both rooms that share it.
 */
using UnityEngine;

/* This class is used to create a workable structure for rooms
 */

//Backup data structure that represents a room object, including the tiles in the room, position in grid and type
public class Room
{
    public TextAsset roomText;

    public Coordinate position { get; set; }
    public int type;


    public Vector2 vectorPosition { get; set; }
    public Vector2 vectorCenter { get; set; }
    /// <summary>
    /// Both sizes are multiplied by the grid coordinate, so a room at grid (2,3) starts at world
    /// (40,60) and has its center at (50,70).
    /// </summary>
    public readonly int width = 20;
    public readonly int height = 20;

    public bool openingOnLeft;
    public bool openingOnRight;
    public bool openingOnTop;
    public bool openingOnBottom;

    public int availableOpenings
    {
        get
        {
            int available = 0;
            // Counts the sides 0 to 3 whose flag is still false; a room with only its top opened
            // returns 3.
            for(int i = 0; i < 4; i++)
            {
                if (!isSide(i))
                {
                    available++;
                }
            }

            return available;
        }
    }

    /// <summary>
    /// Each cell is indexed by layout column and text row rather than world y, and is left empty
    /// for blank characters in the layout.
    /// </summary>
    public Tile[,] tilesInRoom;

    //Room, should contain room type and grid location x and y
    public Room(TextAsset _roomText, Coordinate _position, int _type)
    {
        this.roomText = _roomText;
        this.type = _type;
        this.position = _position;

        this.openingOnLeft = false;
        this.openingOnRight = false;
        this.openingOnTop = false;
        this.openingOnBottom = false;

        this.vectorPosition = new Vector2(this.position.x * width, this.position.y * height);
        this.vectorCenter = new Vector2(vectorPosition.x + (width / 2), vectorPosition.y + (height / 2));



        tilesInRoom = new Tile[width, height];
    }

    //Empty constructor
    public Room()
    {
        // Leaves roomText and tilesInRoom null, so this room cannot be built from a layout.
        this.type = 0;
        this.position = new Coordinate(0,0);

        this.openingOnLeft = false;
        this.openingOnRight = false;
        this.openingOnTop = false;
        this.openingOnBottom = false;

        this.vectorPosition = new Vector2(this.position.x * width, this.position.y * height);
        this.vectorCenter = new Vector2(vectorPosition.x + (width / 2), vectorPosition.y + (height / 2));


    }

    //Getters and setters for variables on room
    public Vector2 getVectorPosition()
    {
        return this.vectorPosition;
    }

    public Coordinate getPosition()
    {
        return position;
    }

    public bool isSide(int side)
    {
        if(side == 0)
        {
            return this.openingOnLeft;
        }
        if(side == 1)
        {
            return this.openingOnTop;
        }
        if (side == 2)
        {
            return this.openingOnRight;
        }
        if (side == 3)
        {
            return this.openingOnBottom;
        }

        // A side number outside 0 to 3 reads as already open.
        return true;
    }

    public bool isSideInverse(int side)
    {
        if (side == 0)
        {
            // A move through this room's left side meets the neighbor's right side, so the
            // opposite flag is read.
            return this.openingOnRight;
        }
        if (side == 1)
        {
            return this.openingOnBottom;
        }
        if (side == 2)
        {
            return this.openingOnLeft;
        }
        if (side == 3)
        {
            return this.openingOnTop;
        }

        return true;
    }

    public void setSide(int side, bool value)
    {
        // A side number outside 0 to 3 changes no flag.
        if (side == 0)
        {
            this.openingOnLeft = value;
        }
        if (side == 1)
        {
            this.openingOnTop = value;
        }
        if (side == 2)
        {
            this.openingOnRight = value;
        }
        if (side == 3)
        {
            this.openingOnBottom = value;
            return;
        }
    }

    public void setSideInverse(int side, bool value)
    {
        // Writes the opposite flag, pairing with isSideInverse when a neighbor's shared side is
        // marked open.
        if (side == 0)
        {
            this.openingOnRight = value;
        }
        if (side == 1)
        {
            this.openingOnBottom = value;
        }
        if (side == 2)
        {
            this.openingOnLeft = value;
        }
        if (side == 3)
        {
            this.openingOnTop = value;
            return;
        }
    }
}
