/*
 * While the pointer is over a book recipe, shows the lower hint panel with hintText in upper case
 * and fills its recipe holder with an icon for each ingredient of resultItem, separated by plus
 * signs. AddRecipeHint builds that row once per hover, guarded by recipeAdded. ResetSelection
 * hides the panel, clears the flag and destroys the row. Ingredients are looked up by craft id
 * through Inventory.Instance.itemData, and pots get inside and front layers with their own
 * materials. plusMaskMat lives from OnEnable to OnDisable and needs GameManager.instance at
 * enable.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using SmartLocalization;

public class BookRecipeItemController : MonoBehaviour
{
    public GameObject itemCanvasPrefab;
    public GameObject bookLowerHintPanel;
    public GameObject bookLoweHintRecipeHolder;
    public Text bookLowerHintRuneText;

    //Variables used to track what recipe shows up
    public Item resultItem;
    public Sprite plusSprite;
    public Sprite plusSpriteMask;
    public string hintText;

    private Material plusMaskMat;

    void OnMouseOver()
    {
        // With no panel assigned only a log line is written and nothing is built.
        if (bookLowerHintPanel != null)
        {
            bookLowerHintPanel.SetActive(true);
            bookLowerHintRuneText.text = hintText.ToUpperInvariant();

            AddRecipeHint();
        }
        else
        {
            Debug.Log("bookLowerHintPanel is null");
        }
    }

    void OnMouseExit()
    {
        ResetSelection();
    }

    bool recipeAdded;
    void AddRecipeHint()
    {
        // OnMouseOver runs every frame while hovered; without this guard the row would be rebuilt,
        // and its icons duplicated, on each frame.
        if (recipeAdded){ return; }

        // For n ingredients the holder receives 2n - 1 children: with three, item, plus, item,
        // plus, item.
        for (int i = 0; i < resultItem.craftId.Length; i++)
        {
            //Adding plus sign between parts
            if (i > 0)
            {
                //plus sign
                GameObject plusSignHint = Instantiate(itemCanvasPrefab);
                plusSignHint.GetComponent<Image>().sprite = plusSprite;

                //masking
                plusMaskMat.SetTexture("_AlphaTex", plusSpriteMask.texture);
                // All plus signs share the one plusMaskMat, so the mask texture set on it applies
                // to every plus in the row.
                plusSignHint.GetComponent<Image>().material = plusMaskMat;

                LayoutElement layoutElement = plusSignHint.AddComponent<LayoutElement>();
                layoutElement.minWidth = 64;
                layoutElement.minHeight = 64;
                layoutElement.preferredWidth = 64;
                layoutElement.preferredHeight = 64;

                // Passing false keeps the instance's local values instead of its world position
                // when it moves under the holder.
                plusSignHint.transform.SetParent(bookLoweHintRecipeHolder.transform,false);
            }

            //currentRecipeIndex = 0,1,2
            GameObject actualITemHint = Instantiate(itemCanvasPrefab);
            InventoryItemPrefab itemHint = actualITemHint.GetComponent<InventoryItemPrefab>();

            int currentRecipeIndex = i;
            // Each entry of craftId is turned into a string and resolved to an Item through
            // GetItemByCraftId.
            string currentCraftId = resultItem.craftId[currentRecipeIndex].ToString();
            Item currentItem = Inventory.Instance.itemData.GetItemByCraftId(currentCraftId);
            if (currentItem.itemIcon != null)
            {
                actualITemHint.GetComponent<Image>().sprite = currentItem.itemIcon;
                // Each icon gets its own alpha-mask material using the item's icon mask, kept on
                // the InventoryItemPrefab.
                itemHint.itemImageMat = new Material(GameManager.instance.alphaMaskMat);
                itemHint.itemImageMat.SetTexture("_AlphaTex", currentItem.itemIconMask.texture);
                actualITemHint.GetComponent<Image>().material = itemHint.itemImageMat;
            }

           //pot content
            if (currentItem.itemType == Item.ItemType.Pot)
            {
                Pot currentPot = (Pot)currentItem;
                // The inside layer is shown only for a pot with contents, tinted through the HSB
                // material with colorHSB x, y and z as hue shift, saturation and value.
                if (currentPot.inside.Length > 0)
                {
                    Image potInsideImage = itemHint.potInside.GetComponent<Image>();
                    itemHint.potInside.SetActive(true);
                    potInsideImage.sprite = currentPot.potInside;
                    itemHint.potInsideMat = new Material(GameManager.instance.hSBRenpyMat);
                    itemHint.potInsideMat.SetFloat("_HueShift", currentPot.colorHSB.x);
                    itemHint.potInsideMat.SetFloat("_Sat", currentPot.colorHSB.y);
                    itemHint.potInsideMat.SetFloat("_Val", currentPot.colorHSB.z);
                    itemHint.potInsideMat.SetTexture("_AlphaTex", currentPot.potInsideMask.texture);

                    potInsideImage.material = itemHint.potInsideMat;
                }

                //pot
                itemHint.potFront.SetActive(true);
                Image potFrontImage = itemHint.potFront.GetComponent<Image>();

                potFrontImage.sprite = currentPot.potFront;
                itemHint.potFrontMat = new Material(GameManager.instance.alphaMaskMat);
                itemHint.potFrontMat.SetTexture("_AlphaTex", currentPot.potFrontMask.texture);

                potFrontImage.material = itemHint.potFrontMat;
            }

            // Cells are 64 by 64, the same size as the plus signs, so the whole row lines up.
            LayoutElement layoutElement2 = actualITemHint.AddComponent<LayoutElement>();
            layoutElement2.minWidth = 64;
            layoutElement2.minHeight = 64;
            layoutElement2.preferredWidth = 64;
            layoutElement2.preferredHeight = 64;

            //Scaling pot so it resembles the real one
            actualITemHint.GetComponent<InventoryItemPrefab>().potInside.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1f);
            // The halving is applied to every ingredient, not only to pots.
            actualITemHint.GetComponent<InventoryItemPrefab>().potFront.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 1f);

            actualITemHint.transform.SetParent(bookLoweHintRecipeHolder.transform,false);
        }
        
        recipeAdded = true;
    }

    void ResetSelection()
    {
        if (bookLowerHintPanel != null)
        {
            recipeAdded = false;
            bookLowerHintPanel.SetActive(false);

            if (bookLoweHintRecipeHolder != null)
            {
                foreach (Transform child in bookLoweHintRecipeHolder.transform)
                {
                    // recipeAdded is already false here, so the next hover builds a fresh row
                    // after these children are destroyed.
                    Destroy(child.gameObject);
                }
            }
        }
        else
        {
            Debug.Log("bookLowerHintPanel is null");
        }
    }

    void OnEnable()
    {
        plusMaskMat = new Material(GameManager.instance.alphaMaskMat);
    }

    void OnDisable()
    {
        // Pairs with OnEnable, so each enable and disable cycle creates and frees one plus
        // material.
        DestroyImmediate(plusMaskMat);
    }
}
