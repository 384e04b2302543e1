/*
 * Describes one encounter option as a set of board conditions plus the result it grants. IsActive
 * checks a Board against up to four independent condition kinds, each of which passes when left
 * unset, while GetConditionText and GetResultPreview turn the same fields into short display
 * strings. The condition-count method and the text builder use identical tests for which kinds are
 * set, so they must change together.
 */
using System;
using UnityEngine;

[Serializable]
public class TextEncounterOption
{
    //conditions
    [SerializeField] Element[] elementMatch;
    /// <summary>
    /// Parallel to elementMatch: index i holds the minimum number of board cards of
    /// elementMatch[i].
    /// </summary>
    [SerializeField] int[] elementMatchAmounts;
    [SerializeField] int[] totalValueMatch;
    [SerializeField] int[] valueMatch;
    /// <summary>
    /// greaterThan and lessThan are strict bounds on the board value; 0 means that side is unset,
    /// so a bound of exactly 0 can't be expressed.
    /// </summary>
    [SerializeField] int greaterThan;
    [SerializeField] int lessThan;

    //result
    [SerializeField] Result result;
    /// <summary>
    /// Quantity inserted into GetResultPreview for results such as damage, heal or redraw tokens.
    /// </summary>
    [SerializeField] int resultAmount;
    [SerializeField] string text;
    [SerializeField] string resultText;
    [SerializeField] bool shownInInspector;

