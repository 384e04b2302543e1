using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The Game scene: the player's managers, the book with the health, talismans, map, encounter,
/// fight, hand and result screen, the deck view, and the prefabs that the scripts instantiate.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        GameObject player = Create("Player", null);
        PlayerManager playerManager = player.AddComponent<PlayerManager>();
        player.AddComponent<AnimationManager>().smoothOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        Transform cameraMove = Create("Camera", null).transform;
        cameraMove.position = Vector3.back * 10;
        Transform canvas = Create("Canvas", null).transform;
        Transform book = Create("Book", canvas).transform;

        Image health = AddImage("Health", book, "Health");
        Text healthText = AddText("HealthText", book);
        GameObject shield = AddImage("Shield", book, "Shield", false).gameObject;
        Text shieldText = AddText("Text", shield.transform);

        TalismanVisualCollection talismans = Add<TalismanVisualCollection>("Talismans", book);
        AddButton("ShowAll", talismans.transform, "Descriptions", () => talismans.ToggleDescription());
        Serialized.Set(talismans, "talismanVisualPrefab", TalismanPrefab(), "initialTalismanAuraScale", 0.8f, "talismanUpgradeAnimation", UpgradeAnimationPrefab());

        AddButton("DeckButton", book, "Deck", playerManager.ViewDeck);
        AddButton("Restart", book, "Restart", playerManager.RestartRun);

        Text totalValue = AddText("Total", book);
        Image totalValueBackground = AddImage("TotalBackground", book, null);

        OverworldManager overworld = Add<OverworldManager>("Map", book);
        Transform steps = Create("Steps", overworld.transform).transform;
        GameObject encounter = Create("Encounter", book, false);
        Text encounterText = AddText("Text", encounter.transform);
        Transform encounterOptions = Create("Options", encounter.transform).transform;
        Text descriptionText = Host.Prefab("Text").AddComponent<Text>();
        Serialized.Set(overworld,
            "eventSprites", GetSprites("Enemy", "Heal", "Treasure", "Text", "RiskyText", "Boss"),
            "healingEventText", new[] { "A quiet spring. I drink and my wounds close.", "A kind healer tends to me." },
            "treasureEventText", new[] { "A chest lies open in the grass. Three talismans glint inside.", "The old tomb holds a small hoard." },
            "mapHeight", 6, "treasureStep", 2, "stepWidthsSet", new[] { 2, 3, 2, 3 },
            "eventTypePlacementSet", new[] { "Enemy", "Enemy", "Enemy", "Enemy", "Heal", "Heal", "Text", "Text", "RiskyText", "RiskyText" },
            "overworldMapPanel", overworld.gameObject, "overworldMapParent", steps,
            "textEncounterPanel", encounter, "textEncounterMainText", encounterText, "textEncounterMaxLinesVisible", 6,
            "textEncounterOptionsParent", encounterOptions, "textEncounterBoard", AddBoard(encounter.transform, overworld, totalValue, 0),
            "stepSelectedLeft", AddImage("ArrowLeft", overworld.transform, "Arrow", false).gameObject,
            "stepSelectedRight", AddImage("ArrowRight", overworld.transform, "Arrow", false).gameObject,
            "stepPrefab", Host.Prefab("Step"), "eventButtonPrefab", EventButtonPrefab(), "locationMarker", MarkerPrefab(),
            "optionPrefab", OptionPrefab(), "textPrefab", descriptionText.gameObject);

        CombatManager combat = Add<CombatManager>("Combat", book, false);
        Serialized.Set(combat, "enemyParent", Create("Enemy", combat.transform).transform, "attackDisplay", AddText("Attack", combat.transform),
            "board", AddBoard(combat.transform, combat, totalValue, 10));

        VisualCardCollection hand = Add<VisualCardCollection>("Hand", book);
        Serialized.Set(hand, "state", VisualCardCollection.State.Drag, "xSpacing", 100f, "twist", 4f);

        ResultManager result = Add<ResultManager>("Result", book, false);
        Text resultText = AddText("Text", result.transform);
        Transform resultOptions = Create("Options", result.transform).transform;

        Transform deckView = Create("DeckView", canvas).transform;
        deckView.localPosition = new Vector3(2000, 0, 0);
        deckView.localRotation = Quaternion.Euler(0, 0, -10);
        ScrollRect deckViewScrollRect = Add<ScrollRect>("Scroll", deckView);
        Deck deck = Add<Deck>("Deck", deckViewScrollRect.transform);
        ((RectTransform)deck.transform).sizeDelta = new Vector2(800, 1200);
        Serialized.Set(deck, "xSpacing", 20f);
        Serialized.Set(result, "resultOptionPrefab", ResultOptionPrefab(), "optionsParent", resultOptions, "resultText", resultText,
            "totalValueDisplayBackground", totalValueBackground,
            "deckSelectionConfirmButton", AddButton("Confirm", deckView, "Confirm", result.StartConfirmDeckSelection, false).gameObject);

        string[] symbols = { "Fire", "Earth", "Water", "Air", "Sword" };
        Serialized.Set(playerManager, "stats", Serialized.Set(new Stats(), "maxHealth", 50), "encounterIWantForTesting", "",
            "options", new PlayerOptions(), "combat", combat, "overworld", overworld, "result", result,
            "deck", deck, "talismans", talismans, "hand", hand,
            // Element numbers start at 1, so entry 0 of cardSprites is never read.
            "cardSprites", new[] { GetSpriteArray(), GetSpriteArray("Fire"), GetSpriteArray("Earth"), GetSpriteArray("Water"), GetSpriteArray("Air") },
            "transmutationCardSprites", new[] { GetSpriteArray(null, "ToFire", "ToEarth", "ToWater", "ToAir"), GetSpriteArray("PlusOne") },
            "cardBackgrounds", GetSprites("BasicCard", "TransmutationCard", "AllTransmutationCard", "AbilityCard"),
            "cardInstancePrefab", CardPrefab(), "maxLevel", 3,
            "talismanLists", GameAssets.GetTalismanLists(), "enemyLists", GameAssets.GetEnemyLists(),
            "textEncounterListsPerLevel", GameAssets.GetTextEncounterLists(false),
            "riskyTextEncounterListsPerLevel", GameAssets.GetTextEncounterLists(true),
            "symbolSprites", GetSprites(symbols), "symbolNames", symbols,
            "enemyKilledText", new[] { "The enemy falls. Its power flows into one of my talismans.", "One last blow and the way is clear. A talisman glows brighter." },
            "dragParent", Create("Drag", canvas).transform, "cameraMove", cameraMove, "shiftingCanvas", canvas,
            "deckViewTransform", deckView, "deckViewScrollRect", deckViewScrollRect, "bookTransform", book,
            "playerHealthDisplay", health, "playerHealthTextDisplay", healthText,
            "playerShieldDisplay", shield, "playerShieldTextDisplay", shieldText,
            "descriptionTextPrefab", descriptionText.gameObject, "descriptionSymbolPrefab", Host.Prefab("Symbol").AddComponent<Image>().gameObject,
            "totalValueDisplay", totalValue);
    }

    private static Sprite[] GetSprites(params string[] names)
    {
        Sprite[] found = new Sprite[names.Length];
        for (int i = 0; i < names.Length; i++)
            found[i] = names[i] == null ? null : GetSprite(names[i]);
        return found;
    }

    private static CardSpriteArray GetSpriteArray(params string[] names)
    {
        return new CardSpriteArray { sprites = GetSprites(names) };
    }

    private static Board AddBoard(Transform parent, BoardInteraction interaction, Text totalValue, int maxCards)
    {
        Board board = Add<Board>("Board", parent);
        Serialized.Set(board, "boardInteraction", interaction, "totalValueDisplay", totalValue, "maxCards", maxCards,
            "state", VisualCardCollection.State.Drag, "xSpacing", 100f);
        AddButton("Activate", board.transform, "Activate", board.Activate);
        return board;
    }

    private static GameObject CardPrefab()
    {
        GameObject card = Host.Prefab("Card");
        ((RectTransform)card.transform).sizeDelta = new Vector2(100, 150);
        CardInstance cardInstance = card.AddComponent<CardInstance>();
        card.AddComponent<Button>().onClick.AddPersistentListener(cardInstance.Clicked);
        Serialized.Set(cardInstance, "backgroundImage", card.AddComponent<Image>(), "cardImage", AddImage("Picture", card.transform, null),
            "valueText", AddText("Value", card.transform),
            "shieldImage", AddImage("Shield", card.transform, "Shield", false),
            "selectedMarker", AddImage("Selected", card.transform, "Selected", false).gameObject);
        return card;
    }

    // Child 0 holds the aura, the upgrade ring and the icon button; child 1 the description.
    private static GameObject TalismanPrefab()
    {
        GameObject talisman = Host.Prefab("Talisman");
        Transform visual = Create("Visual", talisman.transform).transform;
        AddImage("Aura", visual, "Aura");
        AddImage("UpgradeRing", visual, "UpgradeRing");
        AddImage("Icon", visual, null).gameObject.AddComponent<Button>();
        Transform description = Create("Description", talisman.transform).transform;
        Create("Condition", description);
        Create("Attack", description);
        return talisman;
    }

    private static GameObject UpgradeAnimationPrefab()
    {
        GameObject animation = Host.Prefab("UpgradeAnimation");
        animation.AddComponent<Image>().sprite = GetSprite("UpgradeBurst");
        animation.AddComponent<Animator>();
        return animation;
    }

    private static GameObject EventButtonPrefab()
    {
        GameObject eventButton = Host.Prefab("Event");
        eventButton.AddComponent<Button>();
        AddImage("Icon", eventButton.transform, null);
        return eventButton;
    }

    private static GameObject MarkerPrefab()
    {
        GameObject marker = Host.Prefab("Marker");
        Image image = marker.AddComponent<Image>();
        image.sprite = GetSprite("Marker");
        image.fillAmount = 0;
        return marker;
    }

    // Child 0 is the highlight; child 1 holds the risky marker, the condition and the text.
    private static GameObject OptionPrefab()
    {
        GameObject option = Host.Prefab("Option");
        AddImage("Highlight", option.transform, "Highlight", false);
        Transform content = Create("Content", option.transform).transform;
        AddImage("Risky", content, "Risky", false);
        Create("Condition", content);
        AddText("Text", content);
        return option;
    }

    // Child 0 is the icon, holding the description panel with its one row; child 1 the label.
    private static GameObject ResultOptionPrefab()
    {
        GameObject option = Host.Prefab("Reward");
        option.AddComponent<Button>();
        Transform icon = AddImage("Icon", option.transform, null).transform;
        Create("Row", Create("Description", icon).transform);
        AddText("Label", option.transform);
        return option;
    }
}
