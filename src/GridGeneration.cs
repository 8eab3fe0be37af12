using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/* This class is the most important class in this world generation project
 * It's main targeted use is to create dungeon style maps that contain a path of rooms
 * throughout the world map and create accesible passageways while keeping most to 
 * being inaccesible
 */
public class GridGeneration : WorldGenerator
{
    //Room map to chose from based on memory index
    private List<TextAsset> roomsText;
    private Room[,] rooms;
    private int[,] roomTypes;

    protected Room entrance;
    protected Room exit;
    public List<Room> path;
    public int pathNumber;
    public int attempts;

    public bool World_Loaded;

    //Loads a world made of a 5 by 5 grid of rooms
    public void LoadWorld()
    {
        World_Loaded = false;
        // resetVariables calls resetTiles on the arrays from the last load, so on the very first
        // load tiles must already exist or this throws.
        resetVariables();
        // attempts counts every load, including the reloads started from inside createPassageways
        // and placeExit.
        attempts++;
        // Five rooms of 20 tiles fill exactly 100 tiles on each side.
        width = 100;
        height = 100;
        rooms = new Room[5,5];
        roomTypes = new int[5,5];
        roomsText = new List<TextAsset>(Resources.LoadAll<TextAsset>("WorldBuilder/Grid/Rooms/Entrance_Exit"));
        initTiles();
        resetTiles();
        initRooms();
        createRooms();
        // The build order matters: rooms are stamped into the tiles before passages are carved
        // through them, and rendering comes last.
        setRoomTypes();
        // A reload nested in setRoomTypes has already rendered its own world.
        if (World_Loaded)
        {
            return;
        }
        renderTiles();
        World_Loaded = true;
    }

    //resets global variables that are used to the default state
    public void resetVariables()
    {
        resetTiles();
        this.entrance = null;
        this.exit = null;
        rooms = null;
        path = null;
        pathNumber = 0;
    }

    //Initializes rooms based on roomsText
    private void initRooms()
    {
        for(int x = 0; x < rooms.GetLength(0); ++x)
        {
            for (int y = 0; y < rooms.GetLength(1); ++y)
            {
                rooms[x, y] = new Room(roomsText[Random.Range(0,roomsText.Count)], new Coordinate(x, y), 0);
            }
        }
    }

    //Creates the rooms based on initialized rooms -- builds this structure into the tiles
    private void createRooms()
    {
        for (int x = 0; x < rooms.GetLength(0); ++x)
        {
            for (int y = 0; y < rooms.GetLength(1); ++y)
            {
                RoomBuilder.buildRoom(tiles, rooms[x, y]);
            }
        }
    }

    //Set the rooms types of each room
    private void setRoomTypes()
    {
        // A new entrance and exit are drawn until the two rooms differ.
        while (entrance == null || exit == null || this.entrance.Equals(this.exit))
        {
            setEntranceExit();
        }

        List<Room> route = createPassageways(this.entrance, new List<Room>(), 0);
        // null: a reload nested in the search has already built a whole new world.
        if (route == null)
        {
            return;
        }
        path = route;

        createRandomPassageways();
        createRandomPassageways();
        placeExit(0);
        //In case that there is no playerController in the entrance...
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if(player != null)
        {
            player.transform.position = entrance.vectorCenter;
        }
        else
        {
            Debug.LogWarning("We could not find a player in the world");
        }

    }

    //Sets the entrance and exit rooms
    private void setEntranceExit()
    {
        // One index is picked on the first or last row or column and the other anywhere along it,
        // so both rooms always sit on the edge of the grid. Both use GetUpperBound(1), which is
        // correct only because the grid is square.
        int bottomTop = Random.Range(0, 2) == 0 ? 0 : rooms.GetUpperBound(1);
        int leftRight = Random.Range(0, rooms.GetUpperBound(1) + 1);

        if (Random.Range(0, 2) == 0)
        {
            this.roomTypes[bottomTop, leftRight] = 0;
            this.entrance = this.rooms[bottomTop, leftRight];
        }
        else
        {
            this.roomTypes[leftRight, bottomTop] = 0;
            this.entrance = this.rooms[leftRight, bottomTop];
        }

        bottomTop = Random.Range(0, 2) == 0 ? 0 : rooms.GetUpperBound(1);
        leftRight = Random.Range(0, rooms.GetUpperBound(1) + 1);

        if (Random.Range(0, 2) == 0)
        {
            this.roomTypes[bottomTop, leftRight] = 1;
            this.exit = this.rooms[bottomTop, leftRight];
        }
        else
        {
            this.roomTypes[leftRight, bottomTop] = 1;
            this.exit = this.rooms[leftRight, bottomTop];
        }
    }

