/*
 * Shows a result as a text panel with option buttons and carries out the option the player picks.
 * TriggerResult reveals the text line by line, then builds buttons for the result type. The
 * buttons lead, directly or through deck selection or card randomizing, to EndResult, which clears
 * the buttons and hands control back to the overworld. currentResult and currentResultAmount carry
 * the choice from TriggerResult to ConfirmDeckSelection, and deck is shared by the deck-selection
 * and randomizing methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultManager : MonoBehaviour
{
    /// <summary>
    /// True from the start of TriggerResult until EndResult; read through isCollectingReward.
    /// </summary>
    private bool collectingReward;
    [SerializeField]
    private GameObject resultOptionPrefab;
    [SerializeField]
    private Transform optionsParent;
    [SerializeField]
    private Text resultText;
    [SerializeField]
    private Image totalValueDisplayBackground;

    [SerializeField]
    private GameObject deckSelectionConfirmButton;

    /// <summary>
    /// Stored because ConfirmDeckSelection runs later, after the confirm press, and needs the
    /// result type and its amount.
    /// </summary>
    private Result currentResult;
    private int currentResultAmount;
    private Deck deck;
    
    /// <summary>
    /// amount depends on the result. It is a talisman list index for talismans, where -1 derives it
    /// from the level. It is health for heal and damage, a card count for removal and randomizing,
    /// and a value change for card edits.
    /// </summary>
    public IEnumerator TriggerResult(Result result, int amount, string text)
    {
        gameObject.SetActive(true);
        PlayerManager.instance.SetAnimating(true);
        
        // Fades the total-value background out over 0.5 s only when it is visible.
        if (totalValueDisplayBackground.color.a > 0)
        {
            StartCoroutine(AnimationManager.instance.AnimateAlpha(0.5f, totalValueDisplayBackground, 1, 0));
        }

        collectingReward = true;
        if (result == Result.UpgradeTalisman && PlayerManager.instance.AllTalismansUpgraded())
        {
            text += "\n\nBut all talismans had already been upgraded!";
        }
        resultText.text = text;

        // animate line by line
        Canvas.ForceUpdateCanvases();

        // The canvas update just before fills cachedTextGenerator with the new text's line breaks,
        // which the loop reads. After each line the shader's dissolve position moves down by one
        // line height.
        resultText.material.SetFloat("_DisolveSpeedMultiplier", PlayerManager.instance.GetAnimationTime());
        resultText.material.SetFloat("_DisolveY", 0);
        for (int i = 0; i < resultText.cachedTextGenerator.lines.Count; i++)
        {
            resultText.material.SetFloat("_DisolveStartTime", Time.timeSinceLevelLoad);
            int startIndex = resultText.cachedTextGenerator.lines[i].startCharIdx;
            // A line runs to the first character of the next line; the last line runs to the end
            // of the text.
            int endIndex = i == resultText.cachedTextGenerator.lines.Count - 1 ? resultText.text.Length : resultText.cachedTextGenerator.lines[i + 1].startCharIdx;
            int length = endIndex - startIndex;

            // The wait grows with the line's length. For example, 40 characters at an animation
            // time of 1 take 0.23 s.
            yield return new WaitForSeconds(length * 0.00575f * PlayerManager.instance.GetAnimationTime());
            resultText.material.SetFloat("_DisolveY", resultText.material.GetFloat("_DisolveY") - resultText.material.GetFloat("_DisolveLineHeight"));
        }

        currentResult = result;
        currentResultAmount = amount;
        switch (result)
        {
            case Result.Talisman:
                if(amount == -1)
                {
                    // Derives the list from the player's level: max level 3 and level 1 give list
                    // 4.
                    amount = PlayerManager.instance.GetMaxLevel() + PlayerManager.instance.GetLevel();
                }

                List<Talisman> talisList = new List<Talisman>();
                Talisman newTal;
                newTal = Talisman.GetTalisman(amount);
                talisList.Add(newTal);
                // Two more draws, each repeated until its name differs from those already chosen,
                // give three distinct talismans. The list needs at least three different names, or
                // this loop never ends.
                for (int i = 0; i < 2; i++)
                {
                    do
                    {
                        newTal = Talisman.GetTalisman(amount);
                    } while (talisList.Exists((Talisman checkTal) => { return checkTal.name == newTal.name; }));
                    talisList.Add(newTal);
                }
                foreach (Talisman tal in talisList)
                {
                    // foreach gives each lambda its own tal, so each button grants the talisman it
                    // shows; description and attack become two text rows.
                    AddResultOptionButton(() => { GiveTalisman(tal); }, string.Empty, tal.GetIcon(), new[] { tal.GetDescription(), tal.GetAttack() + "[Sword]" });
                }
                break;
            
            case Result.Heal:
                AddResultOptionButton(() => { AddHealth(amount); }, "Heal " + amount);
                break;
            case Result.Damage:
                AddResultOptionButton(() => { AddHealth(-amount); }, "Damage " + amount);
                break;
            
            case Result.RemoveCardFromDeck:
                // Removal allows selecting cards that are not basic; the value changes below do
                // not.
                AddResultOptionButton(() => { StartDeckSelection(amount, true); }, "Remove " + amount + " cards\nfrom the deck");
                break;

            case Result.IncreaseValueOfCard:
                // Only one card is chosen here; ConfirmDeckSelection later applies the stored
                // amount to it.
                AddResultOptionButton(() => { StartDeckSelection(1, false); }, "Increase the value\nof a card by " + amount);
                break;

            case Result.DecreaseValueOfCard:
                AddResultOptionButton(() => { StartDeckSelection(1, false); }, "Decrease the value\nof a card by " + amount);
                break;

            case Result.UpgradeTalisman:
                if (PlayerManager.instance.AllTalismansUpgraded())
                {

                    // With nothing left to upgrade, a Continue button is the only way on, and the
                    // text added earlier explains why.
                    AddResultOptionButton(() => { EndResult(); }, "Continue");
                }
                else
                {
                    // No buttons are added here; the upgrade runs as PlayerManager's coroutine.
                    StartCoroutine(PlayerManager.instance.UpgradeTalisman());
                }
                break;

            
            case Result.TransmutationCard:
                // Raised by 40 while the card options show; GiveCard lowers it by the same 40.
                optionsParent.localPosition += Vector3.up * 40;
                
                List<int> randomizedTrans = new List<int>();
                int transmutationSubclass;
                for (int i = 0; i < 2; i++)
                {
                    do
                    {
                        // Draws two different subclass indices, so the enum needs at least two
                        // names.
                        transmutationSubclass = Random.Range(0, System.Enum.GetNames(typeof(BaseTransmutationCard.Subclasses)).Length);
                    } while(randomizedTrans.Exists((int check) => { return check == transmutationSubclass; }));
                    randomizedTrans.Add(transmutationSubclass);
                }
                Card[] transCards = new Card[randomizedTrans.Count];
                for (int i = 0; i < randomizedTrans.Count; i++)
                {
                    // Index 0 and any index above 1 both become element-change cards, the latter
                    // fixed to Air; index 1 becomes a value-add card.
                    if (randomizedTrans[i] == 0)
                    {
                        transCards[i] = new ElementChangeTransmutationCard();
                    } else if(randomizedTrans[i] == 1)
                    {
                        transCards[i] = new ValueAddTransmutationCard();
                    }
                    else
                    {
                        transCards[i] = new ElementChangeTransmutationCard(Element.Air);
                    }
                }
                foreach (Card c in transCards)
                {
                    AddResultOptionButton(() => { GiveCard(c); }, string.Empty, c.GetPresetSprite());
                }
                break;
            
            case Result.RandomizeRandomCard:
                // Started on this component so the sequence keeps running after the button press
                // returns.
                AddResultOptionButton(() => { StartCoroutine(RandomizeCards(amount)); }, "Randomize " + amount + " random\ncards");
                break;

            case Result.EndGame:
                AddResultOptionButton(() => { PlayerManager.instance.BackToTitleScreen(); }, "Exit to Title Screen");
                break;
        }

        PlayerManager.instance.SetAnimating(false);
    }
    
    /// <summary>
    /// The prefab's child 1 is the label and child 0 the icon, whose first child holds the
    /// description rows, starting with one row. Entries of desc beyond the first each clone that
    /// row, so two entries give rows 0 and 1, each filled by CreateUIForText. Without desc the rows
    /// are hidden.
    /// </summary>
    public void AddResultOptionButton(UnityEngine.Events.UnityAction call, string text = "", Sprite sprite = null, string[] desc = null)
    {
        GameObject b = Instantiate(resultOptionPrefab);
        b.transform.SetParent(optionsParent, false);

        b.GetComponent<Button>().onClick.AddListener(call);

        b.transform.GetChild(1).GetComponent<Text>().text = text;
        b.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        if (desc != null)
        {
            for (int i = 1; i < desc.Length; i++)
            {
                GameObject displayText = Instantiate(b.transform.GetChild(0).GetChild(0).GetChild(0).gameObject);
                displayText.transform.SetParent(b.transform.GetChild(0).GetChild(0), false);                
            }

            for(int i = 0; i < desc.Length; i++)
            {
                PlayerManager.instance.CreateUIForText(desc[i], b.transform.GetChild(0).GetChild(0).GetChild(i));
            }
        } else
        {
            b.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
    }

    public void GiveTalisman(Talisman tal)
    {
        PlayerManager.instance.AddTalisman(tal);
        EndResult();
    }

    public void GiveCard(Card card)
    {
        PlayerManager.instance.AddCard(card);
        // Undoes the 40-unit raise made for transmutation card options.
        optionsParent.localPosition += Vector3.down * 40;
        EndResult();
    }

    public void AddHealth(int change)
    {
        // Negative changes deal damage; Stats caps healing at maximum health but not damage below
        // zero.
        PlayerManager.instance.GetStats().AddHealth(change);
        PlayerManager.instance.UpdatePlayerDisplays();
        EndResult();
    }

    /// <summary>
    /// After opening the deck view, waits in 0.1 s steps until PlayerManager stops reporting
    /// animating. It then randomizes number cards one after another, scrolling to each and waiting
    /// for its image fade before the next.
    /// </summary>
    public IEnumerator RandomizeCards(int number)
    {
        PlayerManager.instance.SetAnimating(false);
        PlayerManager.instance.ViewDeck();

        while (PlayerManager.instance.IsAnimating())
        {
            yield return new WaitForSeconds(0.1f);
        }

        deck = PlayerManager.instance.GetDeck();

        // Held true during the sequence and cleared before the deck view is toggled again.
        PlayerManager.instance.SetAnimating(true);

        for (int i = 0; i < number; i++)
        {
            CardInstance ci = deck.GetRandomCard();
            yield return StartCoroutine(PlayerManager.instance.ScrollDeckViewToFindCard(ci));
            ci.GetCard().Randomize();
            yield return new WaitForSeconds(ci.FadeBetweenCardImages());

            ci.DestroyFadeAnimationImage();
        }

        PlayerManager.instance.SetAnimating(false);
        PlayerManager.instance.ViewDeck();

        EndResult();
    }

    /// <summary>
    /// Puts the deck view into selection mode, limited to maxSelections, and shows the confirm
    /// button. Nothing changes until ConfirmDeckSelection runs.
    /// </summary>
    public void StartDeckSelection(int maxSelections, bool canSelectNonBasicCards)
    {
        PlayerManager.instance.SetAnimating(false);

        deck = PlayerManager.instance.GetDeck();

        PlayerManager.instance.ViewDeck();
        deck.SetState(VisualCardCollection.State.Select);
        deck.canSelectNonBasicCards = canSelectNonBasicCards;
        deck.SetMaxSelections(maxSelections);

        deckSelectionConfirmButton.SetActive(true);
    }

    /// <summary>
    /// A void wrapper, so a button's click event can start the coroutine.
    /// </summary>
    public void StartConfirmDeckSelection()
    {
        StartCoroutine(ConfirmDeckSelection());
    }

    public IEnumerator ConfirmDeckSelection()
    {
        // If AllSelected is false, the press is ignored and selection stays open.
        if (deck.AllSelected())
        {
            PlayerManager.instance.SetAnimating(true);

            // Copied before DeselectAllCards, so the cards to process stay known after the
            // selection is cleared.
            List<CardInstance> selected = new List<CardInstance>(deck.GetSelectedCards());
            deck.DeselectAllCards();
            deck.SetState(VisualCardCollection.State.Locked);

            // All card animations start in the first loop, and one wait covers them using the
            // duration reported by the last card.
            float animationTime = 0;
            foreach (CardInstance c in selected)
            {
                switch (currentResult)
                {
                    case Result.RemoveCardFromDeck:
                        animationTime = c.DestroyCardAnimation();
                        break;

                    case Result.DecreaseValueOfCard:
                        c.AddValue(-currentResultAmount);
                        animationTime = c.FadeBetweenCardImages();
                        break;

                    case Result.IncreaseValueOfCard:
                        c.AddValue(currentResultAmount);
                        animationTime = c.FadeBetweenCardImages();
                        break;

                    default:
                        Debug.Log("That Result is not implemented for deck selection.");
                        break;
                }
            }

            yield return new WaitForSeconds(animationTime);

            // The second pass finishes what the animations began: removed cards leave the deck and
            // are destroyed, and edited cards drop their fade image.
            foreach (CardInstance c in selected)
            {
                switch (currentResult)
                {
                    case Result.RemoveCardFromDeck:
                        deck.RemoveCard(c, true);
                        Destroy(c.gameObject);
                        break;

                    case Result.IncreaseValueOfCard:
                    case Result.DecreaseValueOfCard:
                        c.DestroyFadeAnimationImage();
                        break;

                    default:
                        Debug.Log("That Result is not implemented for deck selection.");
                        break;
                }
            }

            yield return new WaitForSeconds(0.1f);

            PlayerManager.instance.SetAnimating(false);
            PlayerManager.instance.ViewDeck();
            deckSelectionConfirmButton.SetActive(false);

            EndResult();
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so destroying children while iterating
    /// optionsParent is allowed. At a boss, the next level starts before the overworld buttons are
    /// refreshed.
    /// </summary>
    public void EndResult()
    {
        foreach (Transform child in optionsParent)
        {
            Destroy(child.gameObject);
        }
        PlayerManager.instance.SetAnimating(false);
        if (PlayerManager.instance.IsAtBoss())
        {
            PlayerManager.instance.GoToNextLevel();
        }
        collectingReward = false;
        PlayerManager.instance.GetOverworldManager().UpdateButtonsEnabled(false);
        PlayerManager.instance.GetOverworldManager().SetStepSelectedVisualEnabled(true);
        gameObject.SetActive(false);
    }
    public bool isCollectingReward()
    {
        return collectingReward;
    }
}
