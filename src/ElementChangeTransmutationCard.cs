using UnityEngine;

/// <summary>
/// Gives the card after it this card's element; without one given, the element is random.
/// </summary>
public class ElementChangeTransmutationCard : BaseTransmutationCard
{
    public ElementChangeTransmutationCard() : this(GetRandomElement())
    {
    }

    public ElementChangeTransmutationCard(Element element) : base(0, element)
    {
    }

    public override void Transmute(Card card)
    {
        card.SetElement(GetElement());
    }

    public override Sprite GetPresetSprite()
    {
        return PlayerManager.instance.transmutationCardSprites[(int)Subclasses.ElementChange].sprites[(int)GetElement()];
    }
}
