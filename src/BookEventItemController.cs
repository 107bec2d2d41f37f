/*
 * Clickable book entry that switches from inactiveMaterial to activeMaterial while hovered. A
 * click released over it runs clickAction unless a dialogue, an overlay, UI under the pointer or a
 * screen fade blocks input.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BookEventItemController : MonoBehaviour
{
    public Material defaultMaterial;
    public Material grayscaleMaterial;
    public Sprite maskSprite;
    public UnityAction clickAction;

    public Material inactiveMaterial;
    public Material activeMaterial;
	SpriteRenderer spriteRenderer;

    bool hasFocus;

    void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

    void OnMouseOver()
    {
        // OnMouseOver fires every frame; the focus check makes the swap happen once per hover.
        if (!hasFocus)
        {
            spriteRenderer.material = activeMaterial;
        }

        hasFocus = true;
    }

    void OnMouseExit()
    {
        ResetSelection();
        hasFocus = false;
    }

    void OnMouseUp()
    {
        if (DialogueManager.IsDialogueActive ||
            GameManager.instance.overlayPanelActive ||
            EventSystem.current.IsPointerOverGameObject() ||
            ScreenManager.IsFading)
        {
            return;
        }

        if (!hasFocus)
        {
            return;
        }

        if (clickAction != null)
        {
            clickAction();
        }
    }

    void ResetSelection()
    {
        spriteRenderer.material = inactiveMaterial;
    }

    /// <summary>
    /// Both materials are destroyed together with this object, so they must be instances owned by
    /// it.
    /// </summary>
    void OnDestroy()
    {
        DestroyImmediate(inactiveMaterial);
        DestroyImmediate(activeMaterial);
    }
}
