/*
 * Talisman that activates when any board card has a given value. The value comes from the
 * serialized field, or from a per-player slot in PlayerManager when talismanInstanceVariable is
 * not -1. It can re-roll that slot after each board activation and reports the change so the
 * talisman row refreshes its description.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Matching Value Talisman", menuName = "Talisman/Matching Value Talisman")]
public class MatchingValueTalisman : Talisman
{
    [SerializeField]
    private int value;
    [SerializeField]
    private bool randomizesEachActivation;
    [SerializeField]
    private int talismanInstanceVariable;

    public override bool IsActive(Board board)
    {
        // -1 keeps the asset's own value; otherwise the field is overwritten from PlayerManager on
        // every check, so the check and the description see the same number.
        if(talismanInstanceVariable != -1)
        {
            value = PlayerManager.instance.GetTalismanInstanceValue(talismanInstanceVariable);
        }
        foreach (Card c in board.GetCards())
        {
            if (c.GetValue() == value)
                return true;
        }
        return false;
    }

    public override string GetDescription()
    {
        if (talismanInstanceVariable != -1)
        {
            value = PlayerManager.instance.GetTalismanInstanceValue(talismanInstanceVariable);
        }

        // Self-destructing talismans wrap the text in exclamation marks, as !#=7! against #=7.
        if (!SelfDestructs())
            return "#=" + value;
        else
            return "!#=" + value + "!";
    }

    public override int OnBoardActivatedEffects()
    {
        // Returning 1 makes TalismanVisualCollection.EndAttack rebuild this talisman's texts for
        // the new value.
        if (randomizesEachActivation)
        {
            PlayerManager.instance.RandomizeTalismanInstanceValue(talismanInstanceVariable);
            return 1;
        }
        return 0;
    }
}
