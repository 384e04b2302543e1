/// <summary>
/// A card that changes the basic card after it when its board is transmuted, and then leaves the
/// board. ResultManager picks subclasses by their index in Subclasses.
/// </summary>
public abstract class BaseTransmutationCard : Card
{
    public enum Subclasses
    {
        ElementChange,
        ValueAdd
    }

    protected BaseTransmutationCard(int value, Element element) : base(value, element)
    {
        type = CardType.Transmutation;
    }

    public abstract void Transmute(Card card);
}
