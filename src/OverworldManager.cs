using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Result;


//This class is a mess, full of isolated one time use hardcoded things
public class OverworldManager : BoardInteraction
{
    //Overworld Game state
    private int currentYStep;
    private List<List<OverworldEventTypes>> overworldMap;
    private TextEncounter currentTextEncounter;  //The encounter that the player is currently on
    private TextEncounterOption currentPickedOption; //The choice the player has picked
    //Overworld static info
    [Header("Static Info")]
    [SerializeField] private Sprite[] eventSprites;
    [SerializeField][TextArea] private string[] healingEventText;
    [SerializeField][TextArea] private string[] treasureEventText;
    //Overworld random generation values
    [Header("Random Generation Variables")]
    [SerializeField] private int mapHeight; //How tall should the map be?
    [SerializeField] private int treasureStep; //What step is the treasure step?
    [SerializeField] private int[] stepWidthsSet; //What are the possible widths?
    private Stack<int> stepWidths; //A full randomized set of options taken from Heights List
    [SerializeField] private OverworldEventTypes[] eventTypePlacementSet;  //What are the available event types that may popup?
    private Stack<OverworldEventTypes> eventTypePlacement; //A full randomized set of options taken from eventTypePlacementSet
    //Managing UI
    [Header("UI References")]
    [SerializeField] private GameObject overworldMapPanel; //The panel that contains the overworld map
    [SerializeField] private Transform overworldMapParent; //The parent object for the entire overworld map
    [SerializeField] private GameObject textEncounterPanel; //The panel that contains the text encounter
    [SerializeField] private Text textEncounterMainText; //The main text component for the text encounter
    [SerializeField] private int textEncounterMaxLinesVisible; //How many lines will be visible before the text is scaled down?
    [SerializeField] private Transform textEncounterOptionsParent; //The parent object for the text encounter options
    [SerializeField] private Board textEncounterBoard; //The board that is used for text encounters
    [SerializeField] private GameObject stepSelectedLeft;
    [SerializeField] private GameObject stepSelectedRight;
    //Prefabs
    [Header("Prefab References")]
    [SerializeField] private GameObject stepPrefab; //The parent object for game event
    [SerializeField] private GameObject eventButtonPrefab; //The clickable button for player position update and map building
    [SerializeField] private GameObject locationMarker; //The object that is used to show the player's current location in the overworld map
    [SerializeField] private GameObject optionPrefab; //The text encounter option prefab
    [SerializeField] private GameObject textPrefab; //The text piece prefab
    private bool stepSelectorsOn; //Are the steps currently on?

    //Private enum for the type of event that a button can do
    private enum OverworldEventTypes
    {
        Enemy, //Standard enemy battle
        Heal, //Basic heal
        Treasure, //Basic treasure
        Text, //Basic text encounter
        RiskyText, //Increased text encounter, difficulty vs rewards
        Boss //Boss battle encounter
    }

    // Start is called before the first frame update
    void Start()
    {
        // The stacks must exist before GenerateMap, which only clears and refills them.
        stepWidths = new Stack<int>();
        eventTypePlacement = new Stack<OverworldEventTypes>();

        GenerateMap();
        BuildMap();
    }

