/*
 * Lets the player play with the cat. After the base click handling it checks energy against the
 * current cat price, then opens a wide choice panel whose confirm button pays that price and shows
 * the cat play panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SmartLocalization;

public class CatController : ClickableElementController
{
    public AudioClip[] badMoodSound;
    public AudioClip[] goodMoodSound;

    override protected void OnMouseUp()
    {
        // The base handler runs first (click sound, ElementClicked, highlight reset) and does not
        // clear hasFocus, so the check below still tells whether the press started on the cat.
        base.OnMouseUp();

        if (!hasFocus)
        {
            return;
        }

        // are any UI elements overlayed?
        if (DialogueManager.IsDialogueActive ||
            GameManager.instance.overlayPanelActive ||
            EventSystem.current.IsPointerOverGameObject() ||
            ScreenManager.IsFading ||
            GameManager.instance.choicePanel.gameObject.activeInHierarchy ||
            GameManager.instance.choiceWidePanel.gameObject.activeInHierarchy ||
            GameManager.instance.sleepPanel.gameObject.activeInHierarchy ||
            GameManager.instance.catPlayPanel.gameObject.activeInHierarchy)
        {
            return;
        }

        // TiredOfCat indexes catPrices, clamped to the last entry: with four prices and TiredOfCat
        // at 7, the price is catPrices[3].
        int catPrice = GameData.catPrices[Mathf.Min(GameData.TiredOfCat, GameData.catPrices.Length - 1)];
        if (GameData.Energy < catPrice)
        {
            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("cat_tired"));
            return;
        }

        //Wide choice, popup asking to confirms spending some points and playing with the cat
        WideChoicePanelController wideChoicePanelController = GameManager.instance.choiceWidePanel.gameObject.GetComponent<WideChoicePanelController>();

        System.Collections.Generic.List<ButtonItem> itemList = new System.Collections.Generic.List<ButtonItem>();
        // The price is captured now, so PetCat charges the value checked above even if GameData
        // changes before the button is pressed.
        itemList.Add(new ButtonItem(() => { PetCat(catPrice);}, true, LanguageManager.Instance.GetTextValue("Herbalist.Button.PlayCat")));
        // The decline button has no action of its own and is not marked to close immediately.
        itemList.Add(new ButtonItem(null, false, LanguageManager.Instance.GetTextValue("Herbalist.Button.DontPlayCat")));

        wideChoicePanelController.SetChoiceValues(itemList);

        wideChoicePanelController.gameObject.SetActive(true);
    }

    void PetCat(int catPrice)
    {
        GameData.PlayCat();
        ConsumeEnergy(catPrice);

        //special event require cat play
        if (GameData.GetEventFlag("eventflag_12") && !GameData.GetFlag("event_12_unlocked"))
        {
            // When this event is pending, its dialogue replaces the cat play panel.
            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("event_kitty_cat", true, true, 0));
            return;
        }

        //Get the transparency of the wide panel and apply it to the playCat panel
        float amount = GameManager.instance.choiceWidePanel.gameObject.GetComponent<UnityEngine.UI.Image>().color.a;

        // The play panel takes the wide panel's current alpha, so the dimming stays the same
        // across the switch.
        GameManager.instance.catPlayPanel.gameObject.SetActive(true);
        GameManager.instance.catPlayPanel.gameObject.GetComponent<CatPlayPanelController>().SetPanelTransparency(amount);
    }

    void ConsumeEnergy(int catPrice)
    {
        // A negative price means the cat gives energy: a price of -2 adds 2 energy with a happy
        // sound; otherwise the price is spent with an unhappy sound.
        if (catPrice < 0)
        {
            SoundManager.instance.RandomizeSfx(goodMoodSound);
            GameData.AddEnergy(-catPrice);
        }
        else
        {
            SoundManager.instance.RandomizeSfx(badMoodSound);
            GameData.UseEnergy(catPrice);
        }

        // Refreshes the home screen and the upper widget so the new energy value shows.
        GameManager.instance.homeScreenObject.SendMessage("InitializeHomeScreen");
        GameManager.instance.UpdateUpperWidget();
    }
}
