using UnityEngine;

/// <summary>
/// Has no behaviour yet; CoreCharacteristics only allocates slots for it.
/// </summary>
public class StatusEffects : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