    //Creates the main spine path throughout the map
    private List<Room> createPassageways(Room room, List<Room> route, int n)
    {
        n++;
        // The recursion walks one room per step until it reaches the exit. After 50 steps, a dead
        // end or too short a route, it calls reloadWorld and returns null.
        if (room.getPosition().x != this.exit.getPosition().x || room.getPosition().y != this.exit.getPosition().y)
        {
            if (n > 50)
            {
                // reloadWorld builds a complete new world while the current call is still running.
                // The caller then gets null and leaves that new world as it is.
                reloadWorld("Route segments ran too many times");
                return null;
            }

            if (findPassageway(room, Random.Range(0, 4), out Room adjacentRoom, 0))
            {
                route.Add(adjacentRoom);
                if (createPassageway(room, adjacentRoom, 0))
                {
                    return createPassageways(adjacentRoom, route, n);
                }
                // If carving fails, the side is already marked open, so the neighbor leaves the
                // route and the next try picks another side of the same room.
                route.RemoveAt(route.Count - 1);
                return createPassageways(room, route, n);
            }

            reloadWorld("I got stuck at " + room.position.x + ", " + room.position.y);
            return null;
        }

        if (route.Count < GameData.MINIMUM_PASSAGEWAYS)
        {
            reloadWorld("too few passageways");
            return null;
        }

        this.pathNumber = route.Count;
        return route;
    }

    //Finds a passageway by looking at a specific side
    private bool findPassageway(Room room, int side, out Room adjacentRoom, int n)
    {
        n++;
        // Sides go 0 left, 1 top, 2 right, 3 bottom. Each retry moves to the next side, and after
        // 4 tries it gives up.
        int nextSide = side >= 3 ? 0 : side + 1;

        int switchNumberX = 0;
        int switchNumberY = 0;
        if (side == 0)
        {
            switchNumberX = -1;
            switchNumberY = 0;
        }
        else if (side == 1)
        {
            switchNumberX = 0;
            switchNumberY = 1;
        }
        else if (side == 2)
        {
            switchNumberX = 1;
            switchNumberY = 0;
        }
        else if (side == 3)
        {
            switchNumberX = 0;
            switchNumberY = -1;
        }

        // adjacentRoom must be assigned before any return. This placeholder is what callers get
        // when no side is found.
        adjacentRoom = new Room(new TextAsset(), new Coordinate(0,0), 0);
        if (n > 4)
        {
            return false;
        }

        try
        {
            // A neighbor outside the grid throws IndexOutOfRangeException, which counts as a
            // blocked side and moves on to the next one.
            adjacentRoom = rooms[room.getPosition().x + switchNumberX, room.getPosition().y + switchNumberY];
            if (!room.isSide(side) && !adjacentRoom.isSideInverse(side))
            {
                room.setSide(side, true);
                // The room's side and the matching opposite side on the neighbor are marked
                // together, so the same link is never used twice.
                adjacentRoom.setSideInverse(side, true);
                return true;
            }
            
            return findPassageway(room, nextSide, out adjacentRoom, n);
        }
        catch
        {
            return findPassageway(room, nextSide, out adjacentRoom, n);
        }
        
    }

