/*
 * Fills the choice panel: the text is set, and buttons past the end of the choice list are hidden.
 * Each remaining button gets its choice's label and a click listener that runs the choice's
 * action, if any, then hides the panel, immediately or not as the choice says. Choices beyond the
 * number of buttons are not shown.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

// Choice panel with a text and one button per choice
public class WideChoicePanelController : DimmablePanel
{
    public Text choiceText;
    public Button[] choiceButtons;

    public void SetChoiceValues(List<ButtonItem> buttonItems)
    {
        SetChoiceValues(buttonItems, string.Empty);
    }

    public void SetChoiceValues(List<ButtonItem> buttonItems, string text)
    {
        choiceText.text = text;

        for (int i = 0; i < choiceButtons.Length; i++)
        {
            Button button = choiceButtons[i];
            // Buttons are reused, so the listeners from earlier choices are removed before the new
            // one is added.
            button.onClick.RemoveAllListeners();
            button.gameObject.SetActive(i < buttonItems.Count);
            if (i >= buttonItems.Count)
            {
                continue;
            }

            ButtonItem item = buttonItems[i];
            button.GetComponentInChildren<Text>().text = item.text;
            button.onClick.AddListener(() =>
            {
                if (item.action != null)
                {
                    item.action();
                }
                HidePanel(item.closeImmediatly);
            });
        }
    }
}
