using UnityEngine;

/* This class is the basis of all map generators created in this project
 * This serves to generate tiles and render them, it also acts as a height, width data holder
 */
public class WorldGenerator : MonoBehaviour
{
    /// <summary>
    /// tiles and tileNums are both indexed [x, y] and sized width by height; tileNums holds 1 for
    /// wall and 0 for floor, and the flood fill in the marching squares generator also writes 2
    /// into it.
    /// </summary>
    public Tile[,] tiles;
    public int[,] tileNums;
    public int width;
    public int height;

    public GameObject wallPrefab;
    public GameObject[] groundPrefabs;

    //Load world with generation info
    public void LoadWorld(int _width, int _height)
    {
        width = _width;
        height = _height;
    }

    //Initializes tiles in memory
    public void initTiles()
    {
        wallPrefab = Resources.Load<GameObject>("WorldBuilder/Prefabs/Trees/Tree");
        if (wallPrefab == null)
        {
            Debug.LogWarning("The wall sprite is missing!");
        }

        groundPrefabs = Resources.LoadAll<GameObject>("WorldBuilder/Prefabs/Ground");
        if (groundPrefabs.Length == 0)
        {
            Debug.LogWarning("The ground sprite(s) is missing!");
        }


        //Remove previous generations
        if (GameObject.Find("tileParent"))
        {
            // DestroyImmediate rather than Destroy, so the old tile objects are gone at once and
            // the Find calls in renderTiles do not see them again. The old world's exit goes too.
            DestroyImmediate(GameObject.Find("tileParent"));
            DestroyImmediate(GameObject.FindGameObjectWithTag("Exit"));
        }

        //Tile memory holders
        tiles = new Tile[width, height];
        // Both arrays start empty, so resetTiles must run before anything reads a Tile from them.
        tileNums = new int[width, height];
    }

    //Generates tiles in units
    public void renderTiles()
    {
        if (GameObject.Find("tileParent"))
        {
            DestroyImmediate(GameObject.Find("tileParent"));
        }

        GameObject tileParent = new GameObject();
        tileParent.name = "tileParent";
        int counter = 0;
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                Tile tile = tiles[x, y];
                if (tile.isWall)
                {
                    counter++;
                    // Walls sit half a unit above their grid cell, so each tree stands on top of
                    // the floor tile it covers.
                    GameObject tileWallObj = Instantiate(wallPrefab, new Vector2(x, y + .5f), Quaternion.identity);
                    SpriteRenderer renderer = tileWallObj.GetComponent<SpriteRenderer>();
                    
                    tileWallObj.transform.SetParent(tileParent.transform);
                    
                    // Later walls get lower sorting orders, and the order stays positive for every
                    // cell of the map. On a 100 by 100 map the first wall gets 9999.
                    renderer.sortingOrder = (width * height) - counter;

                    tile.tileGameObject = tileWallObj;
                }
                // A floor tile is placed under every cell, walls included. If the Ground folder
                // holds no prefabs, the Length is zero and indexing groundPrefabs throws.
                int random = Random.Range(0, groundPrefabs.Length);
                GameObject tileFloorObj = Instantiate(groundPrefabs[random], new Vector2(x, y), Quaternion.identity);
                SpriteRenderer floorRenderer = tileFloorObj.GetComponent<SpriteRenderer>();
                floorRenderer.sortingLayerName = "Ground";
                

                tileFloorObj.transform.SetParent(tileParent.transform);
                // On wall cells this overwrites tileGameObject, so it ends up pointing at the
                // floor object and not at the tree.
                tile.tileGameObject = tileFloorObj;
            }
        }
    }

    //Resets all tiles to being a wall
    public void resetTiles()
    {
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                tiles[x, y] = new Tile(new Coordinate(x, y), true);
                tileNums[x, y] = 1;
            }
        }
    }

    //Resets tile numbers in memory to represent if it is a wall or floor
    public void resetTileNums()
    {
        for (int x = 0; x < width; ++x)
        {
            for (int y = 0; y < height; ++y)
            {
                tileNums[x, y] = tiles[x, y].isWall ? 1 : 0;
            }
        }
    }

    //Positions the camera centered at the map
    public void positionCamera()
    {
        Camera camera = GameObject.FindGameObjectWithTag("Camera").GetComponent<Camera>();
        // The camera looks at the middle of the map from z = -10, in front of the tiles at z = 0.
        camera.transform.position = new Vector3(tiles.GetLength(0) / 2f, tiles.GetLength(1) / 2f, -10);
        // orthographicSize is half the visible height, so on a 100 by 100 map the view is 100
        // units tall.
        camera.orthographicSize = Mathf.Min(tiles.GetLength(0), tiles.GetLength(1)) / 2f;
    }
}
