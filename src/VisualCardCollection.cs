using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Cards laid out in a fan, such as the hand. A card belongs to one collection at a time, so
/// adding a card takes it from the last one; cards dropped on a collection in the drag state join
/// it.
/// </summary>
public class VisualCardCollection : MonoBehaviour, IDropHandler
{
    public enum State
    {
        Locked,
        Select,
        Drag
    }

    [SerializeField]
    private State state;
    [SerializeField]
    private float xSpacing;
    [SerializeField]
    private float twist;

    protected List<CardInstance> cards = new List<CardInstance>();

    public virtual void AddCard(CardInstance card, bool updatePositions = false)
    {
        if (card.GetCollection() != null)
        {
            card.GetCollection().RemoveCard(card, true);
        }
        cards.Add(card);
        card.SetCollection(this);
        card.gameObject.SetActive(true);
        card.transform.SetParent(transform, false);

        // A card that blocked comes back as it was.
        card.Fade(1);
        card.ShowShieldCard(false);

        if (updatePositions)
            UpdateCardPositions();
    }

    public virtual void RemoveCard(CardInstance card, bool updatePositions)
    {
        cards.Remove(card);
        card.SetCollection(null);

        if (updatePositions)
            UpdateCardPositions();
    }

    /// <summary>
    /// Empty(true) discards the cards; Empty(false) puts them back in the deck.
    /// </summary>
    public void Empty(bool discard)
    {
        Deck deck = PlayerManager.instance.GetDeck();
        foreach (CardInstance card in cards.ToArray())
        {
            if (discard)
                deck.Discard(card);
            else
                deck.AddCard(card);
        }
        UpdateCardPositions();
    }

    public List<CardInstance> GetCardInstances()
    {
        return new List<CardInstance>(cards);
    }

    public int GetCardCount()
    {
        return cards.Count;
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        state = newState;
    }

    public float GetXSpacing()
    {
        return xSpacing;
    }

    public void SetXSpacing(float spacing)
    {
        xSpacing = spacing;
    }

    public float GetTwist()
    {
        return twist;
    }

    public void SetTwist(float newTwist)
    {
        twist = newTwist;
    }

    public virtual void UpdateCardPositions()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            // Cards spread out from the middle, each turned by twist degrees per place from it.
            float offset = i - (cards.Count - 1) / 2f;
            cards[i].transform.localPosition = new Vector3(offset * xSpacing, 0, 0);
            cards[i].transform.localRotation = Quaternion.Euler(0, 0, -offset * twist);
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        CardInstance card = eventData.pointerDrag.GetComponent<CardInstance>();
        if (card != null && card.IsDragged() && state == State.Drag && CanTakeCard())
        {
            AddCard(card, true);
        }
    }

    protected virtual bool CanTakeCard()
    {
        return true;
    }
}
