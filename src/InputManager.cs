/*
 * Polls keyboard and mouse each frame. Escape asks to quit only when no dialogue, drag, overlay
 * panel or book screen is active, and the D key unloads unused assets and runs garbage collection.
 * Submit or a left-mouse release during dialogue finishes whichever effect is running or advances
 * the dialogue.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour
{
    DialogueManager dialogueManager;

    // Use this for initialization
    void Start()
    {
        // Cached in Start, so DialogueManager.instance must already be set by then.
        dialogueManager = DialogueManager.instance;
    }

    // Update is called once per frame
    void Update()
    {
        // Asks on quit confirmation
        if (Input.GetKeyDown(KeyCode.Escape) && !DialogueManager.IsDialogueActive && !Inventory.Instance.nowDragging &&
            !GameManager.instance.overlayPanelActive && !ScreenManager.instance.CurrentScreenName.Contains("BookScreen"))
        {
            GameManager.instance.AskQuitConfirmation();
        }
        
        // GC & Resources run
        if (Input.GetKeyDown(KeyCode.D))
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }


        // User input
        if (Input.GetButtonDown("Submit") || Input.GetMouseButtonUp(0))
        {
            // If we are inside dialogue
            if (DialogueManager.IsDialogueActive)
            {
                // With no dialogue screen, the click only releases the wait for input.
                if(dialogueManager.dialogueScreen == null)
                {
                    dialogueManager.waitForUserInput = false;
                    return;
                }

                //Skip full screen effect or Continue dialogue
                if (dialogueManager.dialogueScreen.dissolveInProgress)
                {
                    // A click during a dissolve finishes it instead of advancing; the next click
                    // advances.
                    dialogueManager.dialogueScreen.SkipDissolve();
                }
                else
                {
                    dialogueManager.waitForUserInput = false;
                }

                //Skip Panel effect
                DialoguePanelController panel = dialogueManager.faderPanel.GetComponent<DialoguePanelController>();
                // The remaining checks run on the same click, so one click can also end a panel
                // dim, a script pause and a music fade.
                if (panel.dimInProgress)
                {
                    DimmablePanel.ButtonPressed();
                }

                //Skip pause
                if (dialogueManager.pausedByScript)
                {
                    dialogueManager.pausedByScript = false;
                }

                //Skip music fade
                if (SoundManager.instance.fadeInProgress)
                {
                    SoundManager.instance.SkipFade();
                }
            }
        }
    }
}
