/*
 * Asset holding a set of talismans to draw from by index or at random.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "LevelXTalismans", menuName = "Talisman/List", order = 1)]
public class TalismanList : ScriptableObject {
    
    [SerializeField]
    private Talisman[] talismans;

    [SerializeField]
    private string assetFolderPath = "Assets";

    public Talisman GetTalisman(int index)
    {
        return talismans[index];
    }

    public Talisman GetRandomTalisman()
    {
        // Integer Random.Range excludes its upper bound, so every index from 0 to Length-1 can be
        // drawn; an empty array throws.
        return talismans[Random.Range(0, talismans.Length)];
    }
}
