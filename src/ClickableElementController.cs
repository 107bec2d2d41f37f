/*
 * Base for clickable scene elements. Pressing highlights the element and shows its localized hint,
 * and leaving drops focus. Releasing while still focused plays clickSound, reports the element to
 * GameManager.ElementClicked and destroys it when collectable. Each step is ignored while a
 * dialogue, an overlay, UI under the pointer, a screen fade, or the choice, sleep or cat panels
 * are up.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.EventSystems;

public class ClickableElementController : MonoBehaviour
{
    public SpriteRenderer highlightSprite;
    public AudioClip clickSound;
    public bool collectable;
    public string hint;

    /// <summary>
    /// Set on press rather than hover and cleared on exit, so a release counts only if the press
    /// began here and the pointer never left.
    /// </summary>
    [HideInInspector] public bool hasFocus;

    protected virtual void OnMouseDown()
    {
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

        highlightSprite.enabled = true;
        GameManager.instance.SetLowerHintText(null, LanguageManager.Instance.GetTextValue(hint));
        hasFocus = true;
    }

    protected virtual void OnMouseExit()
    {
        hasFocus = false;

        // The highlight is kept while the pointer has moved onto UI or an overlay is open.
        if (!EventSystem.current.IsPointerOverGameObject() && !GameManager.instance.overlayPanelActive)
        {
            ResetSelection();
        }
    }

    protected virtual void OnMouseUp()
    {
        if (!hasFocus)
        {
            return;
        }

        // Checked again because a panel may have opened between press and release.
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

        if (clickSound != null)
        {
            SoundManager.instance.PlaySingle(clickSound);
        }

        GameManager.instance.ElementClicked(this.gameObject);
        ResetSelection();

        if (collectable && this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        // GameManager may already be gone when this object is destroyed.
        if (GameManager.instance != null)
        {
            GameManager.instance.ResetLowerHintText();
        }
    }

    void ResetSelection()
    {
        highlightSprite.enabled = false;
        GameManager.instance.ResetLowerHintText();
    }
}
