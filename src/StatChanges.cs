using UnityEngine;

/// <summary>
/// Holds one timed change. iD picks the stat slot, 0 to 5, and -1 marks an empty slot.
/// </summary>
public class StatChanges : MonoBehaviour
{
    string name;
    public int iD;
    public int amountofSeconds;
    public int amountperSecond;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
