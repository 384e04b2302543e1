/*
 * Runs one play session as a scene-wide singleton. Start builds the starter deck, refills health
 * and grants the opening talismans. StartCombat and EndCombat carry the deck, hand, board and
 * talisman values into and out of each fight. Coroutines animate drawing, blocking, scrolling and
 * camera moves. The shared animating flag blocks deck-view toggles while any of them runs.
 * Description text containing bracketed symbol names is turned into a row of Text and Image
 * elements. Awake must run before other scripts read instance, and StartCombat's deck snapshot is
 * what EndCombat restores.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened PlayerManager is the one every caller
    /// reaches; coroutines here also read animation time through it.
    /// </summary>
    public static PlayerManager instance;

    [Header("Gameplay Player Values")]
    private bool animating;
    public Stats stats;

    public string encounterIWantForTesting = "HauntedTavernGhost";

    /// <summary>
    /// Guards StartCombat against starting a second fight; only EndCombat clears it.
    /// </summary>
    private bool isInCombat;
    [SerializeField] private PlayerOptions options;

    [Header("Managers")]
    [SerializeField] private CombatManager combat;
    [SerializeField] private OverworldManager overworld;
    [SerializeField] private ResultManager result;

    [Header("Visual Collection References")]
    [SerializeField] private Deck deck;
    [SerializeField] private TalismanVisualCollection talismans;
    [SerializeField] private VisualCardCollection hand;

    [Header("Static Information")]
    public CardSpriteArray[] cardSprites;
    public CardSpriteArray[] transmutationCardSprites;
    public Sprite[] cardBackgrounds;
    public GameObject cardInstancePrefab;
    [SerializeField] private float animationTime = 1.0f;

    /// <summary>
    /// One-based. Subtract one for per-level arrays: level 1 reads the text encounter lists at
    /// index 0.
    /// </summary>
    private int level = 1;
    [SerializeField] private int maxLevel = 5;
    public TalismanList[] talismanLists;

    /// <summary>
    /// Two slots, each refilled with 1 to 8 at the start of a fight. Slot 0 feeds the Clover
    /// talisman description and slot 1 the BigRedButton one.
    /// </summary>
    private int[] talismanInstanceVariables = new int[2];

    /// <summary>
    /// StartCombat reads boss lists at level - 1 and regular lists at level + maxLevel - 1. The
    /// array therefore holds maxLevel boss lists first, then the regular ones.
    /// </summary>
    [SerializeField] private EnemyList[] enemyLists;
    [SerializeField] private TextEncounterList[] textEncounterListsPerLevel;
    [SerializeField] private TextEncounterList[] riskyTextEncounterListsPerLevel;

    /// <summary>
    /// Grows by one after every boss, so later hands are larger.
    /// </summary>
    [SerializeField] private int cardsPerDraw = 5;

    /// <summary>
    /// Parallel to symbolNames: the sprite at index i belongs to the name at index i.
    /// </summary>
    [SerializeField] private Sprite[] symbolSprites;
    [SerializeField] private string[] symbolNames;

    /// <summary>
    /// EndCombat picks one entry at random after a normal fight, so this needs at least one entry.
    /// </summary>
    [SerializeField, TextArea] private string[] enemyKilledText;

    [Header("UI References")]
    [SerializeField] private Transform dragParent;
    private UILocation location;
    [SerializeField] private Transform cameraMove;
    [SerializeField] private Transform shiftingCanvas;
    [SerializeField] private Transform deckViewTransform;
    [SerializeField] private ScrollRect deckViewScrollRect;
    [SerializeField] private Transform bookTransform;
    [SerializeField] private Image playerHealthDisplay;
    [SerializeField] private Text playerHealthTextDisplay;
    [SerializeField] private GameObject playerShieldDisplay;
    [SerializeField] private Text playerShieldTextDisplay;
    [SerializeField] private GameObject descriptionTextPrefab;
    [SerializeField] private GameObject descriptionSymbolPrefab;
    [SerializeField] private Text totalValueDisplay;

    [Header("Saving and Loading")]
    [SerializeField] private string saveFileName = "save.dat";

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The deck is filled before anything else reads it.
        InitStarterDeck();

        stats.RefillHealth();
        UpdatePlayerDisplays();
        
        // One talisman from index 0, then two from index maxLevel + level, which is 6 with
        // maxLevel 5 at level 1.
        talismans.AddTalisman(Talisman.GetTalisman(0, -1));
        
        for (int i=0;i<2;i++)
        {
            talismans.AddTalisman(Talisman.GetTalisman(maxLevel+level, -1));
        }
    }

    /// <summary>
    /// Makes one card for each value 1 through 9 per element that has a sprite set. Four such
    /// elements give 36 cards. Elements whose numeric value is not below cardSprites.Length are
    /// logged and skipped.
    /// </summary>
    private void InitStarterDeck()
    {
        for (int i=1;i<10;i++)
        {
            foreach (Element elm in Enum.GetValues(typeof(Element)))
            {
                if ((int)elm < cardSprites.Length)
                {
                    Card newCard = new Card(i, elm);
                    deck.AddCard(CardInstance.InstantiateCard(newCard), true);
                }
                else
                {
                    Debug.Log("Error on Initializing Starter Deck: Element " + elm + " (" + (int)elm + ") doesn't have any card sprites!");
                }
            }
        }
    }

    public void RestartRun()
    {
        Debug.Log("restart");
        // Putting this object in the active scene ties it to that scene, so the reload below
        // replaces it with a fresh instance.
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void BackToTitleScreen()
    {
        SceneManager.LoadScene("TitleScreen");
    }

    public EnemyList GetEnemyPrefabLists(int index)
    {
        return enemyLists[index];
    }

    public int GetCardsPerDraw()
    {
        return cardsPerDraw;
    }

    /// <summary>
    /// Uses the risky or the normal list for the current level. level must stay within both arrays'
    /// lengths.
    /// </summary>
    public TextEncounter GetRandomTextEncounter(bool isRisky)
    {
        if (isRisky)
        {
            return riskyTextEncounterListsPerLevel[level-1].GetRandomEncounter();
        }
        return textEncounterListsPerLevel[level-1].GetRandomEncounter();
    }

    public float GetAnimationTime()
    {
        return animationTime;
    }

    public Stats GetStats()
    {
        return stats;
    }

    public int GetLevel()
    {
        return level;
    }
    public int GetMaxLevel()
    {
        return maxLevel;
    }

    /// <summary>
    /// A null board is passed through unchanged. StartCombat and TalismansEndAttack rely on this to
    /// refresh highlights with no board.
    /// </summary>
    public void UpdateTalismanHighlights(Board board)
    {
        if (board != null)
        {
            talismans.UpdateTalismanHighlights(board);
        }
        else
        {
            talismans.UpdateTalismanHighlights(null);
        }
    }

    public int GetTalismanInstanceValue(int i)
    {
        return talismanInstanceVariables[i];
    }

    public void RandomizeTalismanInstanceValue(int i)
    {
        // The integer overload excludes its maximum, so values run from 1 to 8.
        talismanInstanceVariables[i] = UnityEngine.Random.Range(1, 9);
    }

    /// <summary>
    /// Wraps the collection's coroutine so callers can yield on it; it runs on this component.
    /// </summary>
    public IEnumerator ActivateAllTalismansAndAttack(Board board)
    {
        yield return StartCoroutine(talismans.ActivateAllTalismansAndAttack(board));
    }

    public void TalismansEndAttack()
    {
        talismans.EndAttack();
        UpdateTalismanHighlights(null);
    }

    /// <summary>
    /// Puts the talisman collection into upgrade mode and polls every 0.1 s until it leaves that
    /// mode. It then waits one animation time before telling the result manager to finish.
    /// animating stays true throughout, which holds the camera still.
    /// </summary>
    public IEnumerator UpgradeTalisman()
    {
        animating = true;
        Debug.Log("starting talisman upgrade");

        talismans.SetUpgradeMode(true);
        while (talismans.IsInUpgradeMode()) 
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.0f * instance.GetAnimationTime());


        animating = false;
        result.EndResult();
    }

    public bool AllTalismansUpgraded()
    {
        return talismans.AllTalismansUpgraded();
    }

    public ResultManager GetResultManager()
    {
        return result;
    }
    public OverworldManager GetOverworldManager()
    {
        return overworld;
    }

    public void AddTalisman(Talisman tal)
    {
        talismans.AddTalisman(tal);
    }

    public void AddCard(Card card)
    {
        CardInstance cardInst = CardInstance.InstantiateCard(card);
        deck.AddCard(cardInst, true);
    }

    public Deck GetDeck()
    {
        return deck;
    }

    /// <summary>
    /// ScrollRect uses 1 for the top and 0 for the bottom. The card's depth below the top of the
    /// content becomes that scale: content height 2000 and card y -500 give 1 - 500/2000 = 0.75.
    /// </summary>
    public IEnumerator ScrollDeckViewToFindCard(CardInstance inst)
    {
        float deckContentHeight = deck.GetComponent<RectTransform>().sizeDelta.y;
        float cardPos = inst.transform.localPosition.y;

        float finalPos = 1 - Mathf.Abs(cardPos) / deckContentHeight;
        float startingPos = deckViewScrollRect.verticalNormalizedPosition;

        float waitTime = 0.2f * instance.GetAnimationTime();
        float incrementValue = AnimationManager.incrementTime;
        // Eases from the current scroll position to the target over 0.2 animation times.
        for (float i=0;i<waitTime;i+=incrementValue)
        {
            float progress = i / waitTime;
            deckViewScrollRect.verticalNormalizedPosition = Mathf.SmoothStep(startingPos, finalPos, progress);
            yield return new WaitForSeconds(incrementValue);
        }
        // Snaps to the target, because the loop stops one increment short of progress 1.
        deckViewScrollRect.verticalNormalizedPosition = finalPos;
    }

    /// <summary>
    /// An explicit list index overrides the boss flag. Otherwise bosses use list level - 1 and
    /// regular enemies level + maxLevel - 1: at level 2 with maxLevel 5, that is list 1 for the
    /// boss and list 6 for others.
    /// </summary>
    public void StartCombat(bool isBoss = false, int setEnemyListIndex = -1, int setEnemyIndex = -1)
    {
        if (!isInCombat)
        {
            combat.gameObject.SetActive(true);
            overworld.UpdateButtonsEnabled(true);
            isInCombat = true;

            if (setEnemyListIndex != -1)
            {
                combat.CreateEnemy(setEnemyListIndex, setEnemyIndex);
            }
            else if (isBoss)
            {
                combat.CreateEnemy(level - 1);
            }
            else
            {
                combat.CreateEnemy(level + maxLevel - 1);
            }

            // Each value is rolled before its talisman's description is refreshed, so the shown
            // text matches the new number.
            RandomizeTalismanInstanceValue(0);
            talismans.UpdateTalismanDescriptionByName("Clover");
            RandomizeTalismanInstanceValue(1);
            talismans.UpdateTalismanDescriptionByName("BigRedButton");

            UpdateTalismanHighlights(null);

            // Snapshot taken before cards move, so EndCombat's RevertToCopy restores the pre-fight
            // deck.
            deck.StoreCopy();

            StartCoroutine(combat.InitCombat());
        }
    }

    /// <summary>
    /// Picks the result screen: the final level ends the game, other bosses give a talisman, normal
    /// enemies give an upgrade. Then it restores the deck, clears the hand and board, and hides
    /// combat. StartCoroutine runs TriggerResult up to its first yield before that cleanup
    /// executes.
    /// </summary>
    public void EndCombat()
    {
        if (overworld.IsAtBoss())
        {
            cardsPerDraw++;

            if (level==3) // The last level is 3
                StartCoroutine(result.TriggerResult(Result.EndGame, level, "You beat the demo!"));
            else
                StartCoroutine(result.TriggerResult(Result.Talisman, level, "The boss falls to the ground after a wicked blow to the vitals! He was adamantly guarding a treasure which is now mine. I also channel his immense magic energy and increase the numbers of cards I can draw."));
        }
        else
        {
            // The integer Random.Range excludes the upper bound, so any index of enemyKilledText
            // can come up.
            StartCoroutine(result.TriggerResult(Result.UpgradeTalisman, 1, enemyKilledText[UnityEngine.Random.Range(0,enemyKilledText.Length)]));
        }

        // Brings back the snapshot from StartCombat. Cards drawn or used during the fight are not
        // kept.
        deck.RevertToCopy();
        hand.Empty(false);

        isInCombat = false;

        combat.GetBoard().Empty(false);
        

        combat.gameObject.SetActive(false);

        totalValueDisplay.text = string.Empty;
    }

    /// <summary>
    /// The attack stat rises only after the animation has finished.
    /// </summary>
    public IEnumerator IncreaseAttack(int amount)
    {
        yield return StartCoroutine(combat.AttackAnimation(amount));

        stats.attack += amount;
    }

    /// <summary>
    /// Block equals the number of cards held. The cards fade out while the hand rises 500 units and
    /// fans out by 50 spacing and 10 twist. The hand is then emptied and its layout reset for the
    /// next draw.
    /// </summary>
    public IEnumerator BlockWithCardsInHand()
    {
        List<CardInstance> cards = hand.GetCardInstances();

        foreach (CardInstance c in cards)
        {
            c.ShowShieldCard(true);
        }

        float waitTime = 0.8f * AnimationManager.instance.GetAnimationTime();
        float incrementValue = AnimationManager.incrementTime;

        float finalY = 500;
        float finalXSpacing = 50;
        float finalTwist = 10;

        float initY = hand.transform.localPosition.y;
        float initXSpacing = hand.GetXSpacing();
        float initTwist = hand.GetTwist();

        int numbOfCardsInHand = hand.GetCardCount();
        if (numbOfCardsInHand > 0)
        {
            // Replaces any earlier block rather than adding to it: four cards give block 4.
            stats.block = numbOfCardsInHand;
            UpdatePlayerDisplays();
            for (float i = 0; i < waitTime; i += incrementValue)
            {
                float progress = i / waitTime;
                progress = AnimationManager.instance.smoothOutCurve.Evaluate(progress);

                foreach (CardInstance c in cards)
                {
                    c.Fade(1.0f - progress);
                    if (progress > 0.8f)
                    {
                        // Shields fade only in the last fifth of the animation. At progress 0.9
                        // this gives 1 - 0.1/0.2 = 0.5.
                        c.FadeShield(1.0f - (progress - 0.8f) / 0.2f);
                    }

                }

                hand.transform.localPosition = new Vector3(hand.transform.localPosition.x,
                                                            initY + progress * finalY,
                                                            hand.transform.localPosition.z);
                hand.SetXSpacing(initXSpacing + progress * finalXSpacing);
                hand.SetTwist(initTwist + progress * finalTwist);

                hand.UpdateCardPositions();
                yield return new WaitForSeconds(incrementValue);
            }
        }

        // Runs even for an empty hand, in which case only the short wait and layout reset follow.
        hand.Empty(false);


        yield return new WaitForSeconds(0.2f * AnimationManager.instance.GetAnimationTime());

        // Restores the captured starting layout so the next DrawHand starts from normal positions.
        hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, initY, hand.transform.localPosition.z);
        hand.SetXSpacing(initXSpacing);
        hand.SetTwist(initTwist);

        hand.UpdateCardPositions();
    }

    /// <summary>
    /// Clears the hand and draws cardsPerDraw cards. It then grows spacing and twist from 0 to the
    /// hand's current values, which are read before the animation so they act as the targets.
    /// </summary>
    public IEnumerator DrawHand()
    {
        hand.Empty(false);
        for (int i=0;i<GetCardsPerDraw();i++)
        {
            hand.AddCard(DrawCard());
        }

        hand.UpdateCardPositions();

        float waitTime = 0.2f * AnimationManager.instance.GetAnimationTime();
        float incrementValue = AnimationManager.incrementTime;

        float finalXSpacing = hand.GetXSpacing();
        float finalTwist = hand.GetTwist();

        float initXSpacing = 0;
        float initTwist = 0;

        for (float i = 0; i < waitTime; i += incrementValue)
        {
            float progress = i / waitTime;
            progress = AnimationManager.instance.smoothOutCurve.Evaluate(progress);

            hand.SetXSpacing(initXSpacing + progress * finalXSpacing);
            hand.SetTwist(initTwist + progress * finalTwist);

            hand.UpdateCardPositions();
            yield return new WaitForSeconds(incrementValue);
        }

        // Sets the exact final values, because the eased loop stops before progress 1.
        hand.SetXSpacing(finalXSpacing);
        hand.SetTwist(finalTwist);

        hand.UpdateCardPositions();
    }

    public void EmptyHand()
    {
        hand.Empty(false);
    }

    public CardInstance DrawCard()
    {
        return deck.DrawCard();
    }

    public bool IsAtBoss()
    {
        return overworld.IsAtBoss();
    }

    public void GoToNextLevel()
    {
        // Raised before the transition so RebuildMap builds the map for the new level.
        level++;
        StartCoroutine(LevelTransition());
    }

    public IEnumerator LevelTransition()
    {
        animating = true;
        yield return new WaitForSeconds(0.3f);

        yield return StartCoroutine(overworld.RebuildMap());

        animating = false;
    }

    public bool IsAnimating()
    {
        return animating;
    }

    public void SetAnimating(bool ani)
    {
        animating = ani;
    }

    public void UpdatePlayerDisplays()
    {
        // The cast avoids integer division: 7 of 10 health fills 0.7 of the bar.
        playerHealthDisplay.fillAmount = (float)stats.GetHealth() / stats.GetMaxHealth();
        playerHealthTextDisplay.text = stats.GetHealth() + "\n" + stats.GetMaxHealth();

        // The shield icon is shown only while block is positive.
        if (stats.block > 0)
        {
            playerShieldDisplay.SetActive(true);
            playerShieldTextDisplay.text = stats.block.ToString();
        }
        else
        {
            playerShieldDisplay.SetActive(false);
        }
    }

    public Transform GetDragParent()
    {
        return dragParent;
    }

    public float GetRotation(UILocation loc)
    {
        switch (loc)
        {
            case UILocation.Book:
                return 0;
            case UILocation.Deck:
                return -10f;
            default:
                return 0f;
        }
    }


    /// <summary>
    /// Toggles between book and deck views and does nothing while animating. The deck target is
    /// deckViewTransform's local position scaled by the canvas x scale and pulled 10 units back on
    /// z. showTransitionMotion chooses between an animated move and an instant jump.
    /// </summary>
    public void ViewDeck()
    {
        if (!animating)
        {
            if (location == UILocation.Book)
            {
                location = UILocation.Deck;

                if (options.showTransitionMotion)
                    StartCoroutine(MoveCameraTo(deckViewTransform.localPosition * shiftingCanvas.localScale.x + Vector3.back * 10, deckViewTransform.rotation));
                else
                {
                    cameraMove.position = deckViewTransform.localPosition * shiftingCanvas.localScale.x + Vector3.back * 10;
                    cameraMove.rotation = deckViewTransform.rotation;
                }
            }
            else
            {
                location = UILocation.Book;

                if (options.showTransitionMotion)
                    StartCoroutine(MoveCameraTo(Vector3.back * 10, Quaternion.Euler(0, 0, GetRotation(UILocation.Book))));
                else
                {
                    cameraMove.position = Vector3.back * 10;
                    cameraMove.rotation = Quaternion.Euler(0, 0, GetRotation(UILocation.Book));
                }
            }
        }
    }

    public enum UILocation { Book, Deck }

    /// <summary>
    /// Advances t by 0.05 per physics step, about 20 steps. Lerp clamps t at 1, so overshooting on
    /// the last step still lands on the target rotation. Position is also set explicitly
    /// afterwards.
    /// </summary>
    public IEnumerator MoveCameraTo(Vector3 pos, Quaternion rot)
    {

        animating = true;
        Vector3 curPos = cameraMove.position;
        Quaternion curRot = cameraMove.rotation;

        float step = 0.05f;
        float t = 0;
        while (t <= 1.0f)
        {
            t += step;
            cameraMove.position = Vector3.Lerp(curPos, pos, t);
            cameraMove.rotation = Quaternion.Lerp(curRot, rot, t);
            yield return new WaitForFixedUpdate();
        }
        cameraMove.position = pos;

        animating = false;
    }

    /// <summary>
    /// Characters outside brackets collect into one Text element until a '[' appears. A bracketed
    /// name becomes an Image and the next characters start a new Text. "Deal 3 [Fire] damage" gives
    /// Text, Image, Text. Every '[' needs a later ']'.
    /// </summary>
    public void CreateUIForText(string text, Transform parent, GameObject textPrefab = null)
    {
        Text currentText = null;

        if (textPrefab == null)
            textPrefab = descriptionTextPrefab;

        for (int i=0;i<text.Length;i++)
        {
            if (text[i] != '[')
            {
                if (currentText == null)
                {
                    GameObject uiText = Instantiate(textPrefab);
                    uiText.transform.SetParent(parent, false);

                    currentText = uiText.GetComponent<Text>();
                    currentText.text = text[i].ToString();
                }
                else
                {
                    currentText.text += text[i];
                }
            }
            else
            {
                currentText = null;
                // Measures the name between the brackets: for "[Fire]" starting at i, the closing
                // bracket is at i + 5, so the length is 4.
                int symbolLength = text.IndexOf(']', i) - i - 1;
                string symbolType = text.Substring(i+1,symbolLength);

                GameObject uiSymbol = Instantiate(descriptionSymbolPrefab);
                uiSymbol.transform.SetParent(parent, false);

                uiSymbol.GetComponent<Image>().sprite = GetSpriteFromSymbolText(symbolType);

                // Moves i onto the ']'; the loop's increment then steps past it.
                i += symbolLength+1;
            }
        }
    }

    /// <summary>
    /// Linear search returning the first match. An unknown name returns null, leaving the symbol
    /// image without a sprite.
    /// </summary>
    public Sprite GetSpriteFromSymbolText(string text)
    {
        for (int i=0;i<symbolNames.Length;i++)
        {
            if (symbolNames[i] == text)
            {
                return symbolSprites[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Indexed by the enum's numeric value, so cardBackgrounds must follow the CardType order.
    /// </summary>
    public Sprite GetBackgroundFromCardType(CardType type)
    {
        return cardBackgrounds[(int)type];
    }
}


/// <summary>
/// Serializable so the options show as a nested group on PlayerManager in the inspector.
/// </summary>
[Serializable]
public class PlayerOptions
{
    public bool showTransitionMotion = true;
}
