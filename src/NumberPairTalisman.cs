/*
 * Talisman that activates when at least amount board cards share one value; it has no
 * after-activation effect.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "NumberPairTalisman", menuName = "Talisman/Number Pair Talisman")]
public class NumberPairTalisman : Talisman
{

    [SerializeField]
    private int amount;

    public override bool IsActive(Board board)
    {
        int amountFound;
        List<Card> boardCards = board.GetCards();
        for (int i = 0; i < boardCards.Count; i++)
        {
            amountFound = 0;
            // Only later cards are compared, so the first card of a value finds all its matches.
            // Example: values 3, 5, 3, 3 with amount 3 give two matches at index 0, and 2 >= 2
            // activates.
            for (int j = i + 1; j < boardCards.Count; j++)
            {
                if (boardCards[i].GetValue() == boardCards[j].GetValue())
                {
                    amountFound++;
                }
            }
            // An amount of 1 or less activates on any non-empty board; an empty board never
            // activates.
            if (amountFound >= amount - 1)
                return true;
        }
        return false;
    }

    public override string GetDescription()
    {
        return "x" + amount + "#";
    }

    public override int OnBoardActivatedEffects()
    {
        return 0;
    }
}
