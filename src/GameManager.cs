/*
 * Routes clicks from named scene objects and buttons to screens, dialogues and book controls, and
 * runs the new-game, new-day and quit flows. It also keeps the upper and lower widget labels in
 * step with GameData and the current back/next button modes. Start loads saved data and picks a
 * language, and the LanguageManager's change event then swaps the localized logo and reloads the
 * dialogue script. ElementClickedCoroutine sets backButtonMode and nextButtonMode as screens open,
 * and UpdateUpperWidget and UpdateLowerWidget read those modes to label the buttons. CloseGame
 * saves only when allowSavingData was set by a successful load or by StartNewGame, while the
 * Exit-mode Back button and StartNewDay save directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; other classes reach the manager through this field.
    /// </summary>
    public static GameManager instance = null;

    /// <summary>
    /// Exit and Back decide what the Back button does and says; Next and Skip label the Next
    /// button.
    /// </summary>
    private enum ButtonMode { Exit, Back, Next, Skip }

    /// <summary>
    /// Hidden in the inspector because Awake fills it from a ForestManager on the same GameObject.
    /// </summary>
    [HideInInspector]
    public ForestManager forestScript;
    public RuneFontController runeFontController;
    public Transform upperWidgetPanel;
    public Transform lowerWidgetPanel;
    public Transform helpPanel;
    public Transform choicePanel;
    public Transform choiceWidePanel;
    public Transform rankPanel;
    public Transform catPlayPanel;
    public Transform sleepPanel;
    public Text lowerHintText;
    public Text lowerHintRuneText;
    public Text lowerHintPseudolatinText;
    public GameObject lowerHintRuneRawImage;
    public GameObject mainMenuObject;
    public GameObject homeScreenObject;
    public GameObject ambarObject;
    public GameObject bookObject;
    public GameObject shopObject;
    public GameObject craftObject;
    public GameObject forestObject;
    public Image mainMenuLogo;
    public GameObject continueButton;
    public AudioClip bookButtonClip;
    public Material alphaMaskMat;
    public Material hSBRenpyMat;
    public Material grayscaleMat;

    /// <summary>
    /// Read by InputManager: while true, Escape does not open the quit question.
    /// </summary>
    public bool overlayPanelActive = false;
    public int herbEnergyCost = 5;
    public int ambarItemEnergyCost = 5;
    public int craftEnergyCost = 10;

    public LanguageManager languageManager;

    /// <summary>
    /// Starts as Skip, so the Next button reads as a dialogue skip until the forest door switches
    /// it to Next; ShowTutorial sets it back to Skip.
    /// </summary>
    private ButtonMode nextButtonMode = ButtonMode.Skip;
    /// <summary>
    /// Starts as Exit, so Back on the home screen saves and returns to the main menu.
    /// </summary>
    private ButtonMode backButtonMode = ButtonMode.Exit;

    /// <summary>
    /// Set by a successful load in Start or by StartNewGame; CloseGame saves only when it is true,
    /// so quitting before any game exists writes nothing.
    /// </summary>
    private bool allowSavingData = false;
    /// <summary>
    /// Set by CloseGame so that OnApplicationQuit lets the quit through instead of cancelling it
    /// and asking again.
    /// </summary>
    private bool quitConfirmed = false;
    private Material logoMaterial;      // made for the logo on a language change; the logo's first material is shared

    /// <summary>
    /// Keeps the first instance as the singleton and marks the object to survive scene loads. It
    /// subscribes to language changes before Start triggers the first change, and it stops the
    /// screen from dimming.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        // Get the LanguageManager singleton instance
        languageManager = LanguageManager.Instance;

        // Subscribed here so that the ChangeLanguage call in Start already reaches
        // OnChangeLanguage; OnDestroy removes the handler.
        languageManager.OnChangeLanguage += OnChangeLanguage;

        forestScript = GetComponent<ForestManager>();
        
        // Disable screen dimming
        Screen.sleepTimeout = SleepTimeout.NeverSleep; 
    }

    // Use this for initialization
    void Start()
    {
        // A successful load lets the game save and shows the Continue button on the main menu.
        if (GameData.LoadGameData())
        {
            allowSavingData = true;
            continueButton.SetActive(true);
        }
        else
        {
            // With no save, a Russian system language keeps whatever language GameData already
            // holds; every other system language falls back to English.
            if (Application.systemLanguage != SystemLanguage.Russian)
            {
                GameData.Language = "en";
            }
        }

        // Applies the chosen language through the LanguageManager, whose change event runs
        // OnChangeLanguage below.
        languageManager.ChangeLanguage(GameData.Language);
        
        SoundManager.instance.SetVolumeSettings();
    }
    void OnDestroy()
    {
        // Unsubscribes only while a LanguageManager still exists, matching the subscription made
        // in Awake.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    // This function is called when the LanguageManager changes a language
    private void OnChangeLanguage(LanguageManager thisLanguageManager)
    {
        // Keeps GameData in step with the loaded language, since the logo resource paths below and
        // the saved language both read it.
        GameData.Language = languageManager.LoadedLanguage;
        // The previous logo material was created by this method, so it is destroyed before a new
        // one replaces it; otherwise each language change would leave one material behind.
        if (logoMaterial != null)
        {
            DestroyImmediate(logoMaterial);
        }
        // The sprite and mask are looked up by language code; for example, language "en" loads
        // "UI/logo_en" and "UI/logo_en_mask" from Resources.
        mainMenuLogo.sprite = Resources.Load<Sprite>("UI/logo_" + GameData.Language);
        // Works on a new copy of alphaMaskMat, so setting _AlphaTex leaves the material asset
        // itself unchanged.
        Material mat = new Material(alphaMaskMat);
        mat.SetTexture("_AlphaTex", Resources.Load<Sprite>("UI/logo_" + GameData.Language + "_mask").texture);
        mainMenuLogo.material = logoMaterial = mat;
        // Dialogue text depends on the language, so a running DialogueManager reloads its script.
        if (DialogueManager.instance != null)
        {
            DialogueManager.instance.ReloadScript();
        }
    }

    /// <summary>
    /// Uses Contains rather than equality, so a stored language that includes lang as a substring
    /// also counts as already loaded.
    /// </summary>
    public void ChangeLanguage(string lang)
    {
        // Only translate if not already translated
        if (!GameData.Language.Contains(lang))
        {
            // Change to the new translation (refreshes on LanguageManager event)
            languageManager.ChangeLanguage(lang);
        }
    }

    /// <summary>
    /// Marks the quit as confirmed before Application.Quit so that OnApplicationQuit does not
    /// cancel it, and saves only when a game has been loaded or started.
    /// </summary>
    public void CloseGame()
    {
        quitConfirmed = true;
        if (allowSavingData)
        {
            GameData.SaveGameData();
        }
        Application.Quit();
    }

    /// <summary>
    /// Wraps the coroutine so that UI events can call it as a plain method.
    /// </summary>
    public void ElementClicked(GameObject element)
    {
        StartCoroutine(ElementClickedCoroutine(element));
    }

    /// <summary>
    /// Dispatches on the clicked object's name, and names without a case do nothing. Opening a
    /// sub-screen sets backButtonMode to Back, and Back resets it to Exit when it reopens the home
    /// screen.
    /// </summary>
    public IEnumerator ElementClickedCoroutine(GameObject element)
    {
        // Wait a frame if any kind of fading in process
        if (ScreenManager.IsFading || DialogueManager.IsDialogueActive)
        {
            // Waits a single frame only, so a fade or dialogue that lasts longer is not waited
            // out.
            yield return null;
        }

        switch (element.name)
        {
            // Game object clicks

            case "Book":
                ScreenManager.instance.OpenScreen(bookObject, true);
                break;

            case "Craft":
                backButtonMode = ButtonMode.Back;
                // While event flag 2 is set and its event is not yet unlocked, the event dialogue
                // plays instead of the craft screen opening.
                if (GameData.GetEventFlag("eventflag_2") && !GameData.GetFlag("event_2_unlocked"))
                {
                    yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_all_2_event", true, true));
                }
                else
                {
                    ScreenManager.instance.OpenScreen(craftObject, true);
                }
                break;

            case "ForestDoor":
                backButtonMode = ButtonMode.Back;
                nextButtonMode = ButtonMode.Next;
                
                // The forest door follows the same rule with event flag 1.
                if (GameData.GetEventFlag("eventflag_1") && !GameData.GetFlag("event_1_unlocked"))
                {
                    yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_all_1_event", true, true));
                }
                else
                {
                    ScreenManager.instance.OpenScreen(forestObject, true);
                }
                break;

            case "Shop":
                backButtonMode = ButtonMode.Back;
                ScreenManager.instance.OpenScreen(shopObject, true);
                break;

            case "Sleep":
                // The fourth event needs all four event flags. After its dialogue the day advances
                // at once with the sleep panel's clips, so the bed prompt is skipped.
                if (GameData.GetEventFlag("eventflag_4")
                && GameData.GetEventFlag("eventflag_3")
                && GameData.GetEventFlag("eventflag_2")
                && GameData.GetEventFlag("eventflag_1")
                && !GameData.GetFlag("event_4_unlocked"))
                {
                    yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_all_4_event", true, true));
                    SleepPanelController spc = sleepPanel.gameObject.GetComponent<SleepPanelController>();
                    StartNewDay(spc.eatAppleClip, spc.hungryClip);
                }
                else
                {
                    // Otherwise the player is asked whether to go to bed.
                    ShowNewDayPromt();
                }
                break;

            case "Window":
                backButtonMode = ButtonMode.Back;
                ScreenManager.instance.OpenScreen(ambarObject, true);
                break;
            
            // Book screen clicks

            case "CloseBookButton":
                // Returns to whichever screen was open before the book.
                ScreenManager.instance.OpenPrevScreen(true);
                break;

            case "GoodRecepButton":
                bookObject.GetComponent<BookScreenController>().SetChapter(BookScreenController.BookChapter.GoodPotions);
                break;

            case "BadRecepButton":
                bookObject.GetComponent<BookScreenController>().SetChapter(BookScreenController.BookChapter.BadPotions);
                break;

            case "EventsButton":
                bookObject.GetComponent<BookScreenController>().SetChapter(BookScreenController.BookChapter.Events);
                break;

            case "NextPageButton":
                bookObject.GetComponent<BookScreenController>().NextPage();
                break;

            case "PrevPageButton":
                bookObject.GetComponent<BookScreenController>().PrevPage();
                break;
            
            // Panel specific clicks

            case "RankButton":
                rankPanel.gameObject.SetActive(true);
                break;

            // Universal clicks

            case "BookButton":
                SoundManager.instance.PlaySingle(bookButtonClip);
                ScreenManager.instance.OpenScreen(bookObject, true);
                break;

            // Exit mode saves and goes to the main menu with Continue shown. Back mode plays the
            // button sound if the forest or ambar screen is showing, or the shop's close sound if
            // the shop is showing, then goes home and resets to Exit. Skip mode does nothing here.
            case "BackButton":
                if (backButtonMode == ButtonMode.Exit)
                {
                    GameData.SaveGameData();
                    continueButton.SetActive(true);
                    ScreenManager.instance.OpenScreen(mainMenuObject, true);
                }
                else if (backButtonMode == ButtonMode.Back)
                {
                    if (forestObject.activeInHierarchy || ambarObject.activeInHierarchy)
                    {
                        SoundManager.instance.PlaySingle(element.GetComponent<ButtonAudio>().buttonSound);
                    }

                    if (shopObject.activeInHierarchy)
                    {
                        SoundManager.instance.PlaySingle(shopObject.GetComponent<SoundController>().closeSound);
                    }
                    
                    backButtonMode = ButtonMode.Exit;
                    ScreenManager.instance.OpenScreen(homeScreenObject, true);
                }
                break;

            case "NextButton":
                // In the forest, Next advances to the next level; during dialogue it only flags
                // the dialogue as skipped by the button.
                if (forestObject.activeInHierarchy)
                {
                    forestScript.NextForestLevel();
                }
                else if (DialogueManager.IsDialogueActive)
                {
                    DialogueManager.instance.skippedByButton = true;
                }
                break;
        }
    }

    /// <summary>
    /// Copies day, apples, energy and money from GameData into the top bar; energy is shown in
    /// dexText. Rank 0 to 4 maps to a localized title, and any other rank leaves the previous
    /// title. The back label follows backButtonMode, so call this after changing the mode.
    /// </summary>
    public void UpdateUpperWidget()
    {
        UpperWidget upperWidget = upperWidgetPanel.gameObject.GetComponent<UpperWidget>();
        upperWidget.dayText.text = GameData.Day.ToString();
        upperWidget.foodText.text = GameData.Apples.ToString();
        upperWidget.dexText.text = GameData.Energy.ToString();
        upperWidget.moneyText.text = GameData.Money.ToString();
        switch (GameData.Rank)
        {
            case 0:
                upperWidget.rankText.text = languageManager.GetTextValue("Herbalist.Rank.Novice");
                break;
            case 1:
                upperWidget.rankText.text = languageManager.GetTextValue("Herbalist.Rank.Schoolgirl");
                break;
            case 2:
                upperWidget.rankText.text = languageManager.GetTextValue("Herbalist.Rank.Herbalist");
                break;
            case 3:
                upperWidget.rankText.text = languageManager.GetTextValue("Herbalist.Rank.Wisewoman");
                break;
            case 4:
                upperWidget.rankText.text = languageManager.GetTextValue("Herbalist.Rank.Witch");
                break;
            default:
                break;
        }

        if (backButtonMode == ButtonMode.Back)
        {
            upperWidget.backText.text = languageManager.GetTextValue("Herbalist.Widget.Back");
        }
        else if (backButtonMode == ButtonMode.Exit)
        {
            upperWidget.backText.text = languageManager.GetTextValue("Herbalist.Widget.Exit");
        }
    }

    /// <summary>
    /// Labels the Next button from nextButtonMode: Next shows the forest label and Skip the
    /// dialogue skip label, while other modes leave the text unchanged.
    /// </summary>
    public void UpdateLowerWidget()
    {
        LowerWidget lowerWidget = lowerWidgetPanel.GetComponent<LowerWidget>();
        if (nextButtonMode == ButtonMode.Next)
        {
            lowerWidget.nextText.text = languageManager.GetTextValue("Herbalist.Button.ForestNext");
        }
        else if (nextButtonMode == ButtonMode.Skip)
        {
            lowerWidget.nextText.text = languageManager.GetTextValue("Herbalist.Dialogue.Skip");
        }
    }

    /// <summary>
    /// Replaces each field only when its argument is non-empty, so passing null or "" keeps the
    /// current text; ResetLowerHintText clears it instead. The rune line is upper-cased with the
    /// invariant culture, so "moon" becomes "MOON".
    /// </summary>
    public void SetLowerHintText(string runeText, string text, string pseudolatinText = null)
    {
        if (instance != null)
        {
            if (!string.IsNullOrEmpty(pseudolatinText))
            {
                lowerHintPseudolatinText.text = pseudolatinText;
            }

            if (!string.IsNullOrEmpty(text))
            {
                lowerHintText.text = text;
            }

            if (!string.IsNullOrEmpty(runeText))
            {
                lowerHintRuneText.text = runeText.ToUpperInvariant();
            }
        }
    }

    /// <summary>
    /// Clears all three hint texts, skipping any that is not assigned.
    /// </summary>
    public void ResetLowerHintText()
    {
        if (instance != null)
        {
            if (lowerHintPseudolatinText != null)
            {
                lowerHintPseudolatinText.text = string.Empty;
            }
            if (lowerHintText != null)
            {
                lowerHintText.text = string.Empty;
            }
            if (lowerHintRuneText != null)
            {
                lowerHintRuneText.text = string.Empty;
            }
        }
    }

    #region NewGame&Continue

    /// <summary>
    /// With an existing save the player must confirm starting over; without one, a new game starts
    /// at once.
    /// </summary>
    public void StartGame()
    {
        if (GameData.saveDataLoaded)
        {
            ShowNewGameChoice();
        }
        else
        {
            StartNewGame();
        }
    }

    /// <summary>
    /// Opens the home screen on the data Start already loaded, and restarts the in-game music.
    /// </summary>
    public void ContinueGame()
    {
        ScreenManager.instance.OpenScreen(homeScreenObject);
        SoundManager.instance.ResetIngameMusicNumber();
        SoundManager.instance.PlayIngameMusic();
    }

    /// <summary>
    /// In-game music starts before the answer is given; choosing No switches back to the main
    /// menu's music.
    /// </summary>
    private void ShowNewGameChoice()
    {
        SoundManager.instance.ResetIngameMusicNumber();
        SoundManager.instance.PlayIngameMusic();
        choicePanel.gameObject.SetActive(true);
        choicePanel.gameObject.GetComponent<ChoicePanelController>().SetChoiceValues(
            languageManager.GetTextValue("Herbalist.Question.StartNewGame"),
            languageManager.GetTextValue("Herbalist.Button.YesIam"),
            languageManager.GetTextValue("Herbalist.Button.NoInot"),
            StartNewGame,
            () => { SoundManager.instance.PlayMusic(mainMenuObject.GetComponent<SoundController>().musicClip); },
            true);
    }

    /// <summary>
    /// Clears the save and resets GameData, the ambar items and the inventory, then allows saving.
    /// If saveDataLoaded is still true, a returning player can choose to replay or skip the intro;
    /// otherwise the tutorial runs directly.
    /// </summary>
    private void StartNewGame()
    {
        GameData.DeleteSaveData();
        GameData.SetNewGameValues();
        ambarObject.GetComponent<AmbarScreenController>().ResetItems();
        Inventory.Instance.itemData.PrepareNewGameItemData();
        Inventory.Instance.AddNewGameItems();
        SoundManager.instance.ResetIngameMusicNumber();
        SoundManager.instance.PlayIngameMusic();
        ScreenManager.instance.HideCurrent();
        allowSavingData = true;
        if (GameData.saveDataLoaded)
        {
            WideChoicePanelController wide = choiceWidePanel.gameObject.GetComponent<WideChoicePanelController>();
            List<ButtonItem> buttons = new List<ButtonItem>();
            buttons.Add(new ButtonItem(ShowTutorial, true, languageManager.GetTextValue("Herbalist.Button.YesRefreshme")));
            buttons.Add(new ButtonItem(() => { ScreenManager.instance.OpenScreen(homeScreenObject); }, true, languageManager.GetTextValue("Herbalist.Button.DontNeedIntro")));
            wide.SetChoiceValues(buttons, languageManager.GetTextValue("Herbalist.NewGame.NotFirstPlayWarning"));
            wide.gameObject.SetActive(true);
        }
        else
        {
            ShowTutorial();
        }
    }

    /// <summary>
    /// For a returning player, the Next button becomes a visible skip before the home_start
    /// dialogue begins.
    /// </summary>
    private void ShowTutorial()
    {
        if (GameData.saveDataLoaded)
        {
            nextButtonMode = ButtonMode.Skip;
            DialogueManager.instance.showSkipButton = true;
        }
        StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("home_start", true, true));
    }
    #endregion

    #region NewDay

    /// <summary>
    /// The bed option appears only when Energy is below 25. At 24 both buttons show; at 25 only the
    /// stay-up button shows, and it has no action.
    /// </summary>
    private void ShowNewDayPromt()
    {
        WideChoicePanelController wide = choiceWidePanel.gameObject.GetComponent<WideChoicePanelController>();
        List<ButtonItem> buttons = new List<ButtonItem>();
        if (GameData.Energy < 25)
        {
            buttons.Add(new ButtonItem(ShowSleepPanel, true, languageManager.GetTextValue("Herbalist.Button.GotoBed")));
        }
        buttons.Add(new ButtonItem(null, false, languageManager.GetTextValue("Herbalist.Button.DontGotoBed")));
        wide.SetChoiceValues(buttons);
        wide.gameObject.SetActive(true);
    }

    /// <summary>
    /// Copies the wide choice panel's current alpha onto the sleep panel as it appears.
    /// </summary>
    private void ShowSleepPanel()
    {
        float alpha = choiceWidePanel.gameObject.GetComponent<Image>().color.a;
        sleepPanel.gameObject.SetActive(true);
        sleepPanel.gameObject.GetComponent<SleepPanelController>().SetPanelTransparency(alpha);
    }

    /// <summary>
    /// Refreshes shop and ambar stock and advances the day and event flags. It then spends one
    /// apple to set energy to 100, or sets energy to 25 when there are no apples. A hungry day's 25
    /// is not below the bed threshold in ShowNewDayPromt, so going to bed is not offered again at
    /// once. Finally the home screen and widgets are refreshed and the game is saved.
    /// </summary>
    public void StartNewDay(AudioClip eatAppleClip, AudioClip hungryClip)
    {
        Inventory.Instance.RegenerateShopItems();
        ambarObject.GetComponent<AmbarScreenController>().ResetItems();

        GameData.SetNextDay();
        GameData.UpdateEventFlags();
        if (GameData.Apples > 0)
        {
            SoundManager.instance.PlaySingle(eatAppleClip);
            Inventory.Instance.RemoveApple();
            GameData.Energy = 100;
        }
        else
        {
            SoundManager.instance.PlaySingle(hungryClip);
            GameData.Energy = 25;
        }
        // SendMessage calls any InitializeHomeScreen method on the object by name, so renaming
        // that method breaks this call without a compile error.
        homeScreenObject.SendMessage("InitializeHomeScreen");
        UpdateUpperWidget();
        UpdateLowerWidget();
        GameData.SaveGameData();
    }

    public void AfterSleepAction()
    {
        StartCoroutine(AfterSleepActionCoroutine());
    }

    /// <summary>
    /// Checks the post-sleep events in a fixed order and plays at most one per call, since each
    /// branch ends the coroutine after its dialogue. Two of these events then override energy,
    /// setting it to 100 and 300.
    /// </summary>
    private IEnumerator AfterSleepActionCoroutine()
    {
        if (GameData.GetEventFlag("eventflag_3") && !GameData.GetFlag("event_3_unlocked"))
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_all_3_event", true, true));
            yield break;
        }

        if (GameData.GetEventFlag("eventflag_9") && !GameData.GetFlag("event_9_unlocked"))
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_sis_zhur", true, true));
            GameData.Energy = 100;
            yield break;
        }

        // Food control ok event
        if (GameData.GetEventFlag("eventflag_10") && !GameData.GetFlag("event_10_unlocked"))
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_food_ok", true, true));
            GameData.Energy = 300;
            yield break;
        }

        // The ending offers a return to the main menu or, through the button with the null action,
        // keeping on playing.
        if (GameData.GetEventFlag("eventflag_end") && !GameData.GetFlag("eventflag_end_unlocked"))
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_the_end", true, true));
            WideChoicePanelController choicePanel = choiceWidePanel.gameObject.GetComponent<WideChoicePanelController>();
            List<ButtonItem> buttonItems = new List<ButtonItem>();
            buttonItems.Add(new ButtonItem(() => { ScreenManager.instance.OpenScreen(mainMenuObject); }, true, languageManager.GetTextValue("Herbalist.Button.EndGame")));
            buttonItems.Add(new ButtonItem(null, true, languageManager.GetTextValue("Herbalist.Button.ContinuePlaying")));
            choicePanel.SetChoiceValues(buttonItems);
            choicePanel.gameObject.SetActive(true);
            yield break;
        }
    }
    #endregion

    //player closes game window
    void OnApplicationQuit()
    {
        // Unless CloseGame has confirmed the quit, closing the window is cancelled and the quit
        // question is shown.
        if (quitConfirmed)
        {
            return;
        }
        Application.CancelQuit();
        AskQuitConfirmation();
    }

    // Asker for game quit
    public void AskQuitConfirmation()
    {
        // Yes calls CloseGame, which saves when allowed and sets quitConfirmed so the following
        // quit goes through.
        choicePanel.gameObject.SetActive(true);
        choicePanel.gameObject.GetComponent<ChoicePanelController>().SetChoiceValues(
            languageManager.GetTextValue("Herbalist.Question.QuitGame"),
            languageManager.GetTextValue("Herbalist.Button.YesIam"),
            languageManager.GetTextValue("Herbalist.Button.NoInot"),
            CloseGame,
            false);
    }
}
