using System.Collections.Generic;
using UnityEngine;

/* This class is used to generate maps using the marching squares algorithm to create more
 * cavernous looking worlds.
 */
public class MarchingSquaresGenerator : WorldGenerator
{
    //Variables will live on the inspector so we can manipulate the results

    //Variables that affect how the map looks
    public int smoothMultiplier;
    public float minimumWorldCoverage;

    //Used below in loadworld and resetworld
    private int numberOfAttempts = 0;

    //Load world using parameters entered by the client in the inspector
    public void LoadWorld(int _width, int _height, int _smoothMultiplier, float _minimumWorldCoverage, bool _significantCaveMode)
    {
        // This passes width and height on to the base class.
        this.LoadWorld(_width, _height);

        this.minimumWorldCoverage = _minimumWorldCoverage;
        this.smoothMultiplier = _smoothMultiplier;

        //Initializes tiles and tile numbers used in memory
        this.initTiles();
        
        //resets variables
        this.resetTiles();

        //Gets called a certain number of time what is provided in the parameters
        for (int i = 0; i < this.smoothMultiplier; ++i)
        {
            this.smoothTiles();
        }

        //Runs extra code to make the world have one huge cave, this insures that there can still be a path crated within the world it just sometimes creates awkward rooms
        if(_significantCaveMode)
        {
            this.cleanWorld();
            this.cleanWorld();
        }

        //Determines if it stays in the world stage, or reloads in this method because the iteration does not have enough floor or amount of floor 
        numberOfAttempts++;
        // If too little of the map is floor, it starts over recursively. After more than 20
        // failures in a row, the required floor share drops by 0.02.
        if (!checkWorldCoverage(out float proportion))
        {
            if(numberOfAttempts > 20)
            {
                Debug.LogWarning("We could not make a map with proportion" + this.minimumWorldCoverage + ". Decreasing proportion!");
                _minimumWorldCoverage = _minimumWorldCoverage - 0.02f;
                numberOfAttempts = 0;
            }
            LoadWorld(_width, _height, _smoothMultiplier, _minimumWorldCoverage, _significantCaveMode);
            return;
        }
        Debug.Log("World generated on attempt number: " + numberOfAttempts + " with proportion: " + proportion); 
        numberOfAttempts = 0;
        //Finally rendering tiles
        renderTiles();
    }

    //Checks that the amount of floor is of a valid percentage of the world
    private bool checkWorldCoverage(out float proportion)
    {
        int coverage = 0;
        foreach(Tile tile in tiles)
        {
            if (!tile.isWall)
            {
                coverage = coverage + 1;
            }
        }

        proportion = (float)coverage / tiles.Length;

        if(proportion >= minimumWorldCoverage)
        {
            return true;
        }

        return false;
    }

    //Runs the tile smoothing method for all tiles in the tiles array
    private void smoothTiles()
    {
        // The border row is skipped, so the neighbor lookups in smoothTile never leave the array.
        for (int x = 1; x < width - 1; ++x)
        {
            for (int y = 1; y < height - 1; ++y)
            {
                // Tiles are changed in place, so a tile later in the sweep sees neighbors that
                // were already smoothed.
                this.smoothTile(tiles[x,y]);
            }
        }
    }

    //Smooths one tile based on a tile neighbor count
    private void smoothTile(Tile tile)
    {
        int wallNeighbors = 0;
        for (int x = tile.position.x - 1; x <= tile.position.x + 1; ++x)
        {
            for(int y = tile.position.y - 1; y <= tile.position.y + 1; ++y)
            {
                if (tile.position.x == x && tile.position.y == y)
                {
                    continue;
                }
                if (this.tiles[x,y].isWall)
                {
                    wallNeighbors++;
                }
            }
        }

        
        // With fewer than 4 wall neighbors the tile becomes floor, and with more than 4 it becomes
        // a wall. Exactly 4 leaves it as it is.
        if(wallNeighbors < 4)
        {
            tile.isWall = false;
            return;   
        }

        if(wallNeighbors > 4)
        {
            tile.isWall = true;
        }
        
    }

