using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    float time;
    // Start is called before the first frame update
    void Start()
    {
        time = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        updateTimer();
    }
    public void updateTimer()
    {
        // Scaled game time in seconds since this component started. Other scripts pace their ticks
        // off this value.
        time = time + Time.deltaTime;
    }
    public float getTime( )
    {
        return time;
    }
}
