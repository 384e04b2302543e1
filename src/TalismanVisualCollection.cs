/*
 * Shows the player's talismans as a row of UI visuals and drives their activation, highlighting,
 * description toggles and upgrades. The lists talismans, talismanUpgraded and descriptionOn are
 * parallel and indexed like the children of this transform, so child i shows talisman i. Adding or
 * removing a talisman changes all three lists and the children together. Attacks run through
 * ActivateAllTalismansAndAttack and then EndAttack. An upgrade starts with SetUpgradeMode(true); a
 * click then picks the talisman in TalismanClicked, and UpgradeTalisman plays the animation and
 * ends the mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalismanVisualCollection : MonoBehaviour {

    [SerializeField]
    private GameObject talismanVisualPrefab;

    /// <summary>
    /// Index i in each list belongs to the talisman shown by child i.
    /// </summary>
    private List<bool> descriptionOn;
    private List<Talisman> talismans;
    private List<bool> talismanUpgraded;

    [SerializeField]
    private float initialTalismanAuraScale;
    private bool inUpgradeMode;
    [SerializeField]
    private GameObject talismanUpgradeAnimation;

    /// <summary>
    /// Created in Awake, so AddTalisman works before Start.
    /// </summary>
    private void Awake()
    {
        talismans = new List<Talisman>();
        talismanUpgraded = new List<bool>();
        descriptionOn = new List<bool>();
    }

    public void AddTalisman(Talisman selectedTalisman)
    {

        talismans.Add(selectedTalisman);
        descriptionOn.Add(true);
        talismanUpgraded.Add(false);


        GameObject talismanVisual = Instantiate(talismanVisualPrefab);
        talismanVisual.transform.SetParent(transform, false);
        // Moves the new visual one place back, keeping the child that was last at the end of the
        // row.
        talismanVisual.transform.SetSiblingIndex(talismanVisual.transform.GetSiblingIndex() - 1);

        // Child 0 holds the aura (0), the upgrade ring (1) and the icon button (2); child 1 holds
        // the description (0) and attack (1) texts. Aura and ring start hidden, the aura at its
        // initial scale.
        talismanVisual.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        talismanVisual.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);

        talismanVisual.transform.GetChild(0).GetChild(0).localScale = initialTalismanAuraScale * Vector3.one;

        talismanVisual.transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = selectedTalisman.GetIcon();
        // The click handler reads the visual's place when clicked, which stays its talisman's index
        // after an earlier talisman self-destructs.
        talismanVisual.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() => TalismanClicked(talismanVisual.transform.GetSiblingIndex()));

        PlayerManager.instance.CreateUIForText(selectedTalisman.GetDescription(), talismanVisual.transform.GetChild(1).GetChild(0));
        PlayerManager.instance.CreateUIForText(selectedTalisman.GetAttack() + "[Sword]", talismanVisual.transform.GetChild(1).GetChild(1));

        // Rebuilds the layout now, so the new visual gets its place this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
    }

    /// <summary>
    /// Each talisman activates with its own upgraded flag. A positive attack grows its aura to full
    /// scale, and the loop waits for PlayerManager to apply the attack before moving to the next
    /// talisman.
    /// </summary>
    public IEnumerator ActivateAllTalismansAndAttack(Board board)
    {
        bool noAttack = true;
        for (int i = 0; i < talismans.Count; i++)
        {
            int attack = talismans[i].Activate(board, talismanUpgraded[i]);
            if (attack > 0)
            {
                noAttack = false;

                StartCoroutine(AnimationManager.instance.AnimateScale(0.2f, transform.GetChild(i).GetChild(0).GetChild(0), initialTalismanAuraScale, 1));

                yield return StartCoroutine(PlayerManager.instance.IncreaseAttack(attack));
                if (talismans[i].SelfDestructs())
                {
                    talismans.RemoveAt(i);
                    talismanUpgraded.RemoveAt(i);
                    descriptionOn.RemoveAt(i);
                    // Destroy is deferred to the end of the frame, so the visual leaves this
                    // transform first and GetChild(i) finds the next talisman's visual.
                    Transform visual = transform.GetChild(i);
                    visual.SetParent(null);
                    Destroy(visual.gameObject);
                    // Steps back so the talisman that moved into index i is activated next.
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Resets every aura to its initial scale and runs each talisman's after-activation effect,
    /// whether or not it activated; a result of 1 rebuilds that talisman's texts.
    /// </summary>
    public void EndAttack()
    {
        for (int i = 0; i < talismans.Count; i++)
        {
            transform.GetChild(i).GetChild(0).GetChild(0).localScale = initialTalismanAuraScale * Vector3.one;
            if (talismans[i].OnBoardActivatedEffects() == 1)
            {
                UpdateTalismanDescription(i);
            }
        }
    }

    /// <summary>
    /// A null board hides every aura; otherwise each aura shows whether its talisman would activate
    /// on that board.
    /// </summary>
    public void UpdateTalismanHighlights(Board board)
    {
        for (int i = 0; i < talismans.Count; i++)
        {
            if (board != null)
                transform.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(talismans[i].IsActive(board));
            else
                transform.GetChild(i).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys the old text children and rebuilds them from the current description and attack,
    /// using the upgraded attack once the talisman is upgraded.
    /// </summary>
    public void UpdateTalismanDescription(int i)
    {
        foreach (Transform child in transform.GetChild(i).GetChild(1).GetChild(0))
        {
            Destroy(child.gameObject);
        }
        PlayerManager.instance.CreateUIForText(talismans[i].GetDescription(), transform.GetChild(i).GetChild(1).GetChild(0));

        foreach (Transform child in transform.GetChild(i).GetChild(1).GetChild(1))
        {
            Destroy(child.gameObject);
        }
        PlayerManager.instance.CreateUIForText(talismans[i].GetAttack(talismanUpgraded[i]) + "[Sword]", transform.GetChild(i).GetChild(1).GetChild(1));

        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
    }

    /// <summary>
    /// Refreshes every talisman with that asset name, so duplicates all update.
    /// </summary>
    public void UpdateTalismanDescriptionByName(string talismanName)
    {
        for (int i = 0; i < talismans.Count; i++)
        {
            if (talismans[i].name == talismanName)
                UpdateTalismanDescription(i);
        }
    }

    /// <summary>
    /// Outside upgrade mode, a click toggles the description. In upgrade mode, a click on an
    /// upgraded talisman does nothing and the mode stays on.
    /// </summary>
    public void TalismanClicked(int i)
    {
        if (!inUpgradeMode)
        {
            ToggleDescription(i);
            return;
        }

        if (!talismanUpgraded[i])
        {
            // One pick per upgrade: upgrade mode ends here, so a click while the upgrade plays
            // upgrades nothing more.
            inUpgradeMode = false;
            StartCoroutine(UpgradeTalisman(i));
        }
        
    }

    /// <summary>
    /// With no index, all descriptions are set together. Each shown one counts +1 and each hidden
    /// one -1, and all are shown only when the sum is negative. Example: two shown and one hidden
    /// sum to 1, so all hide; a tie also hides all.
    /// </summary>
    public void ToggleDescription(int i=-1)
    {
        if (i == -1)
        {
            int descriptions = 0;
            i = 0;
            for (; i < talismans.Count; i++)
            {
                if (descriptionOn[i])
                    descriptions++;
                else
                    descriptions -= 1;
            }

            i = 0;
            for (; i < talismans.Count; i++)
            {
                descriptionOn[i] = descriptions < 0;
                transform.GetChild(i).GetChild(1).gameObject.SetActive(descriptions < 0);
            }
        }
        else
        {
            // Only an index of a talisman in the row toggles its description.
            if (i < descriptionOn.Count)
            {
                descriptionOn[i] = !descriptionOn[i];
                transform.GetChild(i).GetChild(1).gameObject.SetActive(descriptionOn[i]);
            }
        }
    }

    /// <summary>
    /// The other talismans' rings grow to 1.3 and fade out over 0.7 s while the chosen ring shrinks
    /// to 0.1. An upgrade animation then plays 50 units below the visual and is removed after 0.3
    /// times the player's animation time.
    /// </summary>
    public IEnumerator UpgradeTalisman(int i)
    {
        for (int j = 0; j < transform.childCount; j++)
        {
            if (j != i)
            {
                // Skips children that lack the talisman visual layout.
                if (transform.GetChild(j).childCount > 0 && transform.GetChild(j).GetChild(0).childCount > 0)
                {
                    StartCoroutine(AnimationManager.instance.AnimateScale(0.7f, transform.GetChild(j).GetChild(0).GetChild(1), 1, 1.3f));
                    StartCoroutine(AnimationManager.instance.AnimateAlpha(0.7f, transform.GetChild(j).GetChild(0).GetChild(1).GetComponent<Image>(), 1, 0));
                }
            }
        }

        yield return StartCoroutine(AnimationManager.instance.AnimateScale(0.2f, transform.GetChild(i).GetChild(0).GetChild(1), 1, 0.1f));

        GameObject anim = Instantiate(talismanUpgradeAnimation);
        anim.transform.position = transform.GetChild(i).position + Vector3.down * 50;
        anim.transform.SetParent(PlayerManager.instance.transform);
        // the animation is too fast:
        anim.GetComponent<Animator>().speed = 0.5f * PlayerManager.instance.GetAnimationTime();

        yield return new WaitForSeconds(0.3f * PlayerManager.instance.GetAnimationTime());

        // Hides the upgrade rings; the spin coroutines ended with the pick.
        SetUpgradeMode(false);
        Destroy(anim);



        // Set only after SetUpgradeMode(false), which hides the rings of talismans not yet
        // upgraded, so this talisman's ring is hidden too.
        talismanUpgraded[i] = true;
        UpdateTalismanDescription(i);
        // Switches to the upgraded icon; attack values follow the flag set above through Activate
        // and UpdateTalismanDescription.
        transform.GetChild(i).GetChild(0).GetChild(2).GetComponent<Image>().sprite = talismans[i].GetIcon(true);
    }

    /// <summary>
    /// Rings appear only on talismans not yet upgraded. Turning the mode on restores their color,
    /// which an earlier upgrade faded to transparent, then spins them and grows them from 0.1 to
    /// full scale.
    /// </summary>
    public void SetUpgradeMode(bool up)
    {
        inUpgradeMode = up;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).childCount > 0 && transform.GetChild(i).GetChild(0).childCount > 0)
            {
                if (!talismanUpgraded[i])
                {
                    transform.GetChild(i).GetChild(0).GetChild(1).gameObject.SetActive(up);
                    if (up)
                    {
                        StartCoroutine(SpinUntilNotUpgrading(transform.GetChild(i).GetChild(0).GetChild(1)));
                        StartCoroutine(AnimationManager.instance.AnimateScale(0.5f, transform.GetChild(i).GetChild(0).GetChild(1), 0.1f, 1));
                        transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<Image>().color = Color.white;
                    }
                }
            }
        }
    }

    public bool IsInUpgradeMode()
    {
        return inUpgradeMode;
    }

    /// <summary>
    /// True for an empty row.
    /// </summary>
    public bool AllTalismansUpgraded()
    {
        foreach (bool b in talismanUpgraded)
        {
            if (!b)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Rotates 5 degrees per step until inUpgradeMode turns false.
    /// </summary>
    public IEnumerator SpinUntilNotUpgrading(Transform trans)
    {
        while (inUpgradeMode)
        {
            trans.Rotate(new Vector3(0, 0, 5));
            yield return new WaitForSeconds(AnimationManager.incrementTime);
        }
    }
}
