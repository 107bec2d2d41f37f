/*
 * Makes a scene object collectible by mouse click. OnMouseOver shows the highlight and sets
 * mouseOver only while no dialogue, overlay panel or UI element blocks the pointer; otherwise it
 * clears the highlight through OnMouseExit. OnMouseUp checks those conditions again before calling
 * CollectItem. Collecting needs inventory space and enough energy. On success it plays a random
 * clip, adds the item, removes a flower from the forest and destroys the object; otherwise a
 * dialogue is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CollectableItem : MonoBehaviour
{
    [SerializeField] private SpriteRenderer highlightSprite;
    [SerializeField] private AudioClip[] collectClip;
    [SerializeField] private int itemId;
    [SerializeField] private bool isFlower;
    [SerializeField] private int energyCost = 5;

    private bool mouseOver;
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void OnMouseOver()
    {
        if (DialogueManager.IsDialogueActive || GameManager.instance.overlayPanelActive)
        {
            OnMouseExit();
            return;
        }

        // Keeps clicks on UI drawn over the object from reaching it.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            OnMouseExit();
            return;
        }

        if (highlightSprite != null)
        {
            highlightSprite.enabled = true;
        }

        if (animator != null)
        {
            animator.SetTrigger("itemSelected");
        }

        mouseOver = true;
    }

    private void OnMouseExit()
    {
        mouseOver = false;

        if (highlightSprite != null)
        {
            highlightSprite.enabled = false;
        }

        if (animator != null)
        {
            animator.ResetTrigger("itemSelected");
        }
    }

    private void OnMouseUp()
    {
        // Acts only if OnMouseOver accepted the pointer since the last exit.
        if (!mouseOver)
        {
            return;
        }

        if (DialogueManager.IsDialogueActive || GameManager.instance.overlayPanelActive)
        {
            return;
        }

        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        CollectItem();
    }

    public void CollectItem()
    {        
        // Checked first so that UseEnergy is not called when the inventory is full.
        if (Inventory.Instance.IsFull)
        {
            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("inventory_full", true));
            return;
        }
        
        // energyCost is 5 unless set in the Inspector; when UseEnergy returns false nothing is
        // added and the forest_tired dialogue plays.
        if (GameData.UseEnergy(energyCost))
        {
            if (collectClip != null)
            {
                SoundManager.instance.RandomizeSfx(collectClip);
            }
            
            Inventory.Instance.AddItem(itemId);

            if (isFlower)
            {
                // The object's position is what identifies the flower for the forest script.
                GameManager.instance.forestScript.RemoveFlower(gameObject.transform.position);
            }

            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("forest_tired", true));
        }
    }
}
