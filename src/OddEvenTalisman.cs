/*
 * Talisman that activates on the parity of the board's total value, treating a zero total as
 * neither odd nor even.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "OddEvenTalisman", menuName = "Talisman/Odd-Even Talisman")]
public class OddEvenTalisman : Talisman
{

    [SerializeField]
    bool odd;

    public override bool IsActive(Board board)
    {
        if (board.GetValue() == 0)
            return false;
        if (odd)
        {
            // In C# a negative odd total leaves a remainder of -1, which is still not 0, so it
            // counts as odd.
            return !(board.GetValue() % 2 == 0);

        }
        else
        {
            return board.GetValue() % 2 == 0;
        }
    }

    public override string GetDescription()
    {
        if (odd)
            return "odd";
        else
            return "even";
    }

    public override int OnBoardActivatedEffects()
    {
        return 0;
    }
}
