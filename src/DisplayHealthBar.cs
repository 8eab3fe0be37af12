using UnityEngine;
using UnityEngine.UI;
public class DisplayHealthBar : MonoBehaviour
{
    GameObject  player;
    CoreCharacteristics myChar;
    float health;
    Text displayText;
    // Start is called before the first frame update
    void Start()
    {
        // Needs an object tagged Player that carries a CoreCharacteristics.
        player = GameObject.FindGameObjectWithTag("Player");
        myChar = player.GetComponent<CoreCharacteristics>();
        displayText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Current over base health, e.g. 80 / 100 after 20 damage.
        displayText.text = myChar.getCurrentHealth() + " / "+myChar.getHealth();
    }
}
