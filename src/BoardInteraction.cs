using System.Collections;
using UnityEngine;

/// <summary>
/// What a board does: its button starts ActivateBoard, and every change of its cards calls
/// UpdateHighlights.
/// </summary>
public abstract class BoardInteraction : MonoBehaviour
{
    public abstract IEnumerator ActivateBoard(Board board);

    public abstract void UpdateHighlights(Board board);
}