    public string GetText(){
        return text;
    }
    public string GetConditionText(){
        string toReturn = string.Empty;

        // The count decides whether a "+" follows each section, so none trails the last. Example:
        // elements [Fire, Water] with amounts [2, 1] and valueMatch [3, 5] give two kinds and the
        // text "2[Fire][Water]+#=3,5".
        int numberOfTypesOfConditions = GetNumberOfTypesOfConditions();
        int tracker = 0;

        if(elementMatch.Length > 0 && elementMatchAmounts.Length > 0){
            for(int i = 0; i < elementMatch.Length; i++){
                // An amount of 1 or less is implied, so only larger amounts are printed before the
                // bracketed element.
                if(elementMatchAmounts[i] > 1){
                    toReturn += elementMatchAmounts[i];
                }
                toReturn += "[" + elementMatch[i].ToString() + "]";
            }
            tracker++;
            if(numberOfTypesOfConditions > tracker){
                toReturn += "+";
            }
        }

        if(totalValueMatch.Length > 0){
            for(int i = 0; i < totalValueMatch.Length; i++){
                // Allowed board totals print as a bare comma list, unlike the per-card list marked
                // "#=".
                toReturn += totalValueMatch[i].ToString();
                if(i + 1 < totalValueMatch.Length){
                    toReturn += ",";
                }
            }
            tracker++;
            if(numberOfTypesOfConditions > tracker){
                toReturn += "+";
            }
        }

        if(valueMatch.Length > 0){
            toReturn += "#=";
            for(int i = 0; i < valueMatch.Length; i++){
                toReturn += valueMatch[i].ToString();
                if(i + 1 < valueMatch.Length){
                    toReturn += ",";
                }
            }
            tracker++;
            if(numberOfTypesOfConditions > tracker){
                toReturn += "+";
            }
        }

        // The range section is last, so it never needs a separator: greaterThan 5 alone gives
        // "5<", lessThan 9 alone "<9", both "5< <9".
        if(lessThan != 0 || greaterThan != 0){
            if(greaterThan != 0 && lessThan == 0){
                toReturn += greaterThan + "<";
            }
            else if(greaterThan == 0 && lessThan != 0){
                toReturn += "<" + lessThan;
            }
            else{
                toReturn += greaterThan + "< <" + lessThan;
            }
        }

        return toReturn;
    }
    public int GetNumberOfTypesOfConditions(){
        int result = 0;
        // The element kind counts only when both parallel arrays are non-empty, matching the text
        // builder.
        if(elementMatch.Length > 0 && elementMatchAmounts.Length > 0){
            result++;
        }
        if(totalValueMatch.Length > 0){
            result++;
        }
        if(valueMatch.Length > 0){
            result++;
        }
        if(lessThan != 0 || greaterThan != 0){
            result++;
        }
        return result;
    }
    public Result GetResult(){
        return result;}
    public string GetResultPreview()
    {
        switch (result)
        {
            case Result.AddUselessCardToDeck:
                return "Useless card";
            case Result.Damage:
                return "Take " + GetResultAmount() + " damage";
            case Result.DecreaseValueOfAllCards:
                return "-" + GetResultAmount() + " to all card's value";
            case Result.DecreaseValueOfCard:
                return "-" + GetResultAmount() + " to a card's value";
            case Result.SpecialCard:
                return "Special Card";
            case Result.TransmutationCard:
                return "Transmutation Card";
            case Result.AbilityCard:
                return "Ability Card";
            case Result.Heal:
                return "Heal for " + GetResultAmount();
            case Result.IncreaseValueOfAllCards:
                return "+" + GetResultAmount() + " to all card's value";
            case Result.IncreaseValueOfCard:
                return "+" + GetResultAmount() + " to a card's value";
            case Result.RandomizeRandomCard:
                return "Randomize " + GetResultAmount() + " random cards";
            case Result.RedrawToken:
                // Singular wording when the amount is 1 or less.
                if(GetResultAmount() > 1){
                    return GetResultAmount() + " redraw tokens";
                }
                else{
                    return "Redraw token";
                }
            case Result.RemoveCardFromDeck:
                if(GetResultAmount() > 1){
                    return "Remove " + GetResultAmount() + " cards";
                }
                return "Remove 1 card";
            case Result.Talisman:
                return "Talisman";
            // UpgradeTalisman and EndGame land here and show their enum names.
            default:
                return result.ToString();
        }
    }
    public string GetResultText(){return resultText;}
    public int GetResultAmount(){return resultAmount;}
    public bool IsActive(Board board){
        // All four must hold; since each check returns true when its condition is unset, an option
        // with no conditions is always active.
        return ElementsMatched(board) && LessGreaterMatched(board) && TotalValueMatched(board) && ValueMatched(board);
    }
    public bool ElementsMatched(Board board){
        if(elementMatch.Length == 0 || elementMatchAmounts.Length == 0){
            return true;
        }
       // One counter per listed element; a card increments every index whose element equals its
       // own. Example: cards Fire, Fire, Water against [Fire] with amount [2] give a counter of 2,
       // which meets the requirement.
       int[] elementCounters = new int[elementMatch.Length];

        foreach (Card card in board.GetCards())
        {
            for(int i = 0; i < elementMatch.Length; i ++){

                if(card.GetElement() == elementMatch[i]){
                    elementCounters[i]++;
                }

            }
        }



        for(int i = 0; i < elementMatch.Length; i++){
            // Fails on the first element whose count is below its required amount.
            if (elementCounters[i] < elementMatchAmounts[i]){
                return false;
            }
        }
        
        return true;
    }
    public bool LessGreaterMatched(Board board){
        bool result = true;
        // When both bounds are zero no branch runs and the result stays true.
        if(greaterThan != 0 && lessThan == 0){
            result = board.GetValue() > greaterThan;
        }
        else if(greaterThan == 0 && lessThan != 0){
            result = board.GetValue() < lessThan;
        }
        else if(greaterThan != 0 && lessThan != 0){
            result = board.GetValue() > greaterThan && board.GetValue() < lessThan;
        }

        return result;
    }
    public bool TotalValueMatched(Board board){
        if(totalValueMatch.Length == 0){return true;}

        foreach (int value in totalValueMatch)
        {
            // Passes if the board's total value equals any listed value.
            if(value == board.GetValue()){
                return true;
            }
        }
        return false;
    }
    public bool ValueMatched(Board board){
        if(valueMatch.Length == 0){return true;}

        // Passes if any single card's value equals any listed value; the board total plays no part
        // here.
        foreach (int value in valueMatch)
        {
            foreach(Card card in board.GetCards()){
                if(card.GetValue() == value){
                    return true;
                }
            }
        }
        return false;
    }

}
