using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cards played for a BoardInteraction. Every change of its cards updates the interaction's
/// highlights and the total value display, and its button starts the interaction's ActivateBoard.
/// </summary>
public class Board : VisualCardCollection
{
    [SerializeField]
    private BoardInteraction boardInteraction;
    [SerializeField]
    private Text totalValueDisplay;
    [SerializeField]
    private int maxCards;

    public override void AddCard(CardInstance card, bool updatePositions = false)
    {
        base.AddCard(card, updatePositions);
        UpdateBoard();
    }

    public override void RemoveCard(CardInstance card, bool updatePositions)
    {
        base.RemoveCard(card, updatePositions);
        UpdateBoard();
    }

    private void UpdateBoard()
    {
        boardInteraction.UpdateHighlights(this);
        totalValueDisplay.text = GetValue().ToString();
    }

    protected override bool CanTakeCard()
    {
        return cards.Count < maxCards;
    }

    public void SetMaxCards(int max)
    {
        maxCards = max;
    }

    // Only basic cards count; transmutation cards leave the board when it is transmuted.
    public List<Card> GetCards()
    {
        List<Card> boardCards = new List<Card>();
        foreach (CardInstance c in cards)
        {
            if (c.GetCard().GetCardType() == CardType.Basic)
                boardCards.Add(c.GetCard());
        }
        return boardCards;
    }

    public int GetValue()
    {
        int value = 0;
        foreach (Card c in GetCards())
        {
            value += c.GetValue();
        }
        return value;
    }

    // Called by the board's button.
    public void Activate()
    {
        if (!PlayerManager.instance.IsAnimating())
        {
            boardInteraction.StartCoroutine(boardInteraction.ActivateBoard(this));
        }
    }

    /// <summary>
    /// Each transmutation card changes the basic card right after it, which then shows its new
    /// look; afterwards the transmutation cards are discarded.
    /// </summary>
    public IEnumerator Transmute()
    {
        List<CardInstance> changed = new List<CardInstance>();
        float waitTime = 0;
        for (int i = 0; i + 1 < cards.Count; i++)
        {
            BaseTransmutationCard transmutation = cards[i].GetCard() as BaseTransmutationCard;
            if (transmutation != null && cards[i + 1].GetCard().GetCardType() == CardType.Basic)
            {
                transmutation.Transmute(cards[i + 1].GetCard());
                waitTime = cards[i + 1].FadeBetweenCardImages();
                changed.Add(cards[i + 1]);
            }
        }

        yield return new WaitForSeconds(waitTime);

        foreach (CardInstance c in changed)
        {
            c.DestroyFadeAnimationImage();
        }
        foreach (CardInstance c in cards.ToArray())
        {
            if (c.GetCard() is BaseTransmutationCard)
                PlayerManager.instance.GetDeck().Discard(c);
        }
    }
}
