using UnityEngine;

/* This class is meant to load in the level testing scene after a call has been made to load
 * the level testing scene. When this scene is loaded, it will search for a Level Testing room under the resource path:
 * WorldBuilder/Grid/LevelTesting/LevelToTest. If there exists a room, it will load it in as the 100 by 100 world.
 * If not, it will load in a random world made for testing
 */
public class LevelTestSceneManager : MonoBehaviour
{
    private GridGeneration generator;
    private TextAsset singleRoom;
    protected bool isSingle;
    protected bool complete;
    // Start is called before the first frame update
    void Start()
    {
        isSingle = true;
        this.generator = new GridGeneration();
       // A missing LevelToTest asset makes indexing [0] throw, and the scene then falls back to a
       // full random map.
       try
        {
            this.singleRoom = Resources.LoadAll<TextAsset>("WorldBuilder/Grid/LevelTesting/LevelToTest")[0];
            generator.LoadLevelTester(new Room(singleRoom, new Coordinate(1, 0), 0));
            
        }
        catch
        {
            isSingle = false;
            this.generator.LoadWorld();
        }
        // Start sets complete, so Update builds nothing until Jump is pressed.
        complete = true;
    }

    void Update()
    {
        if (isSingle && !complete)
        {
            // These numbers frame the room placed at grid (1, 0), which spans x 20 to 39 and y 0
            // to 19.
            this.transform.position = new Vector3(27.5f, 9.5f, -10);
            this.GetComponent<Camera>().orthographicSize = 10;
            try
            {
                this.singleRoom = Resources.LoadAll<TextAsset>("WorldBuilder/Grid/LevelTesting/LevelToTest")[0];
                generator.LoadLevelTester(new Room(singleRoom, new Coordinate(1, 0), 0));

            }
            catch
            {
                generator.LoadWorld();
            }
            complete = true;
        }
        else if (!isSingle && !complete)
        {
            this.GetComponent<Camera>().orthographicSize = 50;
            this.transform.position = new Vector3(50, 50, -10);
            generator.LoadWorld();
            complete = true;
        }

        if (Input.GetButtonDown("Jump"))
        {
            // Pressing Jump switches between single room and full map, and clearing complete makes
            // the next Update rebuild the view.
            isSingle = !isSingle;
            complete = false;
        }
    }
}
