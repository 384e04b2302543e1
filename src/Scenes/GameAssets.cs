/*
 * Builds the game's content in code rather than loading it from asset files: talisman lists, enemy
 * lists with their enemy objects, and text encounter lists. Each object is made with
 * ScriptableObject.CreateInstance, Host.Prefab or new, and its fields are given as name and value
 * pairs to Serialized.Set. The small Create helpers do that setup, and the three public Get
 * methods arrange the results into arrays whose order is the index callers use. Every call of a
 * Get method builds a fresh set of objects, so two calls share no instances.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The game's assets, as the editor's asset files hold them: the talisman lists, the enemy lists
/// with their enemy prefabs, and the text encounter lists.
/// </summary>
public static class GameAssets
{
    /// <summary>
    /// With maxLevel 3: list 0 starts the run, lists 1 and 2 are the boss rewards of levels 1 and 2
    /// (list 3 is never drawn, as the level 3 boss ends the demo), and 3 + level is the treasure
    /// list of a level, which also gives the two other starting talismans.
    /// </summary>
    public static TalismanList[] GetTalismanLists()
    {
        // Each talisman is made once and the same instance goes into several lists, so triple sits
        // in lists 2, 3 and 6. The two numbers are its attack and upgraded attack, and any pairs
        // after them are settings of its own talisman type; Odd and Even are one type that differs
        // only in the "odd" flag.
        Talisman sum = CreateTalisman<ValueTalisman>("Sum", 3, 5, "greaterThan", 10);
        Talisman odd = CreateTalisman<OddEvenTalisman>("Odd", 4, 6, "odd", true);
        Talisman even = CreateTalisman<OddEvenTalisman>("Even", 4, 6, "odd", false);
        Talisman low = CreateTalisman<ValueTalisman>("Low", 3, 5, "lessThan", 15);
        Talisman window = CreateTalisman<ValueTalisman>("Window", 5, 8, "greaterThan", 10, "lessThan", 20);
        Talisman clover = CreateTalisman<MatchingValueTalisman>("Clover", 5, 8, "talismanInstanceVariable", 0);
        Talisman bigRedButton = CreateTalisman<MatchingValueTalisman>("BigRedButton", 6, 9, "talismanInstanceVariable", 1, "randomizesEachActivation", true);
        Talisman seven = CreateTalisman<MatchingValueTalisman>("Seven", 12, 16, "value", 7, "talismanInstanceVariable", -1, "selfDestructs", true);
        Talisman pair = CreateTalisman<NumberPairTalisman>("Pair", 4, 7, "amount", 2);
        Talisman triple = CreateTalisman<NumberPairTalisman>("Triple", 8, 12, "amount", 3);
        Talisman fireball = CreateTalisman<ElementalTalisman>("Fireball", 5, 8, "elements", new[] { Element.Fire }, "amounts", new[] { 2 });
        Talisman tide = CreateTalisman<ElementalTalisman>("Tide", 5, 8, "elements", new[] { Element.Water }, "amounts", new[] { 2 });
        Talisman quake = CreateTalisman<ElementalTalisman>("Quake", 4, 7, "elements", new[] { Element.Earth, Element.Air }, "amounts", new[] { 1, 1 });

        // Seven lists in all: 0 to 3 match the summary's start and boss indexes, and 4 to 6 are 3
        // + level for levels 1 to 3.
        return new[]
        {
            CreateTalismanList(sum, odd, even),
            CreateTalismanList(clover, bigRedButton, pair, fireball),
            CreateTalismanList(triple, tide, quake, seven),
            CreateTalismanList(triple, window, seven),
            CreateTalismanList(clover, bigRedButton, pair, low, seven),
            CreateTalismanList(fireball, tide, quake, window),
            CreateTalismanList(triple, window, seven, quake)
        };
    }

    /// <summary>
    /// The pairs in fields are applied after the shared attack and icon fields. Each talisman takes
    /// two sprites, name and name + "Upgraded", so "Sum" needs both "Sum" and "SumUpgraded" to
    /// exist.
    /// </summary>
    private static Talisman CreateTalisman<T>(string name, int attack, int upgradedAttack, params object[] fields) where T : Talisman, new()
    {
        T talisman = ScriptableObject.CreateInstance<T>();
        talisman.name = name;
        // The return value is not needed here because the same talisman is passed to Set again on
        // the next line.
        Serialized.Set(talisman, "attack", attack, "upgradedAttack", upgradedAttack,
            "icon", GetSprite(name), "upgradedIcon", GetSprite(name + "Upgraded"));
        return Serialized.Set(talisman, fields);
    }

    private static TalismanList CreateTalismanList(params Talisman[] talismans)
    {
        return Serialized.Set(ScriptableObject.CreateInstance<TalismanList>(), "talismans", talismans);
    }

    /// <summary>
    /// The boss of each level at level - 1, then the normal enemies of each level at level + 2.
    /// </summary>
    public static EnemyList[] GetEnemyLists()
    {
        // CombatManager.CreateEnemy takes one of these indexes and, with index -1, draws at random
        // from that list. For example, a normal fight on level 2 uses list 4, Wolf or Golem, and
        // the level 2 boss uses list 1, the Hydra alone.
        return new[]
        {
            CreateEnemyList(CreateEnemy("Ogre", 30, 6)),
            CreateEnemyList(CreateEnemy("Hydra", 40, 7)),
            CreateEnemyList(CreateEnemy("Lich", 50, 8)),
            CreateEnemyList(CreateEnemy("Slime", 12, 3), CreateEnemy("Bat", 10, 4)),
            CreateEnemyList(CreateEnemy("Wolf", 18, 5), CreateEnemy("Golem", 24, 4)),
            CreateEnemyList(CreateEnemy("Wraith", 26, 6), CreateEnemy("Knight", 30, 6))
        };
    }

    /// <summary>
    /// The enemy's image uses the sprite named after the enemy, and its health text is a child made
    /// by AddText.
    /// </summary>
    private static GameObject CreateEnemy(string name, int maxHealth, int attack)
    {
        GameObject enemy = Host.Prefab(name);
        enemy.AddComponent<Image>().sprite = GetSprite(name);
        // attack is set directly on the Stats object, while maxHealth goes through Serialized.Set.
        // Enemy.Awake calls RefillHealth, so an instantiated enemy starts at that maximum.
        Stats stats = Serialized.Set(new Stats { attack = attack }, "maxHealth", maxHealth);
        Serialized.Set(enemy.AddComponent<Enemy>(), "stats", stats, "healthDisplay", AddText("Health", enemy.transform));
        return enemy;
    }

    private static EnemyList CreateEnemyList(params GameObject[] enemies)
    {
        return Serialized.Set(ScriptableObject.CreateInstance<EnemyList>(), "enemies", enemies);
    }

    /// <summary>
    /// One list per level. The last option of every encounter has no condition, so a player can
    /// always leave; an empty board meets only that one, or a risky failure option.
    /// </summary>
    public static TextEncounterList[] GetTextEncounterLists(bool risky)
    {
        // Each risky encounter lists its failure option first, and CreateEncounter moves that
        // option out of the choices. For Bridge, "Cross in a hurry" becomes the failure option,
        // and the player chooses between "Cross with care" and "Turn back".
        if (risky)
        {
            TextEncounter bridge = CreateEncounter("Bridge", true, 4,
                "A rope bridge sways over the gorge. The planks look rotten, but the far side glitters.",
                CreateOption("Cross in a hurry", Result.Damage, 8, "A plank snaps and I fall against the rocks.", "lessThan", 12),
                CreateOption("Cross with care", Result.Talisman, -1, "On the far side lies a forgotten talisman.", "elementMatch", new[] { Element.Earth }, "elementMatchAmounts", new[] { 2 }),
                CreateOption("Turn back", Result.Heal, 5, "I rest at the edge before I go on."));
            TextEncounter cave = CreateEncounter("Cave", true, 3,
                "Something breathes in the dark of the cave. Bones lie at its mouth.",
                CreateOption("Stumble inside", Result.Damage, 6, "Claws rake me in the dark.", "valueMatch", new[] { 1 }),
                CreateOption("Light a fire", Result.TransmutationCard, 0, "The beast flees and leaves a strange card.", "elementMatch", new[] { Element.Fire }, "elementMatchAmounts", new[] { 1 }, "greaterThan", 12),
                CreateOption("Crawl away", Result.Damage, 2, "I scrape my knees on the way out."));
            // One list per level, each holding both risky encounters, in a different order for
            // level 2.
            return new[] { CreateEncounterList(true, bridge, cave), CreateEncounterList(true, cave, bridge), CreateEncounterList(true, bridge, cave) };
        }

        // Condition pairs are passed by name. elementMatch and elementMatchAmounts are parallel
        // arrays, so Blacksmith's first option below pairs Earth with 1 and Fire with 1.
        // totalValueMatch and valueMatch take int arrays, and greaterThan and lessThan take single
        // numbers.
        TextEncounter shrine = CreateEncounter("Shrine", false, 3,
            "An old shrine hums with power. Offerings of every element lie on its steps.",
            CreateOption("Offer fire", Result.Talisman, -1, "The flames part and reveal a talisman.", "elementMatch", new[] { Element.Fire }, "elementMatchAmounts", new[] { 2 }),
            CreateOption("Pray", Result.UpgradeTalisman, 0, "A warm light fills one of my talismans.", "greaterThan", 15),
            CreateOption("Touch the altar", Result.IncreaseValueOfCard, 2, "One of my cards grows stronger."));
        TextEncounter merchant = CreateEncounter("Merchant", false, 3,
            "A travelling merchant waves me over.\nHe deals in cards, and in stranger things.",
            CreateOption("Buy the odd card", Result.TransmutationCard, 0, "He hands over a card that shimmers.", "valueMatch", new[] { 5 }),
            CreateOption("Buy a potion", Result.Heal, 10, "The potion tastes of iron.", "elementMatch", new[] { Element.Water }, "elementMatchAmounts", new[] { 2 }),
            CreateOption("Swap a few cards", Result.RandomizeRandomCard, 2, "He shuffles two of my cards into new ones."));
        TextEncounter library = CreateEncounter("Library", false, 4,
            "Dusty shelves climb into the dark. One book lies open on the lectern.",
            CreateOption("Study the book", Result.UpgradeTalisman, 0, "Its pages teach me to use a talisman better.", "totalValueMatch", new[] { 10, 20 }),
            CreateOption("Read a scroll", Result.RemoveCardFromDeck, 1, "The scroll burns a card away.", "valueMatch", new[] { 1, 2 }, "greaterThan", 5),
            CreateOption("Copy a page", Result.TransmutationCard, 0, "The copied page becomes a card."));
        TextEncounter blacksmith = CreateEncounter("Blacksmith", false, 4,
            "A blacksmith hammers at a glowing blade and offers to work on my cards.",
            CreateOption("Temper a talisman", Result.UpgradeTalisman, 0, "The talisman comes out of the forge stronger.", "elementMatch", new[] { Element.Earth, Element.Fire }, "elementMatchAmounts", new[] { 1, 1 }),
            CreateOption("Help at the anvil", Result.Damage, 4, "A spark burns my hand.", "greaterThan", 20),
            CreateOption("Let him grind a card", Result.DecreaseValueOfCard, 1, "He grinds a card down a little too far."));
        TextEncounter well = CreateEncounter("Well", false, 3,
            "A wishing well. Coins and cards glint at the bottom.",
            CreateOption("Make a wish", Result.Talisman, -1, "A talisman floats up from the water.", "totalValueMatch", new[] { 7 }),
            CreateOption("Throw in two cards", Result.RemoveCardFromDeck, 2, "Two cards sink out of sight."));
        // Level 1's list has all five encounters, and levels 2 and 3 each take three of them.
        return new[]
        {
            CreateEncounterList(false, shrine, merchant, library, blacksmith, well),
            CreateEncounterList(false, library, blacksmith, well),
            CreateEncounterList(false, shrine, merchant, blacksmith)
        };
    }

    /// <summary>
    /// options[1..] copies every option after the first into a new array. A risky encounter with
    /// three options therefore keeps two choices, and a non-risky one keeps all of them and has no
    /// failure option.
    /// </summary>
    private static TextEncounter CreateEncounter(string name, bool risky, int boardSize, string mainText, params TextEncounterOption[] options)
    {
        TextEncounter encounter = ScriptableObject.CreateInstance<TextEncounter>();
        encounter.name = name;
        // A risky encounter's first option is its risky failure option.
        return Serialized.Set(encounter, "isRisky", risky, "boardSize", boardSize, "mainText", mainText,
            "riskyFailureOption", risky ? options[0] : null,
            "options", risky ? options[1..] : options);
    }

    private static TextEncounterOption CreateOption(string text, Result result, int amount, string resultText, params object[] conditions)
    {
        // All four condition arrays start empty and only the conditions passed in are then set. An
        // option given none, like "Turn back", has empty arrays rather than null ones.
        TextEncounterOption option = Serialized.Set(new TextEncounterOption(), "elementMatch", new Element[0], "elementMatchAmounts", new int[0],
            "totalValueMatch", new int[0], "valueMatch", new int[0],
            "result", result, "resultAmount", amount, "text", text, "resultText", resultText);
        return Serialized.Set(option, conditions);
    }

    private static TextEncounterList CreateEncounterList(bool risky, params TextEncounter[] encounters)
    {
        // isRisky is passed to both the list and its encounters, so GetTextEncounterLists marks
        // them alike.
        return Serialized.Set(ScriptableObject.CreateInstance<TextEncounterList>(), "isRisky", risky, "encounters", encounters);
    }
}
