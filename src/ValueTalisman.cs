/*
 * Talisman whose activation depends only on the board's total value lying strictly between
 * greaterThan and lessThan, with a zero bound leaving that side open. GetDescription uses the same
 * notation as encounter conditions, and activation contributes 0 through OnBoardActivatedEffects.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "ValueTalisman", menuName = "Talisman/Value Talisman")]
public class ValueTalisman : Talisman
{
    [SerializeField] private int greaterThan;
    [SerializeField] private int lessThan;

    public override bool IsActive(Board board){ 
        bool result = true;

        if(greaterThan != 0 && lessThan == 0){
            result = board.GetValue() > greaterThan;
        }
        else if(greaterThan == 0 && lessThan != 0){
            result = board.GetValue() < lessThan;
        }
        else{
        // Reached whenever the single-bound cases don't apply; requires the value strictly between
        // both bounds.
        result = board.GetValue() > greaterThan && board.GetValue() < lessThan;
        }

        return result;}
    public override string GetDescription()
    {
        string returnThis = string.Empty;
        if(greaterThan != 0 && lessThan == 0){
            returnThis = greaterThan + "<";
        }
        else if(greaterThan == 0 && lessThan != 0){
            returnThis = "<" + lessThan;
        }
        else{
            returnThis = greaterThan + "< <" + lessThan;
        }

        return returnThis;
    }

    public override int OnBoardActivatedEffects()
    {
        return 0;
    }
}
