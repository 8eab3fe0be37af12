using UnityEngine;
using UnityEngine.UI;
public class StatDisplay : MonoBehaviour
{
    int count;
    Text myText;
    public GameObject myGameObject;
    CoreCharacteristics myChar;
    // Start is called before the first frame update
    void Start()
    {
        count = 0;
        myText = GetComponent<Text>();
        // myGameObject is set in the Inspector and must carry a CoreCharacteristics.
        myChar = myGameObject.GetComponent<CoreCharacteristics>();   
    }

    // Update is called once per frame
    void Update()
    {
        // Shows current values, not base values, of the first three stats, rebuilt every frame.
        myText.text = "health : " + myChar.getCurrentHealth().ToString()+
                      "strength :" + myChar.getCurrentStrength().ToString()+
                      "magic : " +myChar.getCurrentMagic().ToString();
    }
}
