/*
 * Gives a SpriteRenderer or UI Image on this object its own copy of GameManager's alpha-mask
 * material, with maskTexture set as _AlphaTex. The copy is made on enable and destroyed on
 * disable. ExecuteInEditMode makes this run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AttachMask : MonoBehaviour
{
    [SerializeField] public Texture2D maskTexture;

    SpriteRenderer spriteRenderer;
    Image image;

    Material tempMaterial;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        image = GetComponent<Image>();
    }

    void OnEnable()
    {
        // Nothing is applied when no GameManager exists yet.
        if (GameManager.instance == null)
        {
            return;
        }

        if (spriteRenderer != null)
        {
            tempMaterial = new Material(GameManager.instance.alphaMaskMat);
            tempMaterial.SetTexture("_AlphaTex", maskTexture);
            spriteRenderer.material = tempMaterial;
        }

        if (image != null)
        {
            tempMaterial = new Material(GameManager.instance.alphaMaskMat);
            tempMaterial.SetTexture("_AlphaTex", maskTexture);
            image.material = tempMaterial;
        }
    }

    void OnDisable()
    {
        DestroyImmediate(tempMaterial);
    }
}
