using UnityEngine;

/* One of the first methods used to create maps, this is used to create a recursion based 
 * method to select a tile and spreading in all 8 directions until certain recursive counts
 */
public class RecursiveExpansion : WorldGenerator
{
    public int maxRecursion;
    
    public void LoadWorld(int _width, int _height, int _maxRecursion)
    {
        this.width = _width;
        this.height = _height;
        this.maxRecursion = _maxRecursion;

        this.initTiles();
        this.resetTiles();

        // Carving starts at 80% of the width and height. On a 100 by 100 map that is tile (80,
        // 80).
        this.smoothTiles(tiles[(int)(width / 1.25f), (int)(height / 1.25f)], 0);

        renderTiles();
    }

    private bool smoothTiles(Tile tile, int n)
    {
        if (n >= maxRecursion)
        {
            return false;
        }
        for(int x = tile.position.x - 1; x <= tile.position.x + 1; ++x)
        {
            for(int y = tile.position.y - 1; y <= tile.position.y + 1; ++y)
            {
                if (tiles[x,y].isWall)
                {
                    tiles[x, y].isWall = false;
                    this.tileNums[x, y] = 0;
                    // Reaching a cell near the border stops this call's loop, which keeps the next
                    // call's neighbor lookups inside the array.
                    if(x >= width - 1  || x <= 1 || y <= 1 || y >= height - 1)
                    {
                        return false;
                    }
                    // Deeper calls are less likely to continue. At depth n the chance is
                    // (maxRecursion - n) / maxRecursion.
                    if (Random.Range(0, maxRecursion) < maxRecursion - n)
                    {
                        this.smoothTiles(tiles[x, y], n + 1);
                    }
                }
            }
        }

        return false;
    }
}
