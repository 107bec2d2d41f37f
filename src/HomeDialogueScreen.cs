/*
 * A home-screen DialogueScreen that shows the pan and sponge only when the inventory holds them
 * and places one cat chosen from the current cat price. It lets dialogue highlight one hotspot at
 * a time by enabling its animator. InitializeHomeScreen runs on every enable and can also be
 * reached by message; it destroys all active objects tagged Cat before creating a new one. While a
 * dissolve runs, Update tints the pan, sponge and cat with the base screen sprite's alpha, and
 * afterwards sets them back to white.
 */
using UnityEngine;

public class HomeDialogueScreen : DialogueScreen
{
    [SerializeField]
    private SpriteRenderer panSprite;
    [SerializeField]
    private SpriteRenderer spongeSprite;
    [SerializeField]
    private SpriteRenderer bookSprite;
    [SerializeField]
    private SpriteRenderer craftSprite;
    [SerializeField]
    private SpriteRenderer outSprite;
    /// <summary>
    /// Not serialized: set to the renderer of the cat created in InitializeHomeScreen, and read by
    /// Update.
    /// </summary>
    private SpriteRenderer catSprite;
    [SerializeField]
    private SpriteRenderer catHighlightSprite;
    [SerializeField]
    private SpriteRenderer windowSprite;
    [SerializeField]
    private SpriteRenderer sleepSprite;
    [SerializeField]
    private SpriteRenderer forestSprite;

    [SerializeField]
    private Animator bookAnimator;
    [SerializeField]
    private Animator craftAnimator;
    [SerializeField]
    private Animator outAnimator;
    [SerializeField]
    private Animator catAnimator;
    [SerializeField]
    private Animator windowAnimator;
    [SerializeField]
    private Animator sleepAnimator;
    [SerializeField]
    private Animator forestAnimator;

    /// <summary>
    /// Cat prefabs by price: index 1 for -5, index 2 for -10, and index 0 for any other price.
    /// </summary>
    [SerializeField]
    private GameObject[] catObjects;

    /// <summary>
    /// The base OnEnable runs first, then the home objects are rebuilt.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        InitializeHomeScreen();
    }

    void InitializeHomeScreen()
    {
        if (Inventory.Instance.HavePan())
        {
            panSprite.enabled = true;
        }
        else
        {
            panSprite.enabled = false;
        }

        if (Inventory.Instance.HaveSponge())
        {
            spongeSprite.enabled = true;
        }
        else
        {
            spongeSprite.enabled = false;
        }

        // Destroy old cat objects
        GameObject[] cats = GameObject.FindGameObjectsWithTag("Cat");
        // Covers every active object tagged Cat in the scene, not only children of this screen.
        foreach (GameObject cat in cats)
        {
            Destroy(cat);
        }

        // Create new one
        int price = GameData.catPrices[Mathf.Min(GameData.TiredOfCat, GameData.catPrices.Length - 1)];
        int catIndex = 0;
        switch (price)
        {
            case -10:
                catIndex = 2;
                break;
            case -5:
                catIndex = 1;
                break;
            default:
                catIndex = 0;
                break;
        }
        // The new cat keeps its world position when parented here. It is drawn at order 1 on the
        // Event layer and tagged Cat so the next rebuild removes it.
        GameObject instantiated = Instantiate(catObjects[catIndex]);
        instantiated.transform.SetParent(gameObject.transform);
        catSprite = instantiated.GetComponent<SpriteRenderer>();
        catSprite.sortingLayerName = "Event";
        catSprite.sortingOrder = 1;
        instantiated.tag = "Cat";
    }

    /// <summary>
    /// Sets the matching highlight's alpha to zero and enables its animator; null or unknown names
    /// are ignored.
    /// </summary>
    public void BlinkElement(string elementName)
    {
        if (elementName == null)
        {
            return;
        }
        switch (elementName)
        {
            case "book":
                bookSprite.color = new Color(1, 1, 1, 0);
                bookAnimator.enabled = true;
                break;
            case "craft":
                craftSprite.color = new Color(1, 1, 1, 0);
                craftAnimator.enabled = true;
                break;
            case "out":
                outSprite.color = new Color(1, 1, 1, 0);
                outAnimator.enabled = true;
                break;
            case "cat":
                catHighlightSprite.color = new Color(1, 1, 1, 0);
                catAnimator.enabled = true;
                break;
            case "window":
                windowSprite.color = new Color(1, 1, 1, 0);
                windowAnimator.enabled = true;
                break;
            case "sleep":
                sleepSprite.color = new Color(1, 1, 1, 0);
                sleepAnimator.enabled = true;
                break;
            case "forest":
                forestSprite.color = new Color(1, 1, 1, 0);
                forestAnimator.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Disables the animator before clearing the alpha, so the highlight ends hidden rather than on
    /// the animator's last frame.
    /// </summary>
    public void StopBlinkElement(string elementName)
    {
        if (elementName == null)
        {
            return;
        }
        switch (elementName)
        {
            case "book":
                bookAnimator.enabled = false;
                bookSprite.color = new Color(1, 1, 1, 0);
                break;
            case "craft":
                craftAnimator.enabled = false;
                craftSprite.color = new Color(1, 1, 1, 0);
                break;
            case "out":
                outAnimator.enabled = false;
                outSprite.color = new Color(1, 1, 1, 0);
                break;
            case "cat":
                catAnimator.enabled = false;
                catHighlightSprite.color = new Color(1, 1, 1, 0);
                break;
            case "window":
                windowAnimator.enabled = false;
                windowSprite.color = new Color(1, 1, 1, 0);
                break;
            case "sleep":
                sleepAnimator.enabled = false;
                sleepSprite.color = new Color(1, 1, 1, 0);
                break;
            case "forest":
                forestAnimator.enabled = false;
                forestSprite.color = new Color(1, 1, 1, 0);
                break;
        }
    }

    void Update()
    {
        if(gameObject == null)
        {
            return;
        }
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // dissolveInProgress and screenSprite come from DialogueScreen. The alpha is copied into
        // all three colour channels while opacity stays full, so an alpha of 0.4 tints the pan to
        // (0.4, 0.4, 0.4).
        if (dissolveInProgress)
        {
            float a = screenSprite.color.a;
            if (panSprite.enabled)
            {
                panSprite.color = new Color(a, a, a);
            }
            if (spongeSprite.enabled)
            {
                spongeSprite.color = new Color(a, a, a);
            }
            if (catSprite != null)
            {
                catSprite.color = new Color(a, a, a);
            }
        }
        else
        {
            // Writes white only when the colour differs.
            if (panSprite.color != Color.white)
            {
                panSprite.color = Color.white;
            }
            if (spongeSprite.color != Color.white)
            {
                spongeSprite.color = Color.white;
            }
            if (catSprite != null)
            {
                if (catSprite.color != Color.white)
                {
                    catSprite.color = Color.white;
                }
            }
        }
    }
}
