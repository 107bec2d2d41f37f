/*
 * Builds the debug panel at start with one button per dialogue label in
 * DialogueManager.instance.labels. Clicking a button starts that label's dialogue as a coroutine
 * on this component and then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
    public GameObject debugPanel;
    public GameObject debugButtonPrefab;

    private void Start()
    {
        foreach (var pair in DialogueManager.instance.labels)
        {
            var newButton = Instantiate(debugButtonPrefab);
            // Passing false keeps the button laid out relative to the panel, and the scale is then
            // reset to 1.
            newButton.transform.SetParent(debugPanel.transform, false);
            newButton.transform.localScale = new Vector3(1, 1, 1);

            newButton.GetComponentInChildren<Text>().text = pair.Key;

            Button button = newButton.GetComponent<Button>();
            // The copy gives each listener its own key.
            var eventId = pair.Key;
            button.onClick.AddListener(() => StartCoroutine(DialogueManager.instance.StartDialogueCoroutine(eventId, true, true, 0)));
            button.onClick.AddListener(() => HideDebugMenu());
        }
    }

    private void HideDebugMenu()
    {
        debugPanel.SetActive(false);
    }
}
