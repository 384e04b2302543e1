using UnityEngine;

/// <summary>
/// Adds this card's value, 1, to the card after it. Its element is never read, as boards count
/// basic cards only.
/// </summary>
public class ValueAddTransmutationCard : BaseTransmutationCard
{
    public ValueAddTransmutationCard() : base(1, Element.Fire)
    {
    }

    public override void Transmute(Card card)
    {
        card.AddValue(GetValue());
    }

    public override Sprite GetPresetSprite()
    {
        return PlayerManager.instance.transmutationCardSprites[(int)Subclasses.ValueAdd].sprites[0];
    }
}
