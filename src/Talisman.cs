/*
 * Base asset for talismans. Subclasses decide when a board activates them, how they describe
 * themselves and whether an activation changes them. The base stores attack values and icons for
 * the normal and upgraded forms, plus the self-destruct flag. GetTalisman fetches assets from
 * PlayerManager's talisman lists.
 */
using UnityEngine;

[System.Serializable]
public abstract class Talisman : ScriptableObject {

    [SerializeField]
    private int attack;
    [SerializeField]
    private int upgradedAttack;
    [SerializeField]
    private Sprite icon;
    [SerializeField]
    private Sprite upgradedIcon;

    [SerializeField]
    private bool selfDestructs;

    public abstract bool IsActive(Board board);

    public abstract string GetDescription();

    public Sprite GetIcon(bool upgraded=false)
    {
        if (upgraded)
            return upgradedIcon;
        return icon;
    }

    /// <summary>
    /// Subclasses return 1 when the activation changed what GetDescription shows, otherwise 0.
    /// </summary>
    public abstract int OnBoardActivatedEffects();

    public int Activate(Board board, bool upgraded=false)
    {
        // Returns 0 when inactive, so callers treat any positive result as an activation.
        if (IsActive(board)) {
            Debug.Log("Talisman " + name + " activated for " + GetAttack(upgraded) + " damage");
            if(upgraded)
                return upgradedAttack;
            return attack;
        }
        Debug.Log("Talisman " + name + " not activated");
        return 0;
        
    }

    public static Talisman GetTalisman(int listIndex, int index = -1)
    {
        // Returns null rather than failing when no PlayerManager exists.
        if (PlayerManager.instance == null)
        {
            Debug.Log("Error in Talisman.GetTalisman: no PlayerManager instance");
            return null;
        }

        Talisman t;

        // An index of -1 picks a random talisman from list listIndex; any other index picks that
        // entry.
        if (index == -1)
            t = PlayerManager.instance.talismanLists[listIndex].GetRandomTalisman();
        else
            t = PlayerManager.instance.talismanLists[listIndex].GetTalisman(index);

        return t;
    }

    public int GetAttack(bool upgraded=false)
    {
        if (upgraded)
            return upgradedAttack;
        return attack;
    }

    public bool SelfDestructs()
    {
        return selfDestructs;
    }
}
