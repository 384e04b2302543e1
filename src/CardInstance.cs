using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows one Card in the deck, the hand or on a board. A card dragged from a collection in the
/// drag state rides on the drag parent until a collection takes it, and goes back to its own
/// collection when none does; a click picks it while its deck is selecting.
/// </summary>
public class CardInstance : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Image cardImage;
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private Image shieldImage;
    [SerializeField]
    private GameObject selectedMarker;

    private Card card;
    private VisualCardCollection collection;
    private Image fadeAnimationImage;

    public static CardInstance InstantiateCard(Card card)
    {
        CardInstance cardInstance = Instantiate(PlayerManager.instance.cardInstancePrefab).GetComponent<CardInstance>();
        cardInstance.card = card;
        cardInstance.UpdateCardImage();
        return cardInstance;
    }

    public Card GetCard()
    {
        return card;
    }

    public VisualCardCollection GetCollection()
    {
        return collection;
    }

    public void SetCollection(VisualCardCollection newCollection)
    {
        collection = newCollection;
    }

    // The new value shows once FadeBetweenCardImages is called.
    public void AddValue(int amount)
    {
        card.AddValue(amount);
    }

    private void UpdateCardImage()
    {
        backgroundImage.sprite = PlayerManager.instance.GetBackgroundFromCardType(card.GetCardType());
        cardImage.sprite = card.GetPresetSprite();
        // Transmutation cards show what they do with their sprite alone.
        valueText.text = card.GetCardType() == CardType.Basic ? card.GetValue().ToString() : string.Empty;
    }

    public void ShowShieldCard(bool show)
    {
        shieldImage.gameObject.SetActive(show);
    }

    public void ShowSelected(bool selected)
    {
        selectedMarker.SetActive(selected);
    }

    public void Fade(float alpha)
    {
        SetAlpha(backgroundImage, alpha);
        SetAlpha(cardImage, alpha);
        SetAlpha(valueText, alpha);
    }

    public void FadeShield(float alpha)
    {
        SetAlpha(shieldImage, alpha);
    }

    private void SetAlpha(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// Shows the card as its Card now is, under an image of its old look that fades out; returns
    /// the seconds the fade takes. DestroyFadeAnimationImage removes the old image afterwards.
    /// </summary>
    public float FadeBetweenCardImages()
    {
        fadeAnimationImage = new GameObject("FadeAnimation").AddComponent<Image>();
        fadeAnimationImage.sprite = cardImage.sprite;
        fadeAnimationImage.transform.SetParent(transform, false);
        UpdateCardImage();

        StartCoroutine(AnimationManager.instance.AnimateAlpha(0.5f, fadeAnimationImage, 1, 0));
        return 0.5f * AnimationManager.instance.GetAnimationTime();
    }

    public void DestroyFadeAnimationImage()
    {
        Destroy(fadeAnimationImage.gameObject);
    }

    // Fades the card out before it is destroyed; returns the seconds the fade takes.
    public float DestroyCardAnimation()
    {
        StartCoroutine(AnimationManager.instance.AnimateAlpha(0.5f, backgroundImage, 1, 0));
        StartCoroutine(AnimationManager.instance.AnimateAlpha(0.5f, cardImage, 1, 0));
        return 0.5f * AnimationManager.instance.GetAnimationTime();
    }

    // Called by the card's button.
    public void Clicked()
    {
        Deck deck = collection as Deck;
        if (deck != null)
        {
            deck.ToggleSelection(this);
        }
    }

    public bool IsDragged()
    {
        return transform.parent == PlayerManager.instance.GetDragParent();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the cards of a collection in the drag state move, and not while something animates.
        if (collection != null && collection.GetState() == VisualCardCollection.State.Drag && !PlayerManager.instance.IsAnimating())
        {
            transform.SetParent(PlayerManager.instance.GetDragParent(), false);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsDragged())
        {
            transform.position = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A card that no collection took on its drop goes back to its own.
        if (IsDragged())
        {
            transform.SetParent(collection.transform, false);
            collection.UpdateCardPositions();
        }
    }
}