    //Generates a randomized map with preset heights
    private void GenerateMap()
    {
        //We need a random class to be able to randomize the lists
        System.Random rnd = new System.Random();

        // randomize the stepWidths progress up the Overworld as they go
        stepWidths.Clear();
        // Ordering by a fresh random key per element shuffles the set. Pushing onto a stack then
        // hands the widths out in that shuffled order.
        foreach (int i in stepWidthsSet.OrderBy(x => rnd.Next()))
        {
            stepWidths.Push(i);
        }

        // randomize the eventTypes as they will be place on the overworld
        eventTypePlacement.Clear();
        foreach (OverworldEventTypes i in eventTypePlacementSet.OrderBy(x => rnd.Next()))
        {
            eventTypePlacement.Push(i);
        }

        // The overworld map is a nested lists structure with the index of the structure being the y-step position and
        // the content inside of that list being the width at that y-step
        overworldMap = new List<List<OverworldEventTypes>>();
        // The loop stops one short of mapHeight because the boss step is appended afterwards, so
        // overworldMap.Count always equals mapHeight. For example, mapHeight 6 gives steps 0 to 4
        // plus the boss at index 5.
        for (int h = 0; h < mapHeight-1; h++)
        {
            List<OverworldEventTypes> curr = new List<OverworldEventTypes>();
            // The treasure step holds exactly one event and pops no width. If treasureStep is
            // outside 0 to mapHeight-2, no treasure step is made and every step pops a width.
            if (h == treasureStep)
            {
                // Treasure step will display a treasure event only
                curr.Add(OverworldEventTypes.Treasure);
            }
            else
            {
                // Randomize the contents of the events at each step
                int width = stepWidths.Pop();
                for (int j = 0; j < width; j++)
                {
                    // One event type is consumed per slot, so eventTypePlacementSet must hold at
                    // least the sum of all popped widths. Widths 2, 3 and 2 need 7 entries, or Pop
                    // throws.
                    OverworldEventTypes type = eventTypePlacement.Pop();
                    curr.Add(type);
                }
            }

            // Add the list to the map at the rear
            overworldMap.Add(curr);
        }
        // The boss is always at the end of the map
        List<OverworldEventTypes> boss = new List<OverworldEventTypes>() { OverworldEventTypes.Boss };
        overworldMap.Add(boss);
    }
    