    //Creates a passageway between two rooms by punching holes into the walls
    private bool createPassageway(Room roomOne, Room roomTwo, int n)
    {
        n++;
        if (n > 10)
        {
            return false;
        }

        // Random.Range with ints excludes the upper bound, so the offset across the passage is
        // between -3 and 2.
        int offset = Random.Range(-3, 3);
        int xIndex = 0;
        int yIndex = 0;
        if (roomOne.getPosition().x == roomTwo.getPosition().x)
        {
            yIndex = (roomOne.getPosition().y < roomTwo.getPosition().y) ? 1 : -1;
        }
        else if (roomOne.getPosition().y == roomTwo.getPosition().y)
        {
            xIndex = (roomOne.getPosition().x < roomTwo.getPosition().x) ? 1 : -1;
        }

        Tile middleTile = tiles[(int)roomOne.getVectorPosition().x + roomOne.width / 2, (int)roomOne.getVectorPosition().y + roomOne.height / 2];

        // This starts near the edge of roomOne that faces roomTwo, moved sideways by offset. For a
        // 20-tile room going right, that is middle x + 9.
        Tile offsetTile = tiles[middleTile.getPosition().x + (roomOne.width / 2 - xIndex) * xIndex + yIndex * offset, middleTile.getPosition().y + (roomOne.height / 2  + yIndex) * yIndex + xIndex * offset];

        int upCheck = 0;
        bool upHit = false;
        bool downHit = false;
        List<Tile> widthTiles = new List<Tile>();
        // Tiles are scanned up to 10 steps both ways along the passage direction, until floor has
        // been found on both sides.
        while(upCheck < 10)
        {
            upCheck++;

            Tile checkTile = tiles[offsetTile.getPosition().x + xIndex * upCheck, offsetTile.getPosition().y + yIndex * upCheck];
            if (!checkTile.isWall)
            {
                upHit = true;
            }

            widthTiles.Add(checkTile);

            checkTile = tiles[offsetTile.getPosition().x - xIndex * upCheck, offsetTile.getPosition().y - yIndex * upCheck];
            if (!checkTile.isWall)
            {
                downHit = true;
            }

            widthTiles.Add(checkTile);

            if (upHit && downHit)
            {
                break;
            }
        }

        if (upHit && downHit)
        {
            widthTiles.Add(offsetTile);
            List<Tile> tilesRadius = new List<Tile>();
            foreach (Tile tile in widthTiles)
            {
                if (tile.isWall)
                {
                    for(int x = -1; x <= 1; x++)
                    {
                        for(int y = -1; y <= 1; y++)
                        {
                            // The 3 by 3 spread is multiplied by the swapped direction, so it only
                            // widens the passage across its length. The result is a 3-tile-wide
                            // corridor.
                            tilesRadius.Add(tiles[tile.position.x + x*yIndex, tile.position.y + y*xIndex]);
                        }
                    }
                }
            }

            RoomBuilder.expandFromTiles(tiles, tilesRadius.ToArray(), 20, xIndex, yIndex);
            
            return true;
        }

        // When no floor is reached on both sides, it retries with a new random offset, up to 10
        // tries.
        return createPassageway(roomOne, roomTwo, n);
    }

    //Creates random passageways to blend the map together
    private void createRandomPassageways()
    {
        foreach(Room room in rooms)
        {
            // Only rooms with three or more unused sides, other than the entrance and exit, get
            // extra passages. Most of those that find a side carve one, because the roll passes 44
            // times in 50.
            if (!room.Equals(entrance) && !room.Equals(exit) && room.availableOpenings > 2)
            {
                bool beginCreation = findPassageway(room, Random.Range(0, 4), out Room adjacentRoom, 0);

                if (beginCreation && Random.Range(0, 50) > 5)
                {
                    if (!adjacentRoom.Equals(entrance) && !adjacentRoom.Equals(exit))
                    {
                        createPassageway(room, adjacentRoom, 0);
                    }
                }
            }
        }
    }

    private void placeExit(int n)
    {
        n++;

        // Each try picks a tile of the exit room; after 40 tries on walls the world is reloaded.
        if (n > 40)
        {
            reloadWorld("could not find valid location for exit");
            return;
        }

        Tile tile = tiles[(int)exit.vectorPosition.x + Random.Range(0, exit.width), (int)exit.vectorPosition.y + Random.Range(0, exit.height)];
        if (tile.isWall)
        {
            placeExit(n);
            return;
        }

        GameObject exitObject = new GameObject("Exit");
        exitObject.tag = "Exit";
        exitObject.transform.position = new Vector2(tile.x, tile.y);
        exitObject.AddComponent<BoxCollider2D>().isTrigger = true;
        exitObject.AddComponent<Exit>().exitCoordinates = tile.position;
    }

    public void reloadWorld()
    {
        LoadWorld();
    }

    public void reloadWorld(string reason_for_reload)
    {
        LoadWorld();
    }

    public void LoadLevelTester(Room room)
    {
        width = 100;
        height = 100;
        rooms = new Room[5, 5];
        roomTypes = new int[5, 5];
        roomsText = new List<TextAsset>(Resources.LoadAll<TextAsset>("WorldBuilder/Grid/Rooms/Entrance_Exit"));
        initTiles();
        resetTiles();
        initRooms();
        for (int x = 0; x < rooms.GetLength(0); ++x)
        {
            for (int y = 0; y < rooms.GetLength(1); ++y)
            {
                Room roomTemp = rooms[x, y];
                // Every grid cell is set to the same test room object, whose position stays (1,
                // 0). createRooms then stamps it 25 times onto that one spot.
                rooms[roomTemp.position.x, roomTemp.position.y] = room;
            }
        }
        createRooms();
        renderTiles();
    }
}
