/*
 * Makes a scene object on the AmbarScreen clickable: hovering highlights it, and a click spends
 * energy to search it or dig with it. OnMouseOver and OnMouseExit keep hasFocus and the highlight
 * in step. OnMouseUp collects only while focused, and CollectItem decides whether to start the Dig
 * coroutine, the SpawnCollectableItem coroutine or both. Outcomes are random and narrated through
 * DialogueManager coroutines, with GameData flags choosing between first-ever, first-today and
 * repeat lines. ResetItem and SetItem let other code restore or set the collected state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using SmartLocalization;

public class AmbarItem : MonoBehaviour, ICollectable
{
    public bool ItemCollected => itemCollected;

    [SerializeField] SpriteRenderer highlightSprite;
    [SerializeField] AudioClip[] collectItemClip;
    [SerializeField] AudioClip panFound;
    /// <summary>
    /// When set, a successful click starts Dig, and a failed one plays dig_tired instead of
    /// search_tired.
    /// </summary>
    [SerializeField] bool isShovel;
    /// <summary>
    /// Passed to GameData.UseEnergy on every click that reaches CollectItem; its result decides
    /// between collecting and the tired line.
    /// </summary>
    [SerializeField] int energyCost;

    /// <summary>
    /// When false the object is never marked collected, so every click spends energyCost again;
    /// when true the first success hides and disables it.
    /// </summary>
    [SerializeField] bool collectable = true;

    AmbarScreenController ambarScreenController;
    [SerializeField] SpriteRenderer itemSprite;
    [SerializeField] BoxCollider2D itemCollider;
    bool itemCollected;
    bool hasFocus;

    void Awake()
    {
        // Found by object name, so an object named AmbarScreen with an AmbarScreenController must
        // be findable when this wakes; spawned prefabs and their parent holder come from it.
        ambarScreenController = GameObject.Find("AmbarScreen").GetComponent<AmbarScreenController>();
    }

    void OnMouseOver()
    {
        // While a dialogue, an overlay panel or UI under the pointer blocks the scene, hovering is
        // handled as leaving, so highlight and focus are dropped.
        if (DialogueManager.IsDialogueActive || GameManager.instance.overlayPanelActive || EventSystem.current.IsPointerOverGameObject())
        {
            OnMouseExit();
            return;
        }

        // A collected item keeps its highlight off even while hovered.
        if(!itemCollected)
        {
            highlightSprite.enabled = true;
        }
        hasFocus = true;
    }

    void OnMouseExit()
    {
        hasFocus = false;
        if (!itemCollected)
        {
            highlightSprite.enabled = false;
        }
    }

    void OnMouseUp()
    {
        // Only a release while the pointer is still over this object, as tracked by OnMouseOver
        // and OnMouseExit, counts as a click.
        if (!hasFocus)
        {
            return;
        }
        
        // Checked again because a dialogue or panel may have opened during the press.
        if (DialogueManager.IsDialogueActive ||
            GameManager.instance.overlayPanelActive ||
            EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

		CollectItem();
    }

    public void CollectItem()
    {
		// A collected item ignores further calls, so it cannot spend energy a second time.
		if (itemCollected)
		{
			return;
		}
		
		if (GameData.UseEnergy(energyCost))
		{
			SoundManager.instance.RandomizeSfx(collectItemClip);
            // The shovel and collectable checks are independent, so an object with both set digs
            // and also hides itself and spawns a searched item.
            if (isShovel)
            {
                StartCoroutine(Dig());
            }

			if (collectable)
			{
				// The collected state is set and the sprite, highlight and collider turned off
				// before the coroutine starts, so no second click reaches this object while its
				// dialogue runs.
				itemCollected = true;
				itemSprite.enabled = false;
				highlightSprite.enabled = false;
				itemCollider.enabled = false;

				StartCoroutine(SpawnCollectableItem());
			}
		}
		else
		{
            if (!isShovel)
            {
                StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_tired"));
            }
            else
            {
                StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_tired"));
            }
		}
    }

    public void ResetItem()
    {
        // Unlike CollectItem this leaves the highlight alone; it comes back on the next hover.
        itemCollected = false;
        if (itemSprite != null)
        {
            itemSprite.enabled = true;
        }

        if (itemCollider != null)
        {
            itemCollider.enabled = true;
        }
    }

    /// <summary>
    /// state true means available (visible, clickable, not collected) and false means already
    /// collected; the ref argument is only read.
    /// </summary>
    public void SetItem(ref bool state)
    {
        itemCollected = !state;
        if (itemSprite != null)
        {
            itemSprite.enabled = state;
        }

        if (itemCollider != null)
        {
            itemCollider.enabled = state;
        }
    }

    IEnumerator Dig()
    {
        bool diggedSomething = false;
        float r;

        // Each stage below draws a fresh Random.value, so the outcomes are separate rolls, not
        // slices of one roll.
        yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_letstrytodig"));

        r = Random.value;
        // About a one-in-three chance that anything is dug up.
        if (r < 1.0f / 3)
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_idigged"));

            // weightnumber lies between 0 and 65535; above 25600, about 61 percent of dug results,
            // it pays coins, otherwise the find is useless.
            float weightnumber = Random.value * 65535;
            if (weightnumber > 25600)
            {
                // Dividing by 10240 and rounding gives 3 to 6 coins: 25601 gives 2.5001, rounded
                // to 3; 40960 gives exactly 4; 65535 gives 6.4, rounded to 6.
                int coins = Mathf.RoundToInt(weightnumber/10240);
                GameData.AddMoney(coins);
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_willgetcoins", true, coins));
            }
            else
            {
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_useless"));
            }

            diggedSomething = true;
        }

        r = Random.value;
        // A one-in-fifteen roll that counts only when nothing was dug above and the Halloween
        // event is active.
        if (r < 1.0f/15 && !diggedSomething && GameData.HalloweenEventActive())
        {
            //knife
    		if (!GameData.GetFlag("ambar_K_ever"))
    		{
    			// The first find shows the new-item panel for item 58 and sets the ever flag;
    			// later finds play a shorter line. Either way item 58 is added.
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("ambar_firstknifefound"));
                SoundManager.instance.PlaySingle(panFound);
                Inventory.Instance.newItemPanel.SetActive(true);
                Inventory.Instance.newItemPanel.GetComponent<NewItemPanelController>().SetNewItemInfo(Inventory.Instance.itemData.GetItemById(58), Inventory.Instance.itemPrefab);
                GameData.SetFlag("ambar_K_ever");
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("ambar_onemoreknife"));
    		}
            Inventory.Instance.AddItem(58);
            // Ends the coroutine, so this find skips the second roll and the nothing-here line.
            yield break;
        }

        r = Random.value;
        // A second, independent one-in-fifteen roll, also only when nothing was dug.
        if (r < 1.0f/15 && !diggedSomething)
        {
    		if (!GameData.GetFlag("ambar_Z_ever"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("ambar_firstpanfound"));
                SoundManager.instance.PlaySingle(panFound);
                Inventory.Instance.newItemPanel.SetActive(true);
                Inventory.Instance.newItemPanel.GetComponent<NewItemPanelController>().SetNewItemInfo(Inventory.Instance.itemData.GetItemById(14), Inventory.Instance.itemPrefab);
                GameData.SetFlag("ambar_Z_ever");
    		}
    		else if (!GameData.GetFlag("ambar_Z_today"))
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("ambar_panfound"));
            }
            else
            {
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("ambar_onemorepan"));
            }
            // Set on every find, the first ever included, so any later find the same day plays
            // ambar_onemorepan.
            GameData.SetFlag("ambar_Z_today");
            Inventory.Instance.AddItem(14);
            diggedSomething = true;
        }

        // Reached when neither the one-in-three dig nor the second roll succeeded; a knife find
        // never gets here.
        if (!diggedSomething)
        {
            yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("dig_nothinghere"));
        }
    }

	IEnumerator SpawnCollectableItem()
	{
        // One roll picks the result: [0, 0.125) flour, [0.125, 0.25) eggs, [0.25, 0.375) milk,
        // [0.375, 0.4375) a candle during the Halloween event, anything else nothing. For example
        // r = 0.4 gives a candle only while the event is active, and nothing otherwise.
        float r = Random.Range(0f, 1f);
        // The spawned item appears 0.3 units below this object, at z 0.
        Vector3 itemPos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 0.3f, 0);

        //flour
        if (r >= 0 && r < 0.125f)
        {
            // The item is created before its dialogue starts, so it is already visible while the
            // line plays.
            InstantiateItem(ambarScreenController.flour, itemPos);

    		// The ever and today flags pick the first-ever, first-today or repeat line; both are
    		// set only after that line finishes.
    		if (!GameData.GetFlag("ambar_F_ever"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_firstflour"));
    		}
    		else if (!GameData.GetFlag("ambar_F_today"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_flour"));
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_moreflour"));
    		}

    		GameData.SetFlag("ambar_F_ever");
			GameData.SetFlag("ambar_F_today");
        }
        //jaja
        else if (r >= 0.125f && r < 0.25f)
        {
            InstantiateItem(ambarScreenController.eggs, itemPos);

    		if (!GameData.GetFlag("ambar_E_ever"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_firsteggs"));
    		}
    		else if (!GameData.GetFlag("ambar_E_today"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_eggs"));
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_moreeggs"));
    		}

    		GameData.SetFlag("ambar_E_ever");
			GameData.SetFlag("ambar_E_today");
        }
        //mleko
        else if (r >= 0.25f && r < 0.375f)
        {
            InstantiateItem(ambarScreenController.milk, itemPos);

    		if (!GameData.GetFlag("ambar_M_ever"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_firstmilk"));
    		}
    		else if (!GameData.GetFlag("ambar_M_today"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_milk"));
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_moremilk"));
    		}

    		GameData.SetFlag("ambar_M_ever");
			GameData.SetFlag("ambar_M_today");
        }
        //event
        else if (r >= 0.375f && r < 0.4375f && GameData.HalloweenEventActive())
        {
            InstantiateItem(ambarScreenController.candle, itemPos);

    		// Only an ever flag here, so the candle has no separate first-today line.
    		if (!GameData.GetFlag("ambar_W_ever"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_firstcandle"));
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_candle"));
    		}
    		GameData.SetFlag("ambar_W_ever");
        }
        else
        {
    		// The first empty search of a day plays search_nothing, and every later one that day
    		// plays search_nothingever.
    		if (!GameData.GetFlag("ambar_none_today"))
    		{
    			yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_nothing"));
    		}
    		else
    		{
                yield return StartCoroutine(DialogueManager.instance.StartDialogueCoroutine("search_nothingever"));
    		}
    		GameData.SetFlag("ambar_none_today");
        }
	}

	public void InstantiateItem(GameObject toInstantiate, Vector3 itemPos)
	{
		// A missing prefab on the controller is skipped without spawning anything.
		if (toInstantiate != null)
		{
			GameObject instantiatedItem = Instantiate(toInstantiate, itemPos, Quaternion.identity) as GameObject;

			if (instantiatedItem != null)
			{
				// SetParent keeps the world position here, so the item stays where itemPos placed
				// it.
				instantiatedItem.transform.SetParent(ambarScreenController.ambarItemsHolder);
			}
		}
	}
}
