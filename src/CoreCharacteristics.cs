/*
 * Holds six base stats and six current stats in parallel arrays. Fixed indices are used: 0 health,
 * 1 strength, 2 magic, 3 speed, 4 attack speed, 5 combo. Timed stat changes live in three slots,
 * and a slot whose iD is -1 is empty. addStatChange fills the first empty slot, and each
 * updateStatChanges call ticks every active slot once. Subclasses call initAllStats and
 * initAllStatusEffects from their own Start, and then use count against GameplayManager time to
 * decide when to tick.
 */
using UnityEngine;

public class CoreCharacteristics : MonoBehaviour
{
    public GameplayManager myGameManager;
    int level;
    /// <summary>
    /// Base values; the getters and setters without "Current" read and write this array.
    /// </summary>
    int[] allStats;
    /// <summary>
    /// Working values changed by hits and stat changes; resetCurrentStats copies the base values
    /// back.
    /// </summary>
    int[] allCurrentStats;
    Vector2 directionFacing;
    /// <summary>
    /// Tick counter driven by subclasses: PlayerController ticks when count is at or below game
    /// time, and LongRangeEnemy counts frames up to 100.
    /// </summary>
    int count;
    StatChanges[] statChanges;
    StatusEffects[] statusEffects;
    void Start()
    {
        allStats = new int[6];
        allCurrentStats = new int[6];
        myGameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameplayManager>();
        for (int allStats_index = 0; allStats_index < allStats.Length; allStats_index++)
        {
            allStats[allStats_index] = 10;
            allCurrentStats[allStats_index] = 10;   
        }
        statChanges = new StatChanges[3];
        statusEffects = new StatusEffects[3];
        // Each slot gets an empty StatChanges of its own.
        for (int statChanges_index = 0; statChanges_index < statChanges.Length; statChanges_index++)
        {
            StatChanges s = new StatChanges();
            s.iD = -1;
            statChanges[statChanges_index] = s;
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    /// <summary>
    /// Each call is one tick. For slot iD 1, 2 seconds, +3 per second, with strength at 10: the
    /// first call gives 1 second and 13, the second gives 0 seconds and 16, and the third empties
    /// the slot. The added 6 stays.
    /// </summary>
    public void updateStatChanges()
    {
        for (int statChanges_index = 0; statChanges_index < statChanges.Length; statChanges_index++)
        {
            if (statChanges[statChanges_index].iD!= -1)
            {
                // A slot that has run out is emptied on the tick after its last increment, not on
                // the same tick.
                if(statChanges[statChanges_index].amountofSeconds <= 0)
                {
                    resetStatChange(statChanges_index);
                }
                else
                {
                    statChanges[statChanges_index].amountofSeconds = statChanges[statChanges_index].amountofSeconds - 1;
                    // The slot's iD is used directly as the stat index, so it must be between 0
                    // and 5.
                    allCurrentStats[statChanges[statChanges_index].iD] = allCurrentStats[statChanges[statChanges_index].iD] + statChanges[statChanges_index].amountperSecond;
                }
            }
        }
    }
    void updateStatusEffects()
    {

    }
    public int getCount()
    {
        return count;
    }
    public void incrementCount()
    {
        count++;
    }
    public void setCount(int newCount)
    {
        count = newCount;
    }
    /// <summary>
    /// Marks the slot as free for addStatChange; the stat it changed keeps its current value.
    /// </summary>
    public void resetStatChange(int index)
    {
        statChanges[index].iD = -1;
        statChanges[index].amountperSecond = 0;
        statChanges[index].amountofSeconds = 0;
    }
    public void resetCurrentStats()
    {
        for (int allStats_index = 0; allStats_index < allStats.Length; allStats_index++)
        {
            allCurrentStats[allStats_index] = allStats[allStats_index];
        }
    }
    /// <summary>
    /// Copies the three fields into the first free slot, so later edits to the argument do not
    /// reach the slot. When all three slots are taken, nothing is stored. The return value is 0 in
    /// both cases.
    /// </summary>
    public int addStatChange(StatChanges statChange)
    {
        for (int statChanges_index = 0; statChanges_index < statChanges.Length; statChanges_index++)
        {
            if (statChanges[statChanges_index].iD == -1)
            {
                statChanges[statChanges_index].iD = statChange.iD;
                statChanges[statChanges_index].amountofSeconds = statChange.amountofSeconds;
                statChanges[statChanges_index].amountperSecond = statChange.amountperSecond;
                return 0;
            }
        }
        return 0;
    }
    public StatChanges getStatChange(int index)
    {
        return statChanges[index];
    }
    public void hit(int attack)
    {
        // Clamps at zero: with 3 health and an attack of 5, health becomes 0 instead of -2.
        if(getCurrentHealth() - attack <= 0)
        {
            setCurrentHealth(0);
        }
        else
        {
            setCurrentHealth(getCurrentHealth() - attack);
        }
    }
    public void updateFacingDirection()
    {

    }
    public int getHealth()
    {
        return allStats[0];
    }
    public int getCurrentHealth()
    {
        return allCurrentStats[0];
    }
    public int getStrength()
    {
        return allStats[1];
    }
    public int getCurrentStrength()
    {
        return allCurrentStats[1];
    }
    public int getMagic()
    {
        return allStats[2];
    }
    public int getCurrentMagic()
    {
        return allCurrentStats[2];
    }
    public int getSpeed()
    {
        return allStats[3];
    }
    public int getCurrentSpeed()
    {
        return allCurrentStats[3];
    }
    public int getAttackSpeed()
    {
        return allStats[4];
    }

    public int getCurrentAttackSpeed()
    {
        return allCurrentStats[4];
    }

    public int getCombo()
    {
        return allStats[5];
    }
    public int getCurrentCombo()
    {
        return allCurrentStats[5];
    }
    public void setHealth(int newHealth)
    {
        allStats[0] = newHealth;
    }
    public void setCurrentHealth(int newHealth)
    {
        allCurrentStats[0] = newHealth;
    }
    public void setStrength(int newStrength)
    {
        allStats[1] = newStrength;
    }
    public void setCurrentStrength(int newStrength)
    {
        allCurrentStats[1] = newStrength;
    }
    public void setMagic(int newMagic)
    {
        allStats[2] = newMagic;
    }
    public void setCurrentMagic(int newMagic)
    {
        allCurrentStats[2] = newMagic;
    }
    public void setSpeed(int newSpeed)
    {
        allStats[3]= newSpeed;
    }
    public void setCurrentSpeed(int newSpeed)
    {
        allCurrentStats[3] = newSpeed;
    }
    public void setAttackSpeed(int newAS)
    {
        allStats[4] = newAS;
    }

    public void setCurrentAttackSpeed(int newAS)
    {
        allCurrentStats[4] = newAS;
    }
    public void setCombo(int newCombo)
    {
        allStats[5] = newCombo;
    }
    public void setCurrentCombo(int newCombo)
    {
        allCurrentStats[5] = newCombo;
    }
    public int getLevel()
    {
        return level;
    }
    public void setLevel(int newLevel)
    {
        level = newLevel;
    }
    /// <summary>
    /// Replaces both arrays, so earlier values are lost. Health starts at 100 and the other five
    /// stats start at 10.
    /// </summary>
    public void initAllStats()
    {
        allStats = new int[6];
        allCurrentStats = new int[6];
        for (int allStats_index = 0; allStats_index < allStats.Length; allStats_index++)
        {
            allStats[allStats_index] = 10;
            allCurrentStats[allStats_index] = 10;
        }
        allStats[0] = 100;
        allCurrentStats[0] = 100;
    }
    public void initAllStatusEffects()
    {
        statChanges = new StatChanges[3];
        statusEffects = new StatusEffects[3];
        // The slots are the StatChanges components on this same GameObject, so there must be at
        // least three. addStatChange and resetStatChange then write straight into those
        // components.
        StatChanges[] all=GetComponents<StatChanges>();
        for (int statChanges_index = 0; statChanges_index < statChanges.Length; statChanges_index++)
        {
            // Every slot starts empty, whatever iD the component had in the scene.
            all[statChanges_index].iD = -1;
            statChanges[statChanges_index] = all[statChanges_index];

        }
    }
    /// <summary>
    /// A dead character's whole object is removed.
    /// </summary>
    public void ifDead()
    {
        // Zero counts as dead. hit never takes health below 0, but setCurrentHealth can.
        if(getCurrentHealth() <= 0)
        {
            Destroy(gameObject);
        }
    }
}
