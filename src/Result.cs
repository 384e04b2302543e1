/// <summary>
/// Outcomes an encounter option may carry; GetResultPreview words most of them and shows the raw
/// name for UpgradeTalisman and EndGame.
/// </summary>
public enum Result{
    Talisman,
    SpecialCard,
    TransmutationCard,
    AbilityCard,
    RedrawToken,
    Heal,
    RemoveCardFromDeck,
    IncreaseValueOfCard,
    DecreaseValueOfCard,
    IncreaseValueOfAllCards,
    DecreaseValueOfAllCards,
    Damage,
    AddUselessCardToDeck,
    RandomizeRandomCard,
    UpgradeTalisman,
    EndGame
}
