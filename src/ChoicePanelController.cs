/*
 * Fills a reusable yes/no panel with its question, labels and button actions; the panel closes
 * itself from its buttons.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class ChoicePanelController : MonoBehaviour
{
    [SerializeField] Text questionText;
    [SerializeField] Text yesText;
    [SerializeField] Text noText;
    [SerializeField] Button yesButton;
    [SerializeField] Button noButton;

    public void SetChoiceValues(string text, string yesText, string noText, UnityAction yesAction, bool closeAfterClick)
    {
        SetChoiceValues(text, yesText, noText, yesAction, null, closeAfterClick);
    }

    public void SetChoiceValues(string text, string yesText, string noText, UnityAction yesAction, UnityAction noAction, bool closeAfterClick)
    {
        questionText.text = text;
		this.yesText.text = yesText;
		this.noText.text = noText;

        // Listeners added by script on the previous use are cleared first, so only this call's
        // actions run; yesAction runs before the close when closeAfterClick is set.
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(yesAction);
        if (closeAfterClick)
        {
            yesButton.onClick.AddListener(CloseChoicePanel);
        }

        noButton.onClick.RemoveAllListeners();
        if (noAction != null)
        {
            noButton.onClick.AddListener(noAction);
        }
        // The no button always closes the panel, after noAction when one is given.
        noButton.onClick.AddListener(CloseChoicePanel);
    }

    void CloseChoicePanel()
    {
        this.gameObject.SetActive(false);
    }
}
