/*
 * Benchmarks world generation. It builds a world, then rebuilds it over and over. Each run ends
 * when the world reports it is loaded or 16 seconds pass. Time, attempts and path counts are added
 * up for each run, and once the run count passes times_to_test the averages are logged.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    int timesTested;
    public int times_to_test;

    float averageTime;
    float totalTime;

    float averagePaths;
    float totalPaths;
    float averageAttempts;
    float totalAttempts;

    float timer;

    GridGeneration generator;
    // Start is called before the first frame update
    void Start()
    {
        generator = gameObject.AddComponent<GridGeneration>();
        generator.LoadWorld();
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        testLevelsForViability();
    }

    void testLevelsForViability(){
        // The averages print on every frame from here on. With times_to_test 2, they start once
        // timesTested reaches 3.
        if(timesTested > times_to_test){
            // The divisor counts every run, but attempts and paths are only added for runs that
            // loaded. Timed-out runs still lower those averages.
            averageAttempts = totalAttempts/timesTested;
            averagePaths = totalPaths/timesTested;
            averageTime = totalTime/timesTested;
            Debug.Log("Testing complete!");
            Debug.Log("Average attempts: " + averageAttempts);
            Debug.Log("Average paths: " + averagePaths);
            Debug.Log("Average time: " + averageTime);
            // Seconds divided by 3600 gives hours; for example, 7200 seconds prints as 2.
            Debug.Log("Total Time Taken (hours): " + totalTime/3600f + " or " + totalTime + " seconds");
        }else{
            // A run that has not loaded after 16 seconds still counts as tested, and the world is
            // rebuilt.
            if(timer > 16f || generator.World_Loaded){
                totalTime+=timer;
                timer=0f;
                timesTested++;
                if(timesTested%5000 == 0){
                    Debug.Log("Simulations completed: " + timesTested);
                }
                if(generator.World_Loaded){
                    totalAttempts+=generator.attempts;
                    totalPaths+=generator.pathNumber;
                    // Attempts are cleared on the generator because its count would otherwise run
                    // on into the next world.
                    generator.attempts = 0;
                }
                generator.reloadWorld();
            }
        }
    }
}
