using UnityEngine.UI;
using UnityEngine;

public class DisplayTime : MonoBehaviour
{
    GameplayManager myManager;
    Text myText;
    // Start is called before the first frame update
    void Start()
    {
        myManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
        myText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Raw float seconds with no rounding, e.g. 12.34567.
        myText.text = myManager.getTime().ToString();
    }
}
