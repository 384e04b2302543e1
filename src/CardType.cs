/// <summary>
/// Card categories: four named kinds a card may be classed as.
/// </summary>
public enum CardType{
    Basic,
    Transmutation,
    AllTransmutation,
    Ability
}
