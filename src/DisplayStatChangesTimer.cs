using UnityEngine;
using UnityEngine.UI;
public class DisplayStatChangesTimer : MonoBehaviour
{
    Text myText;
    PlayerController player;
    /// <summary>
    /// Selects one of the player's three stat-change slots, so it must be 0 to 2.
    /// </summary>
    public int index;
    // Start is called before the first frame update
    void Start()
    {
        myText = GetComponent<Text>();
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        updateDiplay();
    }
    void updateDiplay()
    {
        // An empty slot shows blank. Otherwise the text is the seconds left.
        if (player.getStatChange(index).iD == -1)
        {
            myText.text = "";
        }
        else
        {
            myText.text = player.getStatChange(index).amountofSeconds.ToString();
        }
    }
}
