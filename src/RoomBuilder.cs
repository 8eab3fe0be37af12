using UnityEngine;

/* This class is used to build a room's spacial structure by using a model provided from a room structure
 * based on a text file
 */
public static class RoomBuilder
{
    public static readonly float CHANCE_FOR_RANDOM_BLOCK = .6f;

    //Needs the starting spot, x and y offset, room model, and room structure information
    //Defines how the room will look
    public static void buildRoom(Tile[,] tiles, Room room)
    {
        string[] fileLines = room.roomText.text.TrimEnd('\r', '\n').Split('\n');
        // This assumes CRLF line endings, so the trailing '\r' is dropped. Every line is read at
        // the width of the first line, so a shorter line throws.
        int width = fileLines[0].Length - 1; //-1 here to eliminate the carriage return that is brought in with Environment.NewLine
        int height = fileLines.Length;
        Vector2 vector = room.getVectorPosition();
        for (int y = 0; y < fileLines.Length; ++y)
        {
            for (int x = 0; x < width; ++x)
            {
                // Text rows are read bottom-up, so the top line of the file becomes the highest y
                // in the world.
                char charAtXY = fileLines[fileLines.Length - y - 1][x];
                int fillAmount = 1;
                // A space leaves the tile unchanged, so it stays a wall after a reset. Any
                // character other than '.' or '-' also makes a wall.
                if (charAtXY != ' ')
                {
                    //Floor spot
                    if (charAtXY == '.' )  //period represents a floor spot
                    {
                        fillAmount = 0;
                    }
                    //Random spot, becomes a wall by chance
                    else if(charAtXY == '-')
                    {
                        fillAmount = Random.Range(0f, 1f) <= CHANCE_FOR_RANDOM_BLOCK ? 1 : 0;
                    }

                    //Actual coordinate locations in the world tiles memory
                    Tile tile = tiles[(int)vector.x + x, (int)vector.y + y];

                    if (fillAmount == 1)
                    {
                        tile.isWall = true;
                    }
                    else if (fillAmount == 0)
                    {
                        tile.isWall = false;
                    }

                    // tilesInRoom is indexed in file order, so row 0 there is the top line of the
                    // text.
                    room.tilesInRoom[x, fileLines.Length - y - 1] = tile;
                }
            }
        }
    }

    //Uses many tiles and modifies them to look a certain way by accessing and deleting neighbors
    public static void expandFromTiles(Tile[,] tiles, Tile[] expandingTiles, int chanceToClearTile, int xIndex, int yIndex)
    {
        for (int i = 0; i < expandingTiles.Length; ++i)
        {
            Tile tile = expandingTiles[i];
            tile.setWall(false);
            for (int x = -1; x <= 1; ++x)
            {
                for (int y = -1; y <= 1; ++y)
                {
                    // Random.Range(1, 301) gives 1 to 300. With a chance of 20, each neighbor is
                    // cleared with probability 19 in 300.
                    int randomPossiblility = Random.Range(1, 301);
                    if (randomPossiblility < chanceToClearTile)
                    {
                        // As in createPassageway, the direction is swapped in, so clearing only
                        // spreads across the passage.
                        tiles[tile.position.x + x * yIndex, tile.position.y + y * xIndex].setWall(false);
                    }
                }
            }
        }
    }
}
