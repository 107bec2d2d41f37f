/*
 * Shows the recipe book one page at a time in three chapters: good recipes, bad recipes and story
 * events. The chapter and page are the only state. SetChapter and the page buttons change them and
 * call ShowPage, which also runs on every enable. ShowPage fills the recipe holders from the
 * chapter's recipe list or the event items from the event tables. It hides every slot past the
 * end, and hides the other chapter's slots entirely.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

// The recipe book: good and bad recipes, and the story events, a page at a time
public class BookScreenController : MonoBehaviour
{
    public enum BookChapter { GoodPotions, BadPotions, Events }

    /// <summary>
    /// The number of holders and the number of event items set how many entries a page holds in
    /// each chapter.
    /// </summary>
    public RecipeHolder[] recipeHolders;
    public BookEventItemController[] eventItems;

    // Story events in the book's order, with the flag that unlocks each
    static readonly string[] eventLabels = { "event_all_1_event", "event_all_2_event", "event_all_3_event", "event_all_4_event",
        "event_catgirl", "event_invisible", "event_tentacles", "event_sleep", "event_sis_zhur", "event_food_ok",
        "event_mass_fail", "event_kitty_cat", "event_the_end" };
    /// <summary>
    /// Parallel to eventLabels: the same index in both arrays is one event, so both must keep the
    /// same length and order.
    /// </summary>
    static readonly string[] eventFlags = { "event_1_unlocked", "event_2_unlocked", "event_3_unlocked", "event_4_unlocked",
        "event_5_unlocked", "event_6_unlocked", "event_7_unlocked", "event_8_unlocked", "event_9_unlocked", "event_10_unlocked",
        "event_11_unlocked", "event_12_unlocked", "eventflag_end_unlocked" };

    BookChapter chapter = BookChapter.GoodPotions;
    int page;

    List<CraftRecipe> Recipes
    {
        // Any chapter other than BadPotions reads the good recipes, including Events, where
        // ShowPage does not use them.
        get { return chapter == BookChapter.BadPotions ? GameData.BadRecipes : GameData.CraftRecipes; }
    }

    int PageCount
    {
        get
        {
            int perPage = chapter == BookChapter.Events ? eventItems.Length : recipeHolders.Length;
            int count = chapter == BookChapter.Events ? eventLabels.Length : Recipes.Count;
            // Ceiling division with at least one page. Seven recipes on three holders give (7 + 2)
            // / 3 = 3 pages. No recipes still give one page, so page 0 stays valid.
            return System.Math.Max(1, (count + perPage - 1) / perPage);
        }
    }

    void OnEnable()
    {
        // Redraws on every enable, so recipe or flag changes made while the book was closed show.
        ShowPage();
    }

    public void SetChapter(BookChapter newChapter)
    {
        chapter = newChapter;
        page = 0;
        ShowPage();
    }

    public void NextPage()
    {
        // At the last page, and at the first one in PrevPage, nothing changes and no redraw
        // happens.
        if (page < PageCount - 1)
        {
            page++;
            ShowPage();
        }
    }

    public void PrevPage()
    {
        if (page > 0)
        {
            page--;
            ShowPage();
        }
    }

    void ShowPage()
    {
        // Pulls the page back in range when the list has shrunk since it was set.
        page = Mathf.Min(page, PageCount - 1);

        for (int i = 0; i < recipeHolders.Length; i++)
        {
            // On page 1 with three holders, the indices are 3, 4 and 5. On page 2 of seven recipes
            // only holder 0 is shown, with recipe 6.
            int index = page * recipeHolders.Length + i;
            bool shown = chapter != BookChapter.Events && index < Recipes.Count;
            recipeHolders[i].gameObject.SetActive(shown);
            if (shown)
            {
                ShowRecipe(recipeHolders[i], Recipes[index]);
            }
        }

        for (int i = 0; i < eventItems.Length; i++)
        {
            int index = page * eventItems.Length + i;
            bool shown = chapter == BookChapter.Events && index < eventLabels.Length;
            eventItems[i].gameObject.SetActive(shown);
            if (shown)
            {
                ShowEvent(eventItems[i], index);
            }
        }
    }

    void ShowRecipe(RecipeHolder holder, CraftRecipe recipe)
    {
        ItemData itemData = Inventory.Instance.itemData;
        Item result = itemData.GetItemById(recipe.resultId);

        DrawItem(holder.firstIngredient, itemData.GetItemById(recipe.firstIngredientId));
        DrawItem(holder.secondIngredient, itemData.GetItemById(recipe.secondIngredientId));
        DrawItem(holder.resultIngredient, result);

        BookRecipeItemController recipeItem = holder.resultIngredient.GetComponent<BookRecipeItemController>();
        recipeItem.resultItem = result;
        // The result's localized description becomes the hint, which Host also prints for each
        // book row.
        recipeItem.hintText = LanguageManager.Instance.GetTextValue(result.itemDesc);
    }

    // Draws the item as the inventory does: icon, and the pot's inside and front
    void DrawItem(GameObject holder, Item item)
    {
        // Removes the item drawn earlier. Unity destroys objects at the end of the frame, so the
        // old child still exists until then.
        foreach (Transform child in holder.transform)
        {
            Destroy(child.gameObject);
        }

        GameObject itemObject = Instantiate(Inventory.Instance.itemPrefab);
        InventoryItemPrefab itemPrefab = itemObject.GetComponent<InventoryItemPrefab>();

        itemObject.GetComponent<Image>().sprite = item.itemIcon;
        // Each drawn item gets its own material copies, so the mask textures set below do not
        // change other items.
        itemPrefab.itemImageMat = new Material(GameManager.instance.alphaMaskMat);
        itemPrefab.itemImageMat.SetTexture("_AlphaTex", item.itemIconMask.texture);
        itemObject.GetComponent<Image>().material = itemPrefab.itemImageMat;

        if (item.itemType == Item.ItemType.Pot)
        {
            Pot pot = (Pot)item;
            // A pot's inside is drawn only when it holds something. It is tinted by colorHSB,
            // whose x, y and z feed the hue-shift, saturation and value properties. The front is
            // drawn for every pot.
            if (pot.inside.Length > 0)
            {
                Image potInsideImage = itemPrefab.potInside.GetComponent<Image>();
                itemPrefab.potInside.SetActive(true);
                potInsideImage.sprite = pot.potInside;
                itemPrefab.potInsideMat = new Material(GameManager.instance.hSBRenpyMat);
                itemPrefab.potInsideMat.SetFloat("_HueShift", pot.colorHSB.x);
                itemPrefab.potInsideMat.SetFloat("_Sat", pot.colorHSB.y);
                itemPrefab.potInsideMat.SetFloat("_Val", pot.colorHSB.z);
                itemPrefab.potInsideMat.SetTexture("_AlphaTex", pot.potInsideMask.texture);
                potInsideImage.material = itemPrefab.potInsideMat;
            }
            itemPrefab.potFront.SetActive(true);
            itemPrefab.potFront.GetComponent<Image>().sprite = pot.potFront;
            itemPrefab.potFrontMat = new Material(GameManager.instance.alphaMaskMat);
            itemPrefab.potFrontMat.SetTexture("_AlphaTex", pot.potFrontMask.texture);
            itemPrefab.potFront.GetComponent<Image>().material = itemPrefab.potFrontMat;
        }

        // worldPositionStays false keeps the prefab's local layout under the holder.
        itemObject.transform.SetParent(holder.transform, false);
    }

    // Unlocked events in colour and replayed on click, locked ones in grey
    void ShowEvent(BookEventItemController eventItem, int index)
    {
        bool unlocked = GameData.GetFlag(eventFlags[index]);
        string label = eventLabels[index];

        // The item objects are reused on every redraw, so the previous materials are destroyed
        // before new ones replace them.
        DestroyImmediate(eventItem.inactiveMaterial);
        DestroyImmediate(eventItem.activeMaterial);
        // Locked events use grayscale for both materials; unlocked ones use the default material
        // and the alpha-mask material.
        eventItem.inactiveMaterial = new Material(unlocked ? eventItem.defaultMaterial : GameManager.instance.grayscaleMat);
        eventItem.activeMaterial = new Material(unlocked ? GameManager.instance.alphaMaskMat : GameManager.instance.grayscaleMat);
        eventItem.activeMaterial.SetTexture("_AlphaTex", eventItem.maskSprite.texture);

        SpriteRenderer spriteRenderer = eventItem.GetComponent<SpriteRenderer>();
        // Each event's picture is loaded from Resources under "Book/" plus its label.
        spriteRenderer.sprite = Resources.Load<Sprite>("Book/" + label);
        spriteRenderer.material = eventItem.inactiveMaterial;

        if (unlocked)
        {
            // label is a local of this call, so each item replays its own event.
            eventItem.clickAction = () => { StartCoroutine(DialogueManager.instance.StartDialogueCoroutine(label, true, true, 0)); };
        }
        else
        {
            // Items are reused across pages, so a locked slot must drop the action a previous page
            // gave it.
            eventItem.clickAction = null;
        }
    }
}
