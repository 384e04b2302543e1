using System;
using UnityEngine;

/// <summary>
/// The data of one card, shown by a CardInstance. Values may leave 1 to 9 through rewards.
/// </summary>
[Serializable]
public class Card
{
    [SerializeField]
    private int value;
    [SerializeField]
    private Element element;
    [SerializeField]
    protected CardType type = CardType.Basic;

    public Card(int value, Element element)
    {
        this.value = value;
        this.element = element;
    }

    public int GetValue()
    {
        return value;
    }

    public Element GetElement()
    {
        return element;
    }

    public CardType GetCardType()
    {
        return type;
    }

    public void AddValue(int amount)
    {
        value += amount;
    }

    public void SetElement(Element newElement)
    {
        element = newElement;
    }

    public void Randomize()
    {
        // The int Range excludes its upper bound, so the value is 1 to 9.
        value = UnityEngine.Random.Range(1, 10);
        element = GetRandomElement();
    }

    protected static Element GetRandomElement()
    {
        Array elements = Enum.GetValues(typeof(Element));
        return (Element)elements.GetValue(UnityEngine.Random.Range(0, elements.Length));
    }

    public virtual Sprite GetPresetSprite()
    {
        return PlayerManager.instance.cardSprites[(int)element].sprites[0];
    }
}