    //resets all tiles based on noisy randomness, look more in depth if curious
    private void resetTiles()
    {
        // The base reset builds new Tile objects, and this method then randomizes everything
        // inside the border.
        base.resetTiles();

        for(int x = 0; x < width; ++x)
        {
            for(int y = 0; y < height; ++y)
            {
                //For the walls on the first and last indicies in the tile array
                if(x == 0 || y == 0 || x == (width - 1) || y == height - 1)
                {
                    tiles[x, y].isWall = true;
                    this.tileNums[x, y] = 1;
                    continue;
                }

                bool isWall = Random.Range(0,2) == 0;
                tiles[x, y].isWall = isWall;
                if (isWall)
                {
                    this.tileNums[x, y] = 1;
                    continue;
                }
                this.tileNums[x, y] = 0;
            }
        }
    }

    //Cleans the world of possible issues that is caused by previous methods
    private void cleanWorld()
    {
        // The fill follows tileNums, so it is first brought in line with the smoothed tiles.
        resetTileNums();
        int[,] tileNumber = new int[width, height];
        
        for(int x = 1; x < width - 1; ++x)
        {
            for (int y = 1; y < height - 1; ++y)
            {
                if (tiles[x, y].isWall)
                {
                    tileNumber[x, y] = 1;
                    continue;
                }
                tileNumber[x, y] = 0;
            }
        }

        List<List<Tile>> rooms = new List<List<Tile>>();
        for(int x = 1; x < width - 1; ++x)
        {
            for (int y = 1; y < height - 1; ++y)
            {
                List<Tile> roomTiles = new List<Tile>();
                // tileNumber is never changed, but tileNums is. The fill marks visited cells with
                // 2 in tileNums, yet each floor cell still starts a fill of its own, and findRoom
                // runs again over that cell's already-marked area.
                if (tileNumber[x, y] == 0)
                {
                    findRoom(tiles[x, y], roomTiles, 0);
                    rooms.Add(roomTiles);
                }
            }
        }

        List<Tile> maxRoom = new List<Tile>();
        foreach(List<Tile> room in rooms)
        {
            if(room.Count > maxRoom.Count)
            {
                maxRoom = room;
            }
        }

        // This runs after the search, so it turns the 2 marks back into 0 and 1 before the walls
        // are rewritten.
        resetTileNums();
        foreach(Tile tile in this.tiles)
        {
            // Every floor area except the largest one is filled in. If the map has no floor,
            // maxRoom is empty and the whole map becomes wall.
            if (maxRoom.Contains(tile))
            {
                tile.isWall = false;
                continue;
            }
            tile.isWall = true;
        }
    }

    //Finds a room using recursion by checking neighborning tiles and adding them to a list
    private void findRoom(Tile tile, List<Tile> tileList, int n)
    {
        n++;
        // The cell is marked before recursing, so neighbors already visited are not entered again.
        // The recursion is as deep as the area is large.
        tileNums[tile.position.x, tile.position.y] = 2;

        if (!tileList.Contains(tile))
        {
            tileList.Add(tile);
        }
        for (int x = tile.position.x - 1; x <= tile.position.x + 1; ++x)
        {
            for (int y = tile.position.y - 1; y <= tile.position.y + 1; ++y)
            {
                // Only the four edge neighbors are followed; diagonal cells do not join two areas.
                if(x == tile.position.x + 1 && y == tile.position.y || x == tile.position.x - 1 && y == tile.position.y ||
                    x == tile.position.x && y == tile.position.y + 1 || x == tile.position.x && y == tile.position.y - 1)
                {
                    try
                    {
                        if (tileNums[x, y] == 0)
                        {
                            findRoom(tiles[x, y], tileList, n);
                        }
                    }
                    catch (System.IndexOutOfRangeException)
                    {
                    }
                }
            }
        }
    }


}
