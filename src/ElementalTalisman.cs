/*
 * Talisman that activates when the board holds at least a set number of cards of each listed
 * element. elements and amounts are parallel arrays matched by index, and amounts needs at least
 * as many entries as elements. It has no after-activation effect.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "ElementalTalisman", menuName = "Talisman/Elemental Talisman")]
public class ElementalTalisman : Talisman {

    [SerializeField]
    private int[] amounts;
    [SerializeField]
    private Element[] elements;

    public override bool IsActive(Board board)
    {
        // Each listed element gets its own count, so an element listed twice counts the same cards
        // for both entries. Example: elements [A, B] with amounts [2, 1] needs two A cards and one
        // B card.
        int[] foundAmounts = new int[elements.Length];
        foreach (Card c in board.GetCards())
        {
            for (int i = 0; i < elements.Length; i++)
            {
                if (c.GetElement() == elements[i])
                {
                    foundAmounts[i]++;
                }
            }
        }
        for (int i = 0; i < elements.Length; i++)
        {
            if (foundAmounts[i] < amounts[i])
                return false;
        }
        return true;
    }

    public override string GetDescription()
    {
        string text = string.Empty;
        for (int i = 0; i < elements.Length; i++)
        {
            // Amounts of 1 or less show no multiplier, so amounts [2, 1] read x2[A][B].
            if (amounts[i] >= 2)
                text += "x" + amounts[i] + "[" + elements[i].ToString() + "]";
            else
                text += "[" + elements[i].ToString() + "]";

        }
        return text;
    }

    public override int OnBoardActivatedEffects()
    {
        return 0;
    }
}
