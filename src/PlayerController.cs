using UnityEngine;

public class PlayerController : CoreCharacteristics
{
    // Start is called before the first frame update
    void Start()
    {
        // count starts at 0, so the first tick runs on the first frame.
        setCount(0);
        initAllStats();
        initAllStatusEffects();
        myGameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // If several seconds pass in one frame, the missed ticks run one per frame afterward.
        if(getCount() <= myGameManager.getTime())
        {
            incrementCount();
            updateStatChanges();
        }
    }
    public void levelUp(int stattoLevelUp)
    {
        
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        
    }
    private void printStatChangestoConsole()
    {
        
    }
    
}
