using UnityEngine;

/// <summary>
/// One set of card sprites: PlayerManager.cardSprites holds one per element, indexed by
/// (int)Element, and transmutationCardSprites one per BaseTransmutationCard.Subclasses entry.
/// </summary>
[System.Serializable]
public class CardSpriteArray
{
    public Sprite[] sprites;
}
