/*
 * Asset describing one text encounter: its main text, board size, risky flag, the options offered
 * and a separate risky-failure option, each read through its own getter.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "TextEncounter", menuName = "Overworld/Text Encounter", order = 0)]
public class TextEncounter : ScriptableObject
{
    [SerializeField] bool isRisky;
    [SerializeField] int boardSize;
    [SerializeField] TextEncounterOption[] options;
    [Header("Risky Failure Option")]
    [SerializeField] TextEncounterOption riskyFailureOption;
    [TextArea][SerializeField] string mainText;
    [SerializeField] string noMatchesText;
    public int GetBoardsize(){return boardSize;}
    public string GetMainText(){return mainText;}
    public TextEncounterOption[] GetOptions(){return options;}
    public TextEncounterOption GetRiskyOption(){return riskyFailureOption;}
    public bool GetIsRisky(){return isRisky;}
}