    //Builds the UI of the map from the values in the local version of the overworld map
    private void BuildMap()
    {
        // For each step, create a step UI
        for (int yStep = 0; yStep < overworldMap.Count; yStep++)
        {
            List<OverworldEventTypes> stepEvents = overworldMap[yStep];
            GameObject step = Instantiate(stepPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            step.transform.SetParent(overworldMapParent, false);
            
            // Attach event buttons to the step component
            int stepWidth = stepEvents.Count;
            for (int i = 0; i < stepWidth; i++)
            {
                GameObject eventButton = Instantiate(eventButtonPrefab);
                eventButton.transform.SetParent(step.transform, false);
                SetUpEventButton(eventButton, stepEvents[i], yStep);
            }
        }
        // The layout is forced to update so step positions are final before
        // SetStepSelectedVisualEnabled reads stepChosen.position.
        Canvas.ForceUpdateCanvases();
        UpdateButtonsEnabled();
        SetStepSelectedVisualEnabled(true);
    }

    // Rebuild the map after a run has ended
    public IEnumerator RebuildMap()
    {
        // Destroy all steps
        foreach (Transform child in overworldMapParent)
        {
            Destroy(child.gameObject);
        }

        // Destroy only takes effect at the end of the frame. Waiting lets the old steps leave
        // overworldMapParent before BuildMap adds new ones, so child indices again match y-step
        // indices in UpdateButtonsEnabled.
        yield return new WaitForSeconds(0.3f);

        // Create new map
        currentYStep = 0;
        GenerateMap();
        BuildMap();
    }

    //Set up event button collider
    private void SetUpEventButton(GameObject eventButton, OverworldEventTypes type, int yStep)
    {
        // eventSprites is indexed by the enum's numeric value, so the array order must match the
        // order of OverworldEventTypes (Enemy=0 … Boss=5).
        eventButton.transform.GetChild(0).GetComponent<Image>().sprite = eventSprites[(int)type];
        switch (type)
        {
            // Set up listeners of all event buttons inc. the starting position boss button 
            case OverworldEventTypes.Boss: eventButton.GetComponent<Button>().onClick.AddListener(()=> StartCoroutine(EventBoss(yStep, eventButton.transform))); break;
            case OverworldEventTypes.Enemy: eventButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EventEnemy(yStep, eventButton.transform))); break;
            case OverworldEventTypes.Heal: eventButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EventHeal(yStep, eventButton.transform))); break;
            case OverworldEventTypes.Treasure: eventButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EventTreasure(yStep, eventButton.transform))); break;
            case OverworldEventTypes.RiskyText: eventButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EventRiskyText(yStep, eventButton.transform))); break;
            case OverworldEventTypes.Text: eventButton.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(EventText(yStep, eventButton.transform))); break;   
        }
    }


    /** DEFINING COROUTINES FOR EACH EVENT TYPE UPON EVENT BUTTON CLICK */
    #region Event Coroutines
    private IEnumerator EventEnemy(int yStep, Transform button)
    {
        // Clicks during an animation or while a reward is being collected are ignored and the
        // coroutine ends without moving.
        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            PlayerManager.instance.StartCombat(false);
        }
    }
    private IEnumerator EventBoss(int yStep, Transform button)
    {

        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            PlayerManager.instance.StartCombat(true);
        }
    }
    private IEnumerator EventHeal(int yStep, Transform button)
    {

        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            // All map buttons stay locked while the heal result plays out.
            UpdateButtonsEnabled(true);
            // A heal event always heals 10 and shows one randomly chosen line from
            // healingEventText. The array must not be empty, or the index is out of range.
            StartCoroutine(PlayerManager.instance.GetResultManager().TriggerResult(Result.Heal, 10, healingEventText[Random.Range(0, healingEventText.Length)]));
        }
    }
    private IEnumerator EventTreasure(int yStep, Transform button)
    {
        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            UpdateButtonsEnabled(true);
            // Treasure passes -1 as the amount, with a random line from treasureEventText, which
            // must not be empty.
            StartCoroutine(PlayerManager.instance.GetResultManager().TriggerResult(Result.Talisman, -1, treasureEventText[Random.Range(0, treasureEventText.Length)]));
        }
    }
    private IEnumerator EventText(int yStep, Transform button)
    {
        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            StartCoroutine(StartTextEncounter(PlayerManager.instance.GetRandomTextEncounter(false)));
        }
    }
    private IEnumerator EventRiskyText(int yStep, Transform button)
    {
        if (!PlayerManager.instance.IsAnimating() && !PlayerManager.instance.GetResultManager().isCollectingReward())
        {
            yield return StartCoroutine(MovePlayerTo(button));
            StartCoroutine(StartTextEncounter(PlayerManager.instance.GetRandomTextEncounter(true)));
        }
    }
    #endregion
    //Does this button make the player walk to its step?
    private bool CanWalkTo(int yStep)
    {
        // Only buttons at the current step can be accessed
        if (yStep == currentYStep)
        {
            return true;
        }
        return false;
    }

    //Cute simple lerp to a button object
    private IEnumerator MovePlayerTo(Transform button)
    {
        // Increment the step of the player
        PlayerManager.instance.SetAnimating(true);
        // The step advances before the animation runs, so CanWalkTo and the selector arrows
        // already refer to the next step while the marker is still filling in.
        currentYStep++;

        //Instantiate a moving object
        GameObject marker = Instantiate(locationMarker);
        marker.transform.SetParent(button, false);

        //Lerp towards the marker with an exponential speed in
        float waitTime = 0.5f * PlayerManager.instance.GetAnimationTime();
        float incrementValue = AnimationManager.incrementTime;

        //Animating from any component with a transform...
        for (float i = 0; i < waitTime; i+= incrementValue)
        {
            // Exponential ease-out: progress = 1 - e^(-8·i/waitTime). At the halfway point it is
            // already about 0.98, and near the end about 0.9997, so the fill finishes visually
            // well before the loop ends.
            float progress = 1-(float) System.Math.Pow(System.Math.E, -i / waitTime * 8f);
            marker.GetComponent<Image>().fillAmount = progress;
            yield return new WaitForSeconds(incrementValue);
        }

        SetStepSelectedVisualEnabled(false);
        
        // Now done moving
        PlayerManager.instance.SetAnimating(false);
    }

    // Is the player currently at the boss?
    public bool IsAtBoss()
    {
        // MovePlayerTo increments currentYStep before the fight starts, so after walking onto the
        // boss step (index mapHeight-1) this reads mapHeight. With mapHeight 6, the boss sits at
        // index 5 and this is true once currentYStep is 6.
        return currentYStep == mapHeight;
    }

    public void FadeMap(float alpha)
    {
    }

    //Update the buttons, set them to enabled or not based on the location of the steps and the input value
    public void UpdateButtonsEnabled(bool allDisable = false)
    {
        // For each step in the overworld...
        for (int yStep = 0; yStep < overworldMap.Count; yStep++)
        {
            // ... and for every button at each step
            Transform step = overworldMapParent.GetChild(yStep);
            for (int j = 0; j < step.childCount; j++)
            {
                // Set whether that child is interactable
                Button eventButton = step.GetChild(j).GetComponent<Button>();
                // When allDisable is true every button is locked. Otherwise only the buttons on
                // currentYStep can be clicked.
                eventButton.interactable = allDisable? false : CanWalkTo(yStep);
            }
        }
    }

    // Enable the two arrows that point to the current step
    public void SetStepSelectedVisualEnabled(bool enabled)
    {
        Transform stepChosen;
        // After the boss, currentYStep equals the child count, so the arrows fall back to the
        // first step, ready for a rebuilt map.
        if (currentYStep < overworldMapParent.childCount)
        {
            // Step is a valid step
            stepChosen = overworldMapParent.GetChild(currentYStep);
        }
        else
        {
            // Step is not valid (reverse holder step)
            // We always have at least one event, thus we never miss the boss
            stepChosen = overworldMapParent.GetChild(0);

            // Basically, if we are at the boss, set the step back to the starting step
        }
        // StartCoroutine runs each selector up to its first yield right away, so both read the old
        // stepSelectorsOn before it is updated below. They only act on a real off-to-on or
        // on-to-off change.
        StartCoroutine( SetSingleStepSelectedVisualEnabled(stepSelectedLeft, enabled, stepChosen.position + Vector3.left * 2.25f) );
        StartCoroutine( SetSingleStepSelectedVisualEnabled(stepSelectedRight, enabled, stepChosen.position + Vector3.right * 2.25f) );
        stepSelectorsOn = enabled;
    }

    //Set an individual selector on or off
    public IEnumerator SetSingleStepSelectedVisualEnabled(GameObject leftOrRight, bool on, Vector3 position)
    {
        //Getting material
        Image image = leftOrRight.GetComponent<Image>();
        Material mat = image.material;

        //If we are turning on..
        if (on == true && stepSelectorsOn == false)
        {
            //Wait some time (until the player is out of the way)
            yield return new WaitForSeconds(0.1f);
            
            //Instantly set active, although it will look 0 alpha because of the shader
            leftOrRight.SetActive(on);
            leftOrRight.transform.position = position;

            //Set dissolve to a very fast speed, reload it and set start x to -600 (way offscreen)
            mat.SetFloat("_DisolveSpeedMultiplier", PlayerManager.instance.GetAnimationTime());
            // The speed follows the global animation time. Turning off uses the negative of the
            // same value to run the dissolve in reverse.
            mat.SetFloat("_DisolveXStart", -600);
            mat.SetFloat("_DisolveYStart", leftOrRight.transform.localPosition.y + 60);
            mat.SetFloat("_DisolveStartTime", Time.timeSinceLevelLoad);
        }
        //We are turning off ..
        else if (on == false && stepSelectorsOn == true)
        {
            //Set dissolve to a very fast speed, reload it and set start x to 80 (x width of the step box i think)
            mat.SetFloat("_DisolveSpeedMultiplier", -PlayerManager.instance.GetAnimationTime());
            mat.SetFloat("_DisolveXStart", 80);
            mat.SetFloat("_DisolveYStart", leftOrRight.transform.localPosition.y + 60);
            mat.SetFloat("_DisolveStartTime", Time.timeSinceLevelLoad);

            //Wait fast..
            yield return new WaitForSeconds(0.75f * PlayerManager.instance.GetAnimationTime());

            //and move it to a new position
            leftOrRight.transform.position = position;

            //We need to keep it on until the animation is over, then disable it (keep alpha = 0)
            leftOrRight.SetActive(stepSelectorsOn);
        }
    }

    #region Text Encounters
    //This coroutine activates whenever a text encounter is called from the overworld, and it sets up the game for playing it
    private IEnumerator StartTextEncounter(TextEncounter textEncounter)
    {
        //Animating flag
        PlayerManager.instance.SetAnimating(true);
        // Map buttons are locked for the whole text encounter.
        UpdateButtonsEnabled(true);

        //Bring up the main window
        textEncounterPanel.SetActive(true);

        //Disable the game board
        textEncounterBoard.gameObject.SetActive(false);

        //Get the text encounter specific info
        currentTextEncounter = textEncounter;

        //Prep the text that will scroll in
        textEncounterMainText.text = currentTextEncounter.GetMainText();

        //Update the canvas so that we can find the line info (lines of text wrap)
        Canvas.ForceUpdateCanvases();

        //Dissolve animate this paragraph (Setting necessary variables)
        //Start at line height (use a single line for shader) so that the first line of text will be reaching 0 first in the
        //lines iteration below
        textEncounterMainText.material.SetFloat("_DisolveSpeedMultiplier", PlayerManager.instance.GetAnimationTime());
        textEncounterMainText.material.SetFloat("_DisolveY", 0);

        //For every line in the main text...
        for (int i = 0; i < textEncounterMainText.cachedTextGenerator.lines.Count; i++)
        {
            //Set the start time for the shader dissolve window to make it disappear at the height of this line
            textEncounterMainText.material.SetFloat("_DisolveStartTime", Time.timeSinceLevelLoad);

            //Get the index of this line start & the next line start (or though if we are on last line)
            int startIndex = textEncounterMainText.cachedTextGenerator.lines[i].startCharIdx;
            // The last line has no next line start, so it ends at the text length.
            int endIndex = i == textEncounterMainText.cachedTextGenerator.lines.Count - 1 ? textEncounterMainText.text.Length : textEncounterMainText.cachedTextGenerator.lines[i+1].startCharIdx;
            
            //Find length of the char substr (result is number of characters)
            int length = endIndex - startIndex;

            //Divider on delay (5 letters/s)
            yield return new WaitForSeconds(length * 0.00575f * PlayerManager.instance.GetAnimationTime());

            //Move dissolve down a line (not by clipped whitespace but by a specific amount)
            float lineHeight = textEncounterMainText.material.GetFloat("_DisolveLineHeight");
            float yprev = textEncounterMainText.material.GetFloat("_DisolveY");

            //Reload the shader
            textEncounterMainText.material.SetFloat("_DisolveY", yprev - lineHeight);
        }

        // If we are a risky encounter
        if (currentTextEncounter.GetIsRisky())
        {
            // The risky option is created first so it becomes child 0 of
            // textEncounterOptionsParent. ActivateBoard and UpdateHighlights insert it at index 0
            // so list indices match child indices.
            CreateOption(currentTextEncounter.GetRiskyOption(), true);
            yield return new WaitForSeconds(0.1f * PlayerManager.instance.GetAnimationTime());
        }

        //For every option in the options..
        foreach (TextEncounterOption op in currentTextEncounter.GetOptions())
        {
            //Create this option
            CreateOption(op);
            yield return new WaitForSeconds(0.1f * PlayerManager.instance.GetAnimationTime());
        }

        //The game board is ready
        textEncounterBoard.gameObject.SetActive(true);
        // The board only accepts as many cards as this encounter allows.
        textEncounterBoard.SetMaxCards(textEncounter.GetBoardsize());

        // Store deck to revert back to later
        PlayerManager.instance.GetDeck().StoreCopy();

        //Not animating anymore
        PlayerManager.instance.SetAnimating(false);

        //The text appears so quickly, need some kind of wait time -> but we need to wait until the text is actually finished spawning (105 cards)
        StartCoroutine(PlayerManager.instance.DrawHand());
    }

    //Create an option GameObject
    private void CreateOption(TextEncounterOption option, bool isRisky = false)
    {
        //Create the new option prefab
        GameObject newOption = Instantiate(optionPrefab);
        newOption.transform.SetParent(textEncounterOptionsParent, false);

        //Target the text and condition UIs of this prefab in order to set their text
        PlayerManager.instance.CreateUIForText(option.GetConditionText(), newOption.transform.GetChild(1).GetChild(1));
        // Child 1 of the option prefab holds the risky marker at 0, the condition UI at 1 and the
        // label text at 2.
        if (isRisky)
        {
            newOption.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        newOption.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = option.GetText() + " [" + option.GetResultPreview() + "]";
    }

    public IEnumerator ChooseOption(TextEncounterOption option, Board board)
    {
        //Set animating flag
        PlayerManager.instance.SetAnimating(true);

        // Store the result of the text encounter (doh)
        currentPickedOption = option;

        //Another debug
        Debug.Log("Option: " + option.GetText() + " activated");
        
        //Empty the game board CLEANLY - do not discard
        board.Empty(false);

        //Empty the menu panel of options
        //Destroy any and all option children
        foreach (Transform child in textEncounterOptionsParent)
        {
            Destroy(child.gameObject);
        }

        // Add cards gained back to the player
        PlayerManager.instance.EmptyHand();
        PlayerManager.instance.GetDeck().RevertToCopy();

        // By the time this wait ends, the destroyed option objects are gone before the panel is
        // hidden.
        yield return new WaitForSeconds(0.1f);

        //Deactive the panel
        textEncounterPanel.SetActive(false);

        //Not animating anymore
        PlayerManager.instance.SetAnimating(false);

        //Get this overworlds result manager and use it to the fullest
        StartCoroutine(PlayerManager.instance.GetResultManager().TriggerResult(option.GetResult(), option.GetResultAmount(), option.GetResultText()));
    }
    #endregion

    #region Board Interaction implementation
    public override IEnumerator ActivateBoard(Board board)
    {
        //Transmute first
        yield return StartCoroutine(board.Transmute());

        // Create list of options with the risky options in first position
        List<TextEncounterOption> options = new List<TextEncounterOption> (currentTextEncounter.GetOptions());
        if (currentTextEncounter.GetIsRisky())
        {
            // Same ordering as the option UI: the risky option first, then the regular options in
            // GetOptions order.
            options.Insert(0, currentTextEncounter.GetRiskyOption());
        }

        // Activate the board that is active first from the board
        for (int i = 0; i < options.Count; i++)
        {
            // Only the first active option in that order is chosen, so the risky option wins
            // whenever its condition holds.
            if (options[i].IsActive(board))
            {
                StartCoroutine(ChooseOption(options[i], board));
                break;
            }
        }
        Debug.Log("activated overworld board");
    }

    // Update the visual representation of the highlights of the option panels
    public override void UpdateHighlights(Board board)
    {
        List<TextEncounterOption> options = new List<TextEncounterOption>(currentTextEncounter.GetOptions());
        if (currentTextEncounter.GetIsRisky())
        {
            options.Insert(0, currentTextEncounter.GetRiskyOption());
        }

        //Determines what options should be highlighted
        bool foundActive = false;
        for (int i = 0; i < options.Count; i++)
        {
            TextEncounterOption option = options[i];
            if (!foundActive && option.IsActive(board))
            {
                // Child 0 of each option is its highlight. Only the first active option is lit,
                // and every option after it goes dark.
                textEncounterOptionsParent.GetChild(i).GetChild(0).gameObject.SetActive(true);
                foundActive = true;
            }
            else
            {
                textEncounterOptionsParent.GetChild(i).GetChild(0).gameObject.SetActive(false);

            }
        }
        Debug.Log("updated overworld highlights");
    }
    #endregion
}
