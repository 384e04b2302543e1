using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every card of the run. StoreCopy remembers the cards and RevertToCopy brings each of them back
/// from the hand, the boards and the discard pile. DrawCard takes a random card out, and an empty
/// deck first takes back the cards discarded since. In the select state a click picks a card.
/// The cards lie in rows from the top of the deck's RectTransform, whose height fits them.
/// </summary>
public class Deck : VisualCardCollection
{
    public bool canSelectNonBasicCards;

    private int maxSelections;
    private List<CardInstance> selectedCards = new List<CardInstance>();
    private List<CardInstance> discardPile = new List<CardInstance>();
    private List<CardInstance> storedCopy = new List<CardInstance>();

    public void StoreCopy()
    {
        storedCopy = new List<CardInstance>(cards);
    }

    public void RevertToCopy()
    {
        foreach (CardInstance card in storedCopy)
        {
            if (card.GetCollection() != this)
            {
                discardPile.Remove(card);
                AddCard(card);
            }
        }
        UpdateCardPositions();
    }

    // Each row holds as many cards as the deck's width fits, xSpacing apart and from the edges.
    public override void UpdateCardPositions()
    {
        RectTransform rect = (RectTransform)transform;
        Vector2 cardSize = ((RectTransform)PlayerManager.instance.cardInstancePrefab.transform).sizeDelta;
        float spacing = GetXSpacing();
        int perRow = (int)((rect.sizeDelta.x - spacing) / (cardSize.x + spacing));
        for (int i = 0; i < cards.Count; i++)
        {
            float offset = i % perRow - (perRow - 1) / 2f;
            cards[i].transform.localPosition = new Vector3(offset * (cardSize.x + spacing), -spacing - cardSize.y / 2 - i / perRow * (cardSize.y + spacing), 0);
            cards[i].transform.localRotation = Quaternion.identity;
        }
        int rows = (cards.Count + perRow - 1) / perRow;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, spacing + rows * (cardSize.y + spacing));
    }

    public CardInstance DrawCard()
    {
        if (cards.Count == 0)
        {
            foreach (CardInstance card in discardPile)
            {
                AddCard(card);
            }
            discardPile.Clear();
        }
        CardInstance drawn = GetRandomCard();
        RemoveCard(drawn, true);
        return drawn;
    }

    public CardInstance GetRandomCard()
    {
        return cards[Random.Range(0, cards.Count)];
    }

    // Discarded cards wait, hidden, until the deck runs out or RevertToCopy.
    public void Discard(CardInstance card)
    {
        if (card.GetCollection() != null)
        {
            card.GetCollection().RemoveCard(card, true);
        }
        discardPile.Add(card);
        card.transform.SetParent(transform, false);
        card.gameObject.SetActive(false);
    }

    public void SetMaxSelections(int max)
    {
        maxSelections = max;
    }

    public bool AllSelected()
    {
        return selectedCards.Count == maxSelections;
    }

    public List<CardInstance> GetSelectedCards()
    {
        return selectedCards;
    }

    public void DeselectAllCards()
    {
        foreach (CardInstance card in selectedCards)
        {
            card.ShowSelected(false);
        }
        selectedCards.Clear();
    }

    public void ToggleSelection(CardInstance card)
    {
        if (GetState() != State.Select)
            return;

        if (selectedCards.Remove(card))
        {
            card.ShowSelected(false);
        }
        // Only basic cards can be picked unless canSelectNonBasicCards, and at most maxSelections.
        else if (selectedCards.Count < maxSelections && (canSelectNonBasicCards || card.GetCard().GetCardType() == CardType.Basic))
        {
            selectedCards.Add(card);
            card.ShowSelected(true);
        }
    }
}
