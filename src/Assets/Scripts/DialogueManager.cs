/*
 * Runs a line-based dialogue script. The script for the current language is loaded from Resources
 * and split into lines, then indexed so that each label maps to the line after it and each enum
 * maps to its list of quoted items. StartDialogueCoroutine finds a label and prepares the UI.
 * ProceedScript then walks forward line by line, handing each line to HandleDialogueString until
 * it passes a "return" line or the skip button ends it. Spoken lines, pauses and fades set
 * waitForUserInput, which holds the loop until the flag is cleared; HideDialogue then tears
 * everything down and restores the previous ambience and screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Globalization;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Character id used when registering in AddCharacters; "show" and "hide" commands match it
    /// against the second word of their line.
    /// </summary>
    private const string sl = "sl";

    /// <summary>
    /// Instantiated once per character on its first "show"; the instance must carry a
    /// GameCharacterController.
    /// </summary>
    public GameObject characterPrefab;

    /// <summary>
    /// Registered characters; a character's visible flag and gcc reference are set together on show
    /// and cleared together on hide.
    /// </summary>
    private List<GameCharacter> characters = new List<GameCharacter>();

    private TextAsset scriptText;

    public Transform dialogueBox;
    public Text dialogueText;

    public GameObject faderPanel;

    public CanvasGroup dialoguePanel;
    /// <summary>
    /// While true, ProceedScript and ShowSingleMessage stop advancing. Spoken lines, pauses and
    /// "with Fade(" commands set it; PauseScript or other code clears it.
    /// </summary>
    public bool waitForUserInput;
    public bool pausedByScript;
    /// <summary>
    /// Set at dialogue start when the current screen name contains BookScreen or Debug Panel. "$
    /// scene_..." commands then leave nextScene alone, and HideDialogue just re-shows the current
    /// screen.
    /// </summary>
    public bool ignoreNextScene;

    public DialoguePanelController dpc;

    /// <summary>
    /// Root object of the scene prefab now shown; dialogueScreen is its DialogueScreen component.
    /// </summary>
    private GameObject dialogueScene;
    public DialogueScreen dialogueScreen;

    /// <summary>
    /// Screen chosen by a "$ scene_..." command; HideDialogue opens it after the dialogue ends and
    /// then clears it.
    /// </summary>
    private GameObject nextScene;
    private bool nextSceneNoTransition;

    /// <summary>
    /// When set, the lower panel's next button acts as a skip button, and skippedByButton ends
    /// ProceedScript's loop; HideDialogue resets both.
    /// </summary>
    public bool showSkipButton;
    public bool skippedByButton;

    /// <summary>
    /// Script split on CRLF, with leading whitespace trimmed by GetMarkersFromScript; the indexes
    /// stored in labels point into this array.
    /// </summary>
    private string[] scriptLines;

    /// <summary>
    /// Value substituted for a %number( tag in spoken lines; set at the start of each
    /// StartDialogueCoroutine call.
    /// </summary>
    public int numberToShow;

    /// <summary>
    /// When set, HideDialogue reopens the inventory once and clears the flag.
    /// </summary>
    public bool restoreInventory;

    /// <summary>
    /// Ambient clip captured when a dialogue starts and replayed by HideDialogue.
    /// </summary>
    private AudioClip prevAmbient;

    /// <summary>
    /// The first instance created becomes this static reference; Awake destroys later copies.
    /// </summary>
    public static DialogueManager instance = null;
    public static bool IsDialogueActive { get { return dialogueActive; } }
    /// <summary>
    /// True from dialogue start until HideDialogue, or for the span of ShowSingleMessage.
    /// </summary>
    private static bool dialogueActive;

    /// <summary>
    /// Maps a label name to the index of the first line after its "label" line; for example, "label
    /// intro" at index 10 gives intro -&gt; 11.
    /// </summary>
    public Dictionary<string, int> labels = new Dictionary<string, int>();
    /// <summary>
    /// Maps an enum name to the quoted items listed under it; %random( tags draw from these lists.
    /// </summary>
    public Dictionary<string, List<string>> enums = new Dictionary<string, List<string>>();

    // Use this for initialization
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

        // Keeps the object, along with its parsed script, across Unity scene loads.
        DontDestroyOnLoad(gameObject);
        ReloadScript();
        AddCharacters();
    }

    /// <summary>
    /// Registers the single character with id sl and its emotions. Each AddEmotion call takes an
    /// emotion name followed by six part names, with string.Empty where no name is given.
    /// </summary>
    void AddCharacters()
    {
        characters.Add(new GameCharacter(sl, "Славя"));

        // Looks the character up by id so the emotion calls below target the entry just added.
        int index = characters.FindIndex(x => x.id == sl);

        //Стандартный
        characters[index].AddEmotion("normal", "body", "hands1", "br1", "gl1", "ro1", string.Empty);

        //Счастлива
        characters[index].AddEmotion("smile", "body", "hands1", "br1", "gl2", "ro2", string.Empty);

        //Довольна
        characters[index].AddEmotion("smile2", "body", "hands1", "br1", "gl3", "ro3", string.Empty);

        //В замешательстве
        characters[index].AddEmotion("confused", "body", "hands1", "br3", "gl2", "ro4", string.Empty);

        //Изучает
        characters[index].AddEmotion("study", "body", "hands2", "br1", "gl4", "ro3", string.Empty);

        //Влюблена
        characters[index].AddEmotion("lovely", "body", "hands3", "br1", "gl5", "ro6", "blush");

        //Недовольна
        characters[index].AddEmotion("unhappy", "body", "hands3", "br4", "gl4", "ro7", string.Empty);

        //Заговорщически подмигивает
        characters[index].AddEmotion("winking", "body", "hands2", "br2", "gl6", "ro6", string.Empty);

        //Сосредоточена
        characters[index].AddEmotion("serious", "body", "hands1", "br2", "gl1", "ro8", string.Empty);

        //Удивлена
        characters[index].AddEmotion("surprised", "body", "hands3", "br5", "gl7", "ro8", string.Empty);

        //Измождена
        characters[index].AddEmotion("tired", "body", "hands1", "br4", "gl4", "ro7", string.Empty);

        //Смеётся
        characters[index].AddEmotion("laughs", "body", "hands1", "br1", "gl5", "ro6", string.Empty);

        //Плюмс
        characters[index].AddEmotion
            (
                "sboom",
                "sboom"
                 , string.Empty
                 , string.Empty
                 , string.Empty
                 , string.Empty
                 , string.Empty
             );

        //Славонюня
        characters[index].AddEmotion
            (
                 "hslavya",
                 "hslavya"
                 , string.Empty
                 , string.Empty
                 , string.Empty
                 , string.Empty
                 , string.Empty
             );
    }

    /// <summary>
    /// Loads Texts/script_&lt;language&gt; for LanguageManager's loaded language and rebuilds
    /// labels and enums, so label indexes always refer to the text now loaded.
    /// </summary>
    public void ReloadScript()
    {
        scriptLines = null;
        scriptText = Resources.Load<TextAsset>(string.Format("Texts/script_{0}", LanguageManager.Instance.LoadedLanguage));
        // Splits only on CRLF; a file saved with bare LF line endings would stay one line, and no
        // label would be found.
        scriptLines = scriptText.text.Split(new[] { "\r\n" }, StringSplitOptions.None);
        GetMarkersFromScript();
    }

    /// <summary>
    /// Shows only the single line right after the label, with its tags expanded, then waits until
    /// waitForUserInput is cleared and hides the panel. It runs no commands and touches no widgets,
    /// sound or scenes.
    /// </summary>
    public IEnumerator ShowSingleMessage(string label)
    {
        // Найти позицию этой label в скрипте
        int labelValue;
        if (!labels.TryGetValue(label, out labelValue))
        {
            Debug.LogError("Label " + label + " not found in the script.");
            yield break;
        }

        yield return null;

        Debug.Log("ShowSingleMessage");
        dialogueActive = true;
        dialoguePanel.gameObject.SetActive(true);
        dialoguePanel.blocksRaycasts = true;

        HomeScreenController.ResetHighlights();

        // labelValue already points at the line after the label, so the quoted text of the block's
        // first line is what gets shown.
        string str = GetStringFromQuotes(scriptLines[labelValue]);
        str = ReplaceTagsWithText(str);

        dialogueBox.gameObject.SetActive(true);
        dialogueText.text = str;

        waitForUserInput = true;

        // Polls once per frame; the message stays up until some code clears waitForUserInput.
        while (waitForUserInput)
        {
            yield return new WaitForEndOfFrame();
        }
        waitForUserInput = false;

        // Скрыть диалог по завершению процедуры
        dialogueBox.gameObject.SetActive(false);
        dialoguePanel.blocksRaycasts = false;
        dialoguePanel.gameObject.SetActive(false);
        dialogueActive = false;
    }

    /// <summary>
    /// Forwards to the four-argument version with hideWidgets false, passing the number that
    /// %number( tags will show.
    /// </summary>
    public IEnumerator StartDialogueCoroutine(string label, bool disableWidgets, int numberToInsert)
    {
        yield return StartCoroutine(StartDialogueCoroutine(label, false, disableWidgets, numberToInsert));
    }

    /// <summary>
    /// Forwards with hideWidgets false and numberToInsert 0; widgets are disabled unless told
    /// otherwise.
    /// </summary>
    public IEnumerator StartDialogueCoroutine(string label, bool disableWidgets = true)
    {
        yield return StartCoroutine(StartDialogueCoroutine(label, false, disableWidgets, 0));
    }

    /// <summary>
    /// Prepares the UI, then runs the block under the label through ProceedScript. Because it
    /// yields on that nested coroutine, a caller yielding on this one waits for the whole dialogue.
    /// </summary>
    public IEnumerator StartDialogueCoroutine(string label, bool hideWidgets, bool disableWidgets, int numberToInsert = 0)
    {
        // Stored first so ReplaceTagsWithText can format this value for %number( tags in this
        // dialogue.
        numberToShow = numberToInsert;

        // Найти позицию этой label в скрипте
        int labelValue;
        // An unknown label logs an error and ends the coroutine before any UI state changes.
        if (!labels.TryGetValue(label, out labelValue))
        {
            Debug.LogError("Label " + label + " not found in the script.");
            yield break;
        }

        if (disableWidgets)
        {
            ScreenManager.instance.DisableWidgets();
        }

        if (hideWidgets)
        {
            ScreenManager.instance.HideWidgets();
        }

        // Waits out a running screen fade so the dialogue panel is not shown mid-transition.
        while (ScreenManager.IsFading)
        {
            // Ждём пока сменится экран
            yield return null;
        }

        // Reset per dialogue so a previous run's screen-change settings do not carry over.
        ignoreNextScene = false;
        nextSceneNoTransition = false;

        if (ScreenManager.instance.CurrentScreenName.Contains("BookScreen") || ScreenManager.instance.CurrentScreenName.Contains("Debug Panel"))
        {
            ignoreNextScene = true;
        }

        // Запомним предыдущий фоновый звук
        prevAmbient = SoundManager.instance.ambientSource.clip;

        dialogueActive = true;
        dialoguePanel.gameObject.SetActive(true);
        dialoguePanel.blocksRaycasts = true;

        HomeScreenController.ResetHighlights();
        GameManager.instance.ResetLowerHintText();

        if (showSkipButton)
        {
            ShowSkipButton();
        }

        if (Inventory.Instance.inventoryOpen)
        {
            Inventory.Instance.HideInventory(true);
        }

        // Finishes only after ProceedScript has called HideDialogue.
        yield return StartCoroutine(ProceedScript(labelValue));
    }

    /// <summary>
    /// Reuses the lower widget panel as a skip control: only its next button stays visible,
    /// relabelled with the localized skip text. Widgets are re-enabled so the button can be pressed
    /// even after disableWidgets.
    /// </summary>
    private void ShowSkipButton()
    {
        Transform lwp = GameManager.instance.lowerWidgetPanel;
        LowerWidget lw = lwp.GetComponent<LowerWidget>();
        lw.prevButton.gameObject.SetActive(false);
        lw.closeButton.gameObject.SetActive(false);
        lw.nextButton.gameObject.SetActive(true);
        lw.nextButton.enabled = true;
        lw.nextText.text = LanguageManager.Instance.GetTextValue("Herbalist.Dialogue.Skip");

        lwp.gameObject.SetActive(true);

        ScreenManager.instance.EnableWidgets();
    }

    /// <summary>
    /// Restores the next button's localized label and disables widgets again; the panel's
    /// visibility is left as it is.
    /// </summary>
    private void HideSkipButton()
    {
        Transform lwp = GameManager.instance.lowerWidgetPanel;
        LowerWidget lw = lwp.GetComponent<LowerWidget>();
        lw.nextText.text = LanguageManager.Instance.GetTextValue("Herbalist.Button.ForestNext");

        ScreenManager.instance.DisableWidgets();
    }

    /// <summary>
    /// Interprets the script from labelValue onward. Each pass does one of three things: waits a
    /// frame (while input is awaited, a scene dissolve runs or dpc is dimming), skips a comment or
    /// blank line, or executes one line and moves on.
    /// </summary>
    IEnumerator ProceedScript(int labelValue)
    {
        // The loop's exit test checks the line just executed. Starting at the label's next line L,
        // it first tests the label line L-1; after running line k it tests line k. So a "return"
        // line is itself handed to HandleDialogueString, which ignores it, and the loop stops on
        // the next pass.
        yield return null;

        // Начать прочтение следующих мест, пока не встретится команда return
        while ((scriptLines[labelValue - 1] != "return") && !skippedByButton)
        {
            if (waitForUserInput)
            {
                yield return new WaitForEndOfFrame();
            }
            else if ((dialogueScreen != null) && dialogueScreen.dissolveInProgress)
            {
                yield return new WaitForEndOfFrame();
            }
            else if ((dpc != null) && dpc.dimInProgress)
            {
                yield return new WaitForEndOfFrame();
            }
            else if (scriptLines[labelValue].StartsWith("#") || scriptLines[labelValue] == string.Empty)
            {
                labelValue += 1;
            }
            else
            {
                // Commands return false, and the next line runs in the same frame without
                // yielding; spoken text, pause and "with Fade(" return true, so the loop waits.
                waitForUserInput = HandleDialogueString(labelValue);
                labelValue += 1;
            }
        }

        // Reached both on a normal end and when skippedByButton is set.
        HideDialogue();
    }

    public void HideDialogueBox()
    {
        dialogueBox.gameObject.SetActive(false);
    }

    public void ShowDialogueBox()
    {
        dialogueBox.gameObject.SetActive(true);
    }

    /// <summary>
    /// Tears the dialogue down in a fixed order: skip button, characters, CG objects, sound, fader
    /// and panel, then the inventory if requested. Last, it opens the pending screen or re-shows
    /// the current one.
    /// </summary>
    public void HideDialogue()
    {
        if (showSkipButton)
        {
            showSkipButton = false;
            skippedByButton = false;

            HideSkipButton();
        }

        HideAllCharacters();

        // Destroys every active object tagged CG in the scene.
        GameObject[] cgs = GameObject.FindGameObjectsWithTag("CG");
        foreach (GameObject go in cgs)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }

        // Вернём предыдущий фоновый звук
        SoundManager.instance.StopAmbient2();
        // In-game music restarts and the saved ambient clip resumes after the secondary ambience
        // has been stopped.
        SoundManager.instance.PlayIngameMusic();
        SoundManager.instance.PlayAmbient(prevAmbient);
        faderPanel.SetActive(false);

        // Скрыть диалог по завершению процедуры
        dialogueBox.gameObject.SetActive(false);
        dialoguePanel.blocksRaycasts = false;
        dialoguePanel.gameObject.SetActive(false);
        dialogueActive = false;

        if (restoreInventory)
        {
            restoreInventory = false;
            Inventory.Instance.ShowInventory(Inventory.Instance.inventoryType, true);
        }

        // Если диалог завершен, и есть экран перехода
        if ((nextScene != null) && (!ignoreNextScene))
        {
            // nextScene is cleared after opening, so a later dialogue without a scene command does
            // not reopen it.
            ScreenManager.instance.OpenScreen(nextScene, nextSceneNoTransition);
            nextSceneNoTransition = false;
            nextScene = null;
        }
        else
        {
            ScreenManager.instance.ShowCurrent();
        }
    }

    /// <summary>
    /// Removes each visible character's controller and clears its reference, so the next "show"
    /// instantiates a fresh prefab.
    /// </summary>
    public void HideAllCharacters()
    {
        foreach (GameCharacter c in characters)
        {
            if (c.visible)
            {
                c.visible = false;
                c.gcc.RemoveCharacter();
                c.gcc = null;
            }
        }
    }

    /// <summary>
    /// Trims leading whitespace in place on each line it visits, so commands may be indented, then
    /// indexes labels and enums. A duplicate label or enum name makes Dictionary.Add throw.
    /// </summary>
    void GetMarkersFromScript()
    {
        labels.Clear();
        enums.Clear();

        for (int i = 0; i < scriptLines.Length; i++)
        {
            scriptLines[i] = scriptLines[i].TrimStart();
            // The prefix match ignores case; Substring(6) takes everything after "label ".
            if (scriptLines[i].StartsWith("label", StringComparison.OrdinalIgnoreCase))
            {
                labels.Add(scriptLines[i].Substring(6), i + 1);
            }
            else if (scriptLines[i].StartsWith("enum", StringComparison.OrdinalIgnoreCase))
            {
                // Substring(5) skips "enum ". Each following line up to the closing "return"
                // becomes an item, reduced to its quoted text, which is empty if the line has no
                // quotes.
                string key = scriptLines[i].Substring(5);
                List<string> list = new List<string>();
                i += 1;
                // These lines are compared before any trimming, so the closing line must be
                // exactly "return" with no indentation. The outer loop resumes after it, so enum
                // items are never scanned for labels.
                for (; scriptLines[i] != "return"; i++)
                {
                    list.Add(GetStringFromQuotes(scriptLines[i]));
                }

                enums.Add(key, list);
            }
        }
    }

    /// <summary>
    /// Executes one script line and returns true when the script should wait. Prefix tests run in
    /// order and the first match wins, so "scene hide" must stay ahead of the general "scene "
    /// case. A line that matches nothing, including "return", does nothing and returns false.
    /// </summary>
    bool HandleDialogueString(int lineIndex)
    {
        if (scriptLines[lineIndex].StartsWith("play ", StringComparison.OrdinalIgnoreCase))
        {
            float fadeTime = 0;

            // Команда play с указанием времени затухания
            if (scriptLines[lineIndex].Contains(" fadein("))
            {
                // The fade value is the text between the first "(" and the last ")"; for example,
                // play music "theme" fadein(2.5) plays Audio/Music/theme with fadeTime 2.5.
                // Without fadein the value is 0.
                fadeTime = GetFloatFromBrackets(scriptLines[lineIndex]);
            }

            // Each prefix ends in a space, so "play ambience " cannot match a "play ambience2 "
            // line.
            if (scriptLines[lineIndex].StartsWith("play music ", StringComparison.OrdinalIgnoreCase))
            {
                string id = GetStringFromQuotes(scriptLines[lineIndex]);

                SoundManager.instance.PlayMusic(Resources.Load<AudioClip>("Audio/Music/" + id), fadeTime);
            }
            else if (scriptLines[lineIndex].StartsWith("play ambience ", StringComparison.OrdinalIgnoreCase))
            {
                string id = GetStringFromQuotes(scriptLines[lineIndex]);

                SoundManager.instance.PlayAmbient(Resources.Load<AudioClip>("Audio/Ambience/" + id), fadeTime);
            }
            else if (scriptLines[lineIndex].StartsWith("play ambience2 ", StringComparison.OrdinalIgnoreCase))
            {
                string id = GetStringFromQuotes(scriptLines[lineIndex]);

                SoundManager.instance.PlayAmbient2(Resources.Load<AudioClip>("Audio/Ambience/" + id), fadeTime);
            }
            else if (scriptLines[lineIndex].StartsWith("play sound ", StringComparison.OrdinalIgnoreCase))
            {
                string id = GetStringFromQuotes(scriptLines[lineIndex]);

                // Sound effects take no fade time.
                SoundManager.instance.PlaySingle(Resources.Load<AudioClip>("Audio/Sfx/Events/" + id));
            }
        }
        else if (scriptLines[lineIndex].StartsWith("stop ", StringComparison.OrdinalIgnoreCase))
        {
            float fadeTime = 0;

            // Команда stop с указанием времени затухания
            if (scriptLines[lineIndex].Contains(" fadeout("))
            {
                // The fadeout( value is parsed the same way and defaults to 0.
                fadeTime = GetFloatFromBrackets(scriptLines[lineIndex]);
            }

            if (scriptLines[lineIndex].StartsWith("stop music ", StringComparison.OrdinalIgnoreCase))
            {
                SoundManager.instance.StopMusic(fadeTime);
            }
            else if (scriptLines[lineIndex].StartsWith("stop ambience ", StringComparison.OrdinalIgnoreCase))
            {
                SoundManager.instance.StopAmbient(fadeTime);
            }
            else if (scriptLines[lineIndex].StartsWith("stop ambience2 ", StringComparison.OrdinalIgnoreCase))
            {
                SoundManager.instance.StopAmbient2(fadeTime);
            }
        }
        else if (scriptLines[lineIndex].StartsWith("show ", StringComparison.OrdinalIgnoreCase))
        {
            // Разобрать строку: персонаж с эмоцией в указанном месте
            string[] words = scriptLines[lineIndex].Split(new[] { " " }, StringSplitOptions.None);
            // For example, "show sl smile at mright" splits on single spaces into id sl, emotion
            // smile, position Right and mirrored. With no "at" clause the character goes Left,
            // unmirrored. A double space yields an empty word and shifts these positions.
            string charStr = string.Empty;
            string emoStr = string.Empty;
            CharacterPos charPos = CharacterPos.Left;
            bool mirrored = false;

            if (words.Length > 1)
            {
                charStr = words[1];
            }
            if (words.Length > 2)
            {
                emoStr = words[2];
            }
            // " at left" cannot match an "at mleft" clause, because that text has an m right after
            // "at ".
            if (scriptLines[lineIndex].Contains(" at left"))
            {
                charPos = CharacterPos.Left;
            }
            else if (scriptLines[lineIndex].Contains(" at center"))
            {
                charPos = CharacterPos.Center;
            }
            else if (scriptLines[lineIndex].Contains(" at right"))
            {
                charPos = CharacterPos.Right;
            }
            else if (scriptLines[lineIndex].Contains(" at mleft"))
            {
                mirrored = true;
                charPos = CharacterPos.Left;
            }
            else if (scriptLines[lineIndex].Contains(" at mcenter"))
            {
                mirrored = true;
                charPos = CharacterPos.Center;
            }
            else if (scriptLines[lineIndex].Contains(" at mright"))
            {
                mirrored = true;
                charPos = CharacterPos.Right;
            }

            if (charStr.Length > 0)
            {
                ShowCharacter(charStr, emoStr, charPos, mirrored);
            }
            else
            {
                Debug.LogError("Script string number " + lineIndex + " with text '" + scriptLines[lineIndex] + "' does not contain character id.");
            }
        }
        else if (scriptLines[lineIndex].StartsWith("hide ", StringComparison.OrdinalIgnoreCase))
        {
            // Only the second word is used; "hide sl" removes that character's controller.
            string[] words = scriptLines[lineIndex].Split(new[] { " " }, StringSplitOptions.None);
            string charStr = string.Empty;

            if (words.Length > 1)
            {
                charStr = words[1];
            }

            if (charStr.Length > 0)
            {
                HideCharacter(charStr);
            }
            else
            {
                Debug.LogError("Script string number " + lineIndex + " with text '" + scriptLines[lineIndex] + "' does not contain character id.");
            }
        }
        else if (scriptLines[lineIndex].StartsWith("scene hide", StringComparison.OrdinalIgnoreCase))
        {
            // For example, "scene hide with Dissolve(0.8)" hides the current dialogue screen over
            // 0.8; with no Dissolve clause the scene root is destroyed at once.
            float dissolveTime = 0;

            if (scriptLines[lineIndex].Contains(" with Dissolve("))
            {
                dissolveTime = GetFloatFromBrackets(scriptLines[lineIndex]);
            }

            HideScene(dissolveTime);
        }
        else if (scriptLines[lineIndex].StartsWith("scene ", StringComparison.OrdinalIgnoreCase))
        {
            // Разобрать строку: генерация сцены
            string[] words = scriptLines[lineIndex].Split(new[] { " " }, StringSplitOptions.None);
            // For example, "scene room with Fade(1.5)" loads prefab room under a black fader that
            // lifts over 1.5. "with Dissolve(" instead hands the previous scene to the new screen,
            // and with neither clause the scene shows straight away.
            string sceneStr = string.Empty;
            float dissolveTime = 0;
            float fadeTime = 0;

            if (words.Length > 1)
            {
                sceneStr = words[1];
            }
            if (scriptLines[lineIndex].Contains(" with Dissolve("))
            {
                dissolveTime = GetFloatFromBrackets(scriptLines[lineIndex]);
            }
            if (scriptLines[lineIndex].Contains(" with Fade("))
            {
                fadeTime = GetFloatFromBrackets(scriptLines[lineIndex]);
            }

            if (sceneStr.Length > 0)
            {
                if (scriptLines[lineIndex].Contains(" with Fade("))
                {
                    ShowSceneWithFade(sceneStr, fadeTime);
                }
                else
                {
                    ShowScene(sceneStr, dissolveTime);
                }
            }
            else
            {
                Debug.LogError("Script string number " + lineIndex + " with text '" + scriptLines[lineIndex] + "' does not contain scene id.");
            }
        }
        else if (scriptLines[lineIndex].StartsWith("animate scene", StringComparison.OrdinalIgnoreCase))
        {
            // The quoted text on the line is passed to the current dialogue screen as an animation
            // tag.
            AnimateScene(scriptLines[lineIndex]);
        }
        else if (scriptLines[lineIndex].StartsWith("pause(", StringComparison.OrdinalIgnoreCase))
        {
            // For example, "pause(1.5)" hides the text box and holds the script for about 1.5
            // unless waitForUserInput is cleared sooner.
            float pauseTime = GetFloatFromBrackets(scriptLines[lineIndex]);

            StartCoroutine(PauseScript(pauseTime));
            return true;
        }
        else if (scriptLines[lineIndex].StartsWith("with Fade(", StringComparison.OrdinalIgnoreCase))
        {
            faderPanel.SetActive(true);

            // For example, "with Fade(0.5, 1, 0.5, #FF8000)" loses its spaces and splits into
            // fade-in 0.5, hold 1 and fade-out 0.5, plus a colour whose hex pairs give r 1, g
            // 128/255 and b 0. All four values are required, the colour as # plus six hex digits.
            // The command returns true, so the script waits.
            string str = GetStringFromBrackets(scriptLines[lineIndex]);
            str = str.Replace(" ", string.Empty);

            string[] fadeValues = str.Split(new[] { "," }, StringSplitOptions.None);

            float fadeInTime = float.Parse(fadeValues[0], CultureInfo.InvariantCulture);
            float fadeWaitTime = float.Parse(fadeValues[1], CultureInfo.InvariantCulture);
            float fadeOutTime = float.Parse(fadeValues[2], CultureInfo.InvariantCulture);
            float r = (int.Parse(fadeValues[3].Substring(1, 2), NumberStyles.HexNumber)) / 255.0f;
            float g = (int.Parse(fadeValues[3].Substring(3, 2), NumberStyles.HexNumber)) / 255.0f;
            float b = (int.Parse(fadeValues[3].Substring(5, 2), NumberStyles.HexNumber)) / 255.0f;

            Color colorToFadeTo = new Color(r, g, b, 0.0f);
            faderPanel.GetComponent<DialoguePanelController>().FadeScreen(fadeInTime, fadeWaitTime, fadeOutTime, colorToFadeTo);

            return true;
        }
        else if (scriptLines[lineIndex].StartsWith("blink element", StringComparison.OrdinalIgnoreCase))
        {
            // Substring(14) drops "blink element " along with its trailing space, and the rest
            // names the element. dialogueScreen must already be set by an earlier scene command.
            string el = scriptLines[lineIndex].Substring(14);

            HomeDialogueScreen hds = dialogueScreen.GetComponent<HomeDialogueScreen>();
            if (hds != null)
            {
                hds.BlinkElement(el);
            }
        }
        else if (scriptLines[lineIndex].StartsWith("unblink element", StringComparison.OrdinalIgnoreCase))
        {
            // The same rule applies with the 16 characters of "unblink element ".
            string el = scriptLines[lineIndex].Substring(16);

            HomeDialogueScreen hds = dialogueScreen.GetComponent<HomeDialogueScreen>();
            if (hds != null)
            {
                hds.StopBlinkElement(el);
            }
        }
        else if (scriptLines[lineIndex].StartsWith("$ set_flag(", StringComparison.OrdinalIgnoreCase))
        {
            // The flag name is the quoted text; for example, $ set_flag("met") sets met.
            string flag = GetStringFromQuotes(scriptLines[lineIndex]);
            GameData.SetFlag(flag);
        }
        else if (scriptLines[lineIndex].StartsWith("$ reset_flag(", StringComparison.OrdinalIgnoreCase))
        {
            string flag = GetStringFromQuotes(scriptLines[lineIndex]);
            GameData.ResetFlag(flag);
        }
        else if (scriptLines[lineIndex].StartsWith("$ scene_forest()", StringComparison.OrdinalIgnoreCase))
        {
            // These commands only record the target; HideDialogue opens it when the dialogue ends.
            if (!ignoreNextScene)
            {
                nextScene = GameManager.instance.forestObject;
            }
        }
        else if (scriptLines[lineIndex].StartsWith("$ scene_craft()", StringComparison.OrdinalIgnoreCase))
        {
            if (!ignoreNextScene)
            {
                nextScene = GameManager.instance.craftObject;
            }
        }
        else if (scriptLines[lineIndex].StartsWith("$ scene_home()", StringComparison.OrdinalIgnoreCase))
        {
            if (!ignoreNextScene)
            {
                nextScene = GameManager.instance.homeScreenObject;
            }
        }
        else if (scriptLines[lineIndex].StartsWith("$ scene_home(immediate)", StringComparison.OrdinalIgnoreCase))
        {
            // Opens home without a transition. "$ scene_home()" does not match this line, because
            // that prefix ends in ")".
            if (!ignoreNextScene)
            {
                nextScene = GameManager.instance.homeScreenObject;
                nextSceneNoTransition = true;
            }
        }
        else if (scriptLines[lineIndex].StartsWith("\"", StringComparison.OrdinalIgnoreCase))
        {
            // A line starting with a quote is spoken text: its tags are expanded, the box is
            // shown, and true is returned so the script waits for input.
            string str = GetStringFromQuotes(scriptLines[lineIndex]);
            str = ReplaceTagsWithText(str);

            dialogueBox.gameObject.SetActive(true);
            dialogueText.text = str;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the text box, sets waitForUserInput, then counts Time.deltaTime down once per frame;
    /// 1.5 at 60 fps ends after about 90 frames. It ends early if the flag is cleared elsewhere,
    /// and it leaves the flag false on exit.
    /// </summary>
    IEnumerator PauseScript(float pauseTime)
    {
        dialogueBox.gameObject.SetActive(false);

        waitForUserInput = true;
        float timeLeft = pauseTime;
        while (timeLeft > 0 && waitForUserInput)
        {
            timeLeft -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        waitForUserInput = false;
        yield return null;
    }

    /// <summary>
    /// Replaces every %random(name) with a random item from that enum. string.Replace swaps all
    /// identical copies at once, so "%random(a) and %random(a)" gets the same item twice. Each tag
    /// needs a closing ")".
    /// </summary>
    string ReplaceTagsWithText(string text)
    {
        while (text.Contains("%random("))
        {
            int startIndex = text.IndexOf("%random(", StringComparison.OrdinalIgnoreCase);
            int endPos = text.IndexOf(")", startIndex, StringComparison.OrdinalIgnoreCase);

            int startSubstrIndex = text.IndexOf("(", startIndex, StringComparison.OrdinalIgnoreCase) + 1;

            // For example, in "Hi %random(names)!" toDelete is %random(names) and toInsert is
            // names.
            string toDelete = text.Substring(startIndex, endPos - startIndex + 1);
            string toInsert = text.Substring(startSubstrIndex, endPos - startSubstrIndex);

            text = text.Replace(toDelete, GetRandomEnumItem(toInsert));
        }
        // Only the first %number( tag is looked up; Replace then swaps every identical copy for
        // numberToShow as formatted by GetCoinsCounter.
        if (text.Contains("%number("))
        {
            int startIndex = text.IndexOf("%number(", StringComparison.OrdinalIgnoreCase);
            int endPos = text.IndexOf(")", startIndex, StringComparison.OrdinalIgnoreCase);

            string toDelete = text.Substring(startIndex, endPos - startIndex + 1);

            text = text.Replace(toDelete, LanguageManagerOld.GetCoinsCounter(numberToShow));
        }

        return text;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so indexes run from 0 to Count-1,
    /// and the enum must have at least one item. An unknown name logs an error and returns an empty
    /// string.
    /// </summary>
    public string GetRandomEnumItem(string enumName)
    {
        string str = string.Empty;
        List<string> items = new List<string>();
        if (enums.TryGetValue(enumName, out items))
        {
            int index = UnityEngine.Random.Range(0, items.Count);
            str = items[index];
        }
        else
        {
            Debug.LogError(enumName + " not found in the script.");
        }
        return str;
    }

    /// <summary>
    /// Returns the text between the first and last double quote, so inner quotes are kept; a line
    /// with fewer than two quotes gives an empty string.
    /// </summary>
    private static string GetStringFromQuotes(string str)
    {
        int quotePos1 = str.IndexOf("\"", StringComparison.OrdinalIgnoreCase);
        int quotePos2 = str.LastIndexOf("\"", StringComparison.OrdinalIgnoreCase);
        if (quotePos1 >= 0 && quotePos2 >= 1 && quotePos1 != quotePos2)
        {
            // Найдено две кавычки в строке, достать строку в между ними
            return str.Substring(quotePos1 + 1, quotePos2 - quotePos1 - 1);
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same rule with the first "(" and the last ")"; for example, "with Fade(1, 2)" gives
    /// "1, 2".
    /// </summary>
    private static string GetStringFromBrackets(string str)
    {
        int quotePos1 = str.IndexOf("(", StringComparison.OrdinalIgnoreCase);
        int quotePos2 = str.LastIndexOf(")", StringComparison.OrdinalIgnoreCase);
        if (quotePos1 >= 0 && quotePos2 >= 1 && quotePos1 != quotePos2)
        {
            // Найдены две скобки в строке, достать строку между ними
            return str.Substring(quotePos1 + 1, quotePos2 - quotePos1 - 1);
        }

        return string.Empty;
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads as one half whatever the device locale.
    /// Non-numeric text throws FormatException; a line with no brackets gives 0.
    /// </summary>
    private static float GetFloatFromBrackets(string str)
    {
        int quotePos1 = str.IndexOf("(", StringComparison.OrdinalIgnoreCase);
        int quotePos2 = str.LastIndexOf(")", StringComparison.OrdinalIgnoreCase);
        if (quotePos1 >= 0 && quotePos2 >= 1 && quotePos1 != quotePos2)
        {
            // Найдены две скобки в строке, достать строку между ними
            string subStr = str.Substring(quotePos1 + 1, quotePos2 - quotePos1 - 1);
            return float.Parse(subStr, CultureInfo.InvariantCulture);
        }

        return 0;
    }

    /// <summary>
    /// A character's first show instantiates characterPrefab and links its controller; later shows
    /// on a visible character only change emotion and position. An unknown id logs an error.
    /// </summary>
    void ShowCharacter(string characterId, string characterEmo, CharacterPos characterPos, bool mirrored)
    {
        int index = characters.FindIndex(x => x.id == characterId);
        if (index >= 0)
        {
            if (!characters[index].visible)
            {
                characters[index].visible = true;

                GameObject go = Instantiate(characterPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                GameCharacterController gcc = go.GetComponent<GameCharacterController>();
                gcc.SetCharacter(characters[index]);
                gcc.SetEmo(characterEmo);
                gcc.SetPos(characterPos, mirrored);

                characters[index].gcc = gcc;
            }
            else
            {
                characters[index].gcc.SetEmo(characterEmo);

                characters[index].gcc.SetPos(characterPos, mirrored);
            }
        }
        else
        {
            Debug.LogError("Character " + characterId + " not found.");
        }
    }

    /// <summary>
    /// Hiding a character that is already hidden only logs a message.
    /// </summary>
    void HideCharacter(string characterId)
    {
        int index = characters.FindIndex(x => x.id == characterId);
        if (index >= 0)
        {
            if (characters[index].visible)
            {
                characters[index].visible = false;
                characters[index].gcc.RemoveCharacter();
                characters[index].gcc = null;
            }
            else
            {
                Debug.Log("Character " + characters[index].id + " already hidden.");
            }
        }
        else
        {
            Debug.LogError("Character " + characterId + " not found.");
        }
    }

    void MoveCharacter(string characterId, CharacterPos pos)
    {
        int index = characters.FindIndex(x => x.id == characterId);
        if (index >= 0)
        {
            if (characters[index].visible)
            {
            }
            else
            {
                Debug.Log("Character " + characters[index].id + " is hidden.");
            }
        }
        else
        {
            Debug.LogError("Character " + characterId + " not found.");
        }
    }

    /// <summary>
    /// Loads the prefab named sceneId from Resources and shows it. "black" hides the current screen
    /// and hides the dialogue screen over dissolveTime; "blackoverlay" hides the screen and the
    /// text box and fades the fader panel to black. Both do nothing if no scene has been shown yet.
    /// </summary>
    void ShowScene(string sceneId, float dissolveTime)
    {
        if (sceneId == "black")
        {
            if (dialogueScene != null)
            {
                ScreenManager.instance.HideCurrent();
                dialogueScreen.HideScreen(dissolveTime);
            }

            return;
        }

        if (sceneId == "blackoverlay")
        {
            if (dialogueScene != null)
            {
                ScreenManager.instance.HideCurrent();
                dialogueBox.gameObject.SetActive(false);
                faderPanel.SetActive(true);
                faderPanel.GetComponent<DialoguePanelController>().FadeToColor(dissolveTime, Color.black);
            }

            return;
        }

        // Порядок перемещений между экранами: dissolve и только тогда новая сцена
        faderPanel.SetActive(false);
        var tmpScene = Resources.Load<GameObject>(sceneId);

        GameObject go = Instantiate(tmpScene, Vector3.zero, Quaternion.identity) as GameObject;
        dialogueScreen = go.GetComponent<DialogueScreen>();

        // Either way the new screen receives the previous scene root before dialogueScene is
        // overwritten below.
        if (dissolveTime != 0.0f)
        {
            StartCoroutine(dialogueScreen.ShowScreen(dialogueScene, dissolveTime));
        }
        else
        {
            dialogueScreen.ShowScreen(dialogueScene);
        }

        dialogueScene = go;
    }

    void AnimateScene(string scriptString)
    {
        string targetTag = GetStringFromQuotes(scriptString);
        dialogueScreen.AnimateScreen(targetTag);
    }

    /// <summary>
    /// Shows the new scene at once beneath the fader, then lifts the black panel over fadeTime; the
    /// previous scene root is not handed over.
    /// </summary>
    void ShowSceneWithFade(string sceneId, float fadeTime)
    {
        var tmpScene = Resources.Load<GameObject>(sceneId);

        GameObject go = Instantiate(tmpScene, Vector3.zero, Quaternion.identity) as GameObject;
        dialogueScreen = go.GetComponent<DialogueScreen>();

        dialogueScreen.ShowScreen();
        dialogueScene = go;
        faderPanel.SetActive(true);
        faderPanel.GetComponent<DialoguePanelController>().UnfadeScreen(fadeTime, Color.black);
    }

    /// <summary>
    /// With no dissolve time the scene root is destroyed immediately; otherwise the dialogue screen
    /// hides itself over dissolveTime.
    /// </summary>
    void HideScene(float dissolveTime)
    {
        if (dissolveTime == 0.0f && dialogueScene.gameObject != null)
        {
            Destroy(dialogueScene.gameObject);
        }
        else
        {
            dialogueScreen.HideScreen(dissolveTime);
        }
    }
}
