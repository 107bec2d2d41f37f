/*
 * Runs the game from typed text input. Start resets Engine, registers the scenes and loads Loader,
 * and PlaySplash then steps frames and sends the splash animation's messages until the main menu
 * is up. Execute parses one input, resolves its target with Find, moves the pointer and posts the
 * press, then calls Settle. Settle runs frames until Busy reports nothing moving. It also appends
 * to the shared Moments list, which the caller prints and clears. Describe turns the visible
 * components into text lines, using Reachable and Covered to list only the buttons that a click
 * could reach.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Does the Unity player's part around the scripts: starts the game, plays the splash animation's
// events, turns typed inputs into mouse and key input, runs frames until the screen settles, and
// describes what the screen shows.
public static class Host
{
    /// <summary>Loads the Loader scene (the first one the player starts).</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Loader");
    }

    /// <summary>The splash animation: its LoadMainMenu event, then ShowMainMenu once it got LevelLoaded.</summary>
    public static void PlaySplash()
    {
        // Each wait polls one frame at a time and stops after a fixed count (10 frames here, 100
        // below), so a scene or trigger that never arrives lets the run go on instead of looping
        // forever.
        for (int i = 0; i < 10 && Engine.LoadedScene != "SplashScreen"; i++) { RunFrames(1); }
        GameObject splash = GameObject.Find("SplashScreen");
        // The splash object has run ten more frames of updates by the time each message reaches
        // it.
        RunFrames(10);
        splash.SendMessage("LoadMainMenu");
        // ShowMainMenu is sent once LevelLoaded appears in the Animator's triggers, or after 100
        // frames if it never does.
        for (int i = 0; i < 100 && !splash.GetComponent<Animator>().triggers.Contains("LevelLoaded"); i++) { RunFrames(1); }
        RunFrames(10);
        splash.SendMessage("ShowMainMenu");
        for (int i = 0; i < 100 && Engine.LoadedScene != "MainMenu"; i++) { RunFrames(1); }
        Settle();
    }

    /// <summary>From the Loader to the main menu.</summary>
    public static void Boot()
    {
        Start();
        PlaySplash();
    }

    public static void RunFrames(int count)
    {
        // Stops early once a quit is requested, so no frames run after the game quits, even in
        // Wait and Settle.
        for (int i = 0; i < count && !Engine.QuitRequested; i++) { Engine.RunFrame(); }
    }

    /// <summary>
    /// The frame count is rounded up. With a 0.02 s frame step, 0.5 s gives 25 frames and 0.51 s
    /// gives 25.5, rounded to 26. Zero or negative seconds run no frames.
    /// </summary>
    public static void Wait(float seconds) { RunFrames((int)Math.Ceiling(seconds / Engine.DeltaTime)); }

    /// <summary>What showed while a timed panel (sleep, cat play) was dark, during the last Settle.</summary>
    public static readonly List<string> Moments = new List<string>();

    /// <summary>Runs frames for a second, then while a transition, fade or timed panel is going, and a frame after it
    /// (a dialogue that waited for a fade starts then).</summary>
    public static void Settle()
    {
        // Records the auto-hide panels already described, so each is described once per Settle, at
        // the first frame it is shown with its dimming finished.
        var seen = new HashSet<DimmablePanel>();
        // Runs at least 20 frames, then continues until two idle frames in a row, capped at 620.
        // If frames 31 and 32 are idle after a busy frame 30, idle reaches 2 at i = 32 and the
        // loop stops with 33 frames run.
        for (int i = 0, idle = 0; i < 620 && (i < 20 || idle < 2); i++)
        {
            RunFrames(1);
            // Any busy frame resets the count, so the two idle frames must be consecutive.
            idle = Busy() ? 0 : idle + 1;
            // The list is copied before the loop because Describe runs inside it. seen.Add is
            // false for a panel already described, which filters it out.
            foreach (DimmablePanel panel in Visible<DimmablePanel>().Where(p => p.autoHide && !p.dimInProgress && seen.Add(p)).ToList())
            {
                // Moments is not cleared here, so it keeps growing over Settle calls until the
                // caller clears it.
                Moments.Add(Describe());
            }
        }
    }

    static bool Busy()
    {
        // Before a ScreenManager exists (Loader, splash), nothing counts as busy, so Settle runs
        // just its 20 minimum frames.
        if (ScreenManager.instance == null) { return false; }
        DialogueManager dialogue = DialogueManager.instance;
        // Busy means a screen fade, a music fade, or a visible panel that is dimming, auto-hiding
        // or fading an effect. It also means a dialogue that is active while its box is not yet
        // shown, or a dialogue scene that is still dissolving.
        return ScreenManager.IsFading || SoundManager.instance.fadeInProgress ||
            Visible<DimmablePanel>().Any(p => p.dimInProgress || p.autoHide || p.effectFade) ||
            (DialogueManager.IsDialogueActive && !dialogue.dialogueBox.gameObject.activeInHierarchy) ||
            (dialogue.dialogueScreen != null && dialogue.dialogueScreen.dissolveInProgress);
    }

    /// <summary>Runs one typed input; returns what went wrong, or null.</summary>
    public static string Execute(string line)
    {
        // Splits into at most two parts, so the argument keeps its spaces: "click Start Button"
        // gives the command "click" and the argument "Start Button". A blank line gives an empty
        // command and the usage text.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : string.Empty;
        string argument = words.Length > 1 ? words[1].Trim() : null;
        switch (command)
        {
            case "click":
            case "rclick":
                // A bare "click" only moves the pointer off everything and releases the left
                // button, without pressing anything.
                if (argument == null && command == "click")
                {
                    MovePointer(null);
                    Engine.ReleaseMouse(0);
                    break;
                }
                // Find(null) is null, so "rclick" without a name reports that nothing visible is
                // called ''.
                GameObject target = Find(argument);
                if (target == null) { return "nothing visible is called '" + argument + "'"; }
                // Left is 0 and Right is 1 in InputButton, which is the number ReleaseMouse
                // receives.
                PointerEventData.InputButton button = command == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right;
                // The pointer move is posted before the press, so exit and enter messages come
                // ahead of the click.
                MovePointer(target);
                Engine.ReleaseMouse((int)button);
                // Press runs when the posted event does, and checks at that time whether the
                // target is still active.
                Engine.PostEvent(() => Press(target, button));
                break;
            case "hover":
            case "leave":
                GameObject hovered = Find(argument);
                if (hovered == null) { return "nothing visible is called '" + argument + "'"; }
                // "leave" moves the pointer away only if it is on that object; leaving anything
                // else just settles.
                if (command == "hover") { MovePointer(hovered); }
                else if (Engine.PointerTarget == hovered) { MovePointer(null); }
                break;
            case "key":
                // Case-insensitive, so "key escape" gives KeyCode.Escape. Enum.TryParse also
                // accepts a number, and a missing argument fails.
                if (!Enum.TryParse(argument, true, out KeyCode key)) { return "no key '" + argument + "'"; }
                Engine.PressKey(key);
                break;
            case "wait":
                // Invariant culture reads "0.5" the same on every locale. wait returns without
                // Settle because Wait already ran its frames.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { return "wait takes seconds"; }
                Wait(seconds);
                return null;
            case "quit":
                Engine.Quit();
                break;
            default:
                // An unknown command runs no frames and returns the usage text.
                return "inputs: click [NAME], rclick NAME, hover NAME, leave NAME, key KEY, wait SECONDS, quit";
        }
        // Every accepted input except wait ends here, quit included, and RunFrames then stops at
        // once because a quit is requested.
        Settle();
        return null;
    }

    /// <summary>The visible object of that name (NAME#k: the k-th from 0), or a button with that label.</summary>
    public static GameObject Find(string name)
    {
        if (string.IsNullOrEmpty(name)) { return null; }
        int index = 0;
        // A "#k" suffix picks the k-th match: "Slot#2" looks up "Slot" with index 2. A leading '#'
        // is not treated as a suffix. "Slot#x" fails to parse, so the whole string stays the name
        // and TryParse leaves index at 0.
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) { name = name.Substring(0, hash); }
        // Matches are kept in Engine.LiveObjects order. BaseName lets instantiated copies match by
        // their prefab name.
        List<GameObject> found = Engine.LiveObjects().Where(g => g.activeInHierarchy && BaseName(g) == name).ToList();
        if (found.Count == 0)
        {
            // Button labels are searched only when no object has that name. The index applies to
            // whichever list was used.
            found = Visible<Button>().Where(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == name)
                .Select(b => b.gameObject).ToList();
        }
        // An index past the matches gives null, which is reported as nothing visible.
        return index < found.Count ? found[index] : null;
    }

    static string BaseName(GameObject go) { return go.name.Replace("(Clone)", string.Empty); }

    // The pointer leaves what it was on and enters the target, as the event triggers and mouse messages see it
    static void MovePointer(GameObject target)
    {
        // Moving onto the same object again returns early, so repeated hovers send no messages.
        GameObject old = Engine.PointerTarget;
        if (old == target) { return; }
        // PointerTarget changes at once, while the exit and enter messages are posted. A later
        // "leave" check therefore sees the new target even before they run.
        Engine.PointerTarget = target;
        Engine.PostEvent(() =>
        {
            // An old target that was deactivated in the meantime gets no exit. Inventory slots get
            // SlotDeselected and SlotSelected instead of mouse messages.
            if (old != null && old.activeInHierarchy)
            {
                if (old.GetComponent<InventorySlot>() != null) { old.GetComponent<InventorySlot>().SlotDeselected(); }
                else { Engine.SendMouseMessage(old, "OnMouseExit"); }
            }
            if (target != null)
            {
                if (target.GetComponent<InventorySlot>() != null) { target.GetComponent<InventorySlot>().SlotSelected(); }
                else { Engine.SendMouseMessage(target, "OnMouseOver"); }
            }
        });
    }

    static void Press(GameObject target, PointerEventData.InputButton button)
    {
        // Skips a press whose target was deactivated before the posted event ran.
        if (!target.activeInHierarchy) { return; }
        Button uiButton = target.GetComponent<Button>();
        IPointerClickHandler handler = target.GetComponent<IPointerClickHandler>();
        if (uiButton != null || handler != null)
        {
            // UI targets are clicked only when reachable. Other objects get the mouse-message
            // sequence without that check, and only for the left button, so a right click on them
            // does nothing.
            if (!Reachable(target)) { return; }
            // onClick fires only for a left click on an enabled, interactable button. The pointer
            // handler gets both buttons.
            if (uiButton != null && button == PointerEventData.InputButton.Left && uiButton.enabled && uiButton.interactable) { uiButton.onClick.Invoke(); }
            if (handler != null) { handler.OnPointerClick(new PointerEventData(EventSystem.current) { button = button }); }
        }
        else if (button == PointerEventData.InputButton.Left)
        {
            Engine.SendMouseMessage(target, "OnMouseOver");
            Engine.SendMouseMessage(target, "OnMouseDown");
            Engine.SendMouseMessage(target, "OnMouseUp");
        }
    }

    // UI input passes through canvas groups that are interactable and block raycasts, and is not under an open full-screen panel
    static bool Reachable(GameObject target)
    {
        // Walks from the target up to the root. Any CanvasGroup on the way that is not
        // interactable or does not block raycasts makes the target unreachable.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts)) { return false; }
        }
        return !Covered(target);
    }

    // The main canvas draws its children in order over the screens' own canvases, as the raycaster sees them
    static bool Covered(GameObject target)
    {
        // Without an active object named "Canvas", nothing counts as covered.
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null) { return false; }
        Transform top = target.transform;
        // top becomes the target's ancestor that is a direct child of Canvas. For a target outside
        // Canvas it ends at the root, and below starts true, so any active panel under Canvas
        // covers it.
        while (top.parent != null && top.parent != canvas.transform) { top = top.parent; }
        bool below = top.parent == null;
        // Later children draw on top, so only the panels after the target's own branch can cover
        // it. With the children [Shop, SleepPanel] and SleepPanel active, a button under Shop is
        // covered but one under SleepPanel is not.
        for (int i = 0; i < canvas.transform.childCount; i++)
        {
            GameObject panel = canvas.transform.GetChild(i).gameObject;
            if (panel.transform == top) { below = true; }
            else if (below && panel.activeSelf && (IsPanel(panel) ||
                (panel == DialogueManager.instance.dialoguePanel.gameObject && DialogueManager.instance.dialoguePanel.blocksRaycasts)))
            {
                return true;
            }
        }
        return false;
    }

    // The full-screen panels
    static bool IsPanel(GameObject g)
    {
        // An object counts as a full-screen panel when it has any of these four components.
        return g.GetComponent<DimmablePanel>() != null || g.GetComponent<ChoicePanelController>() != null ||
            g.GetComponent<HelpTextController>() != null || g.GetComponent<DebugMenu>() != null;
    }

    static IEnumerable<T> Visible<T>()
    {
        // Gives one component per active object, in LiveObjects order, copied to a list, so a
        // second T on the same object is not seen.
        return Engine.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
    }

    /// <summary>What the screen shows.</summary>
    public static string Describe()
    {
        var screen = new StringBuilder();
        // GameObject.Find returns only active objects, so "(hidden)" marks an inactive current
        // screen, as after ScreenManager.HideCurrent.
        string shown = ScreenManager.instance == null ? string.Empty : ", screen " + ScreenManager.instance.CurrentScreenName +
            (GameObject.Find(ScreenManager.instance.CurrentScreenName) == null ? " (hidden)" : string.Empty);
        screen.AppendLine("== " + Engine.LoadedScene + shown + " ==");

        Image logo = Visible<Image>().FirstOrDefault(i => i.name == "Logo");
        if (logo != null && logo.sprite != null) { screen.AppendLine("logo: " + logo.sprite.name); }
        // Skips the home screen, which is also a DialogueScreen.
        foreach (DialogueScreen scene in Visible<DialogueScreen>().Where(s => s.GetComponent<HomeScreenController>() == null))
        {
            screen.AppendLine("dialogue scene: " + BaseName(scene.gameObject));
        }
        foreach (GameCharacterController character in Visible<GameCharacterController>())
        {
            // x below -1 reads "left", above 1 "right", otherwise "center", so x = -2.5 reads
            // "left". A negative local x scale adds "mirrored".
            float x = character.transform.position.x;
            screen.AppendLine("character: " + character.gameCharacter.charName + " (" + character.gameCharacter.GetCurrentEmotionName() + ") at " +
                (character.transform.localScale.x < 0 ? "mirrored " : string.Empty) + (x < -1 ? "left" : x > 1 ? "right" : "center"));
        }
        // An Animator named exactly "Blink" is reported by its parent's name ("Eyes/Blink" gives
        // "Eyes"). Others keep their own name ("CatBlink").
        List<string> blinking = Visible<Animator>().Where(a => a.enabled && a.name.EndsWith("Blink")).Select(a => a.name == "Blink" ? a.transform.parent.name : a.name).ToList();
        if (blinking.Count > 0) { screen.AppendLine("blinking: " + string.Join(", ", blinking)); }
        List<string> panels = Engine.LiveObjects().Where(g => g.activeInHierarchy && IsPanel(g)).Select(g => g.name).ToList();
        if (panels.Count > 0) { screen.AppendLine("panels: " + string.Join(", ", panels)); }

        // Leaves out texts that are disabled, empty, fully transparent or inside an inventory
        // slot; DescribeItems reports the slots. The parent name is prefixed unless the parent is
        // the root or "Canvas".
        foreach (Text text in Visible<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text) && t.color.a > 0 && t.GetComponentInParents<InventorySlot>() == null))
        {
            string owner = text.transform.parent == null || text.transform.parent.name == "Canvas" ? string.Empty : text.transform.parent.name + "/";
            // Line breaks are shown as " / ". "(grey)" marks only a colour exactly equal to
            // Color.grey.
            screen.AppendLine("  " + owner + text.name + ": " + text.text.Replace("\n", " / ") + (text.color == Color.grey ? " (grey)" : string.Empty));
        }
        DescribeItems(screen);
        foreach (RecipeHolder row in Visible<RecipeHolder>())
        {
            screen.AppendLine("  " + row.name + ": " + Icon(row.firstIngredient) + " + " + Icon(row.secondIngredient) + " = " +
                Icon(row.resultIngredient) + " \"" + row.resultIngredient.GetComponent<BookRecipeItemController>().hintText + "\"");
        }

        // Lists enabled, interactable and reachable buttons, plus reachable sell slots, which are
        // clickable without being Buttons.
        List<string> buttons = Visible<Button>().Where(b => b.enabled && b.interactable && Reachable(b.gameObject)).Select(b => BaseName(b.gameObject))
            .Concat(Visible<InventorySlot>().Where(s => s.sellSlot && Reachable(s.gameObject)).Select(s => s.name)).ToList();
        if (buttons.Count > 0) { screen.AppendLine("buttons: " + Counted(buttons)); }
        // Every enabled BoxCollider2D counts as a clickable world object.
        List<string> objects = Visible<BoxCollider2D>().Where(c => c.enabled).Select(c => WorldObject(c.gameObject)).ToList();
        if (objects.Count > 0) { screen.AppendLine("objects: " + Counted(objects)); }
        return screen.ToString();
    }

    static void DescribeItems(StringBuilder screen)
    {
        if (Inventory.Instance == null) { return; }
        var items = new List<string>();
        foreach (InventorySlot slot in Visible<InventorySlot>().Where(s => !s.sellSlot))
        {
            // The slot's id indexes the inventory. A sprite name ending in "selected" marks the
            // selected slot with "*".
            Item item = Inventory.Instance.inventoryItems[slot.slotId];
            string selected = slot.GetComponent<Image>().sprite != null && slot.GetComponent<Image>().sprite.name.EndsWith("selected") ? "*" : string.Empty;
            if (item.itemName == null)
            {
                // Empty slots are listed only when selected, as "#3* empty".
                if (selected.Length > 0) { items.Add("#" + slot.slotId + "* empty"); }
                continue;
            }
            // Shop slots add the price and quantity their texts show.
            string shelf = slot.shopSlot ? " (" + slot.priceText.text + " coins, " + slot.quantityText.text + " left)" : string.Empty;
            items.Add("#" + slot.slotId + selected + " " + LanguageManager.Instance.GetTextValue(item.itemDesc) + shelf);
        }
        if (items.Count > 0) { screen.AppendLine("items: " + string.Join(", ", items)); }
    }

    static string Icon(GameObject holder)
    {
        // "?" when the holder has no drawn item, as in a book holder that has not been filled.
        InventoryItemPrefab item = holder.GetComponentInChildren<InventoryItemPrefab>();
        if (item == null) { return "?"; }
        string icon = item.GetComponent<Image>().sprite.name.Replace("Inventory/", string.Empty);
        // A pot with its inside shown appends the inside's sprite, as in "pot(liquid)".
        return item.potInside.activeSelf ? icon + "(" + item.potInside.GetComponent<Image>().sprite.name.Replace("Inventory/", string.Empty) + ")" : icon;
    }

    static string WorldObject(GameObject go)
    {
        string name = BaseName(go);
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (renderer == null || renderer.sprite == null) { return name; }
        string sprite = renderer.sprite.name;
        // The sprite is shown only when its last path segment differs from the object's name,
        // ignoring case. Object "Door" with "Forest/door" stays "Door". With "Forest/door_open" it
        // becomes "Door [Forest/door_open]".
        if (sprite.Substring(sprite.LastIndexOf('/') + 1).ToLowerInvariant() != name.ToLowerInvariant()) { name += " [" + sprite + "]"; }
        if (renderer.material != null && renderer.material.name.Contains("Grayscale")) { name += " (grey)"; }
        return name;
    }

    static string Counted(List<string> names)
    {
        // GroupBy keeps the order of first appearance: ["Buy", "Sell", "Buy"] gives "Buy x2,
        // Sell".
        return string.Join(", ", names.GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key));
    }

    /// <summary>
    /// Checks the component's own object first, then each parent up to the root, and returns the
    /// nearest match or null.
    /// </summary>
    static T GetComponentInParents<T>(this Component component) where T : Component
    {
        for (Transform t = component.transform; t != null; t = t.parent)
        {
            T found = t.gameObject.GetComponent<T>();
            if (found != null) { return found; }
        }
        return null;
    }
}
