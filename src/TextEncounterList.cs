/*
 * Asset holding a pool of text encounters that callers fetch by index or at random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "TextEncounters", menuName = "Overworld/Text Encounter List", order = 1)]
public class TextEncounterList : ScriptableObject
{
    [SerializeField] TextEncounter[] encounters;
    [SerializeField] bool isRisky;
    public TextEncounter GetEncounter(int index){
        return encounters[index];
    }
    public TextEncounter GetRandomEncounter(){
        //testing
        if(PlayerManager.instance.encounterIWantForTesting != string.Empty){
            foreach (var item in encounters)
            {
                if(item.name == PlayerManager.instance.encounterIWantForTesting){
                    return item;
                }
            }
        }
        
        // Range's int overload excludes the max, so each index from 0 to Length-1 is equally
        // likely.
        return encounters[UnityEngine.Random.Range(0,encounters.Length)];
    }
}
