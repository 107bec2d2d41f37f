/*
 * Shows a sprite stack that follows the cursor while an icon is attached. AttachSprite fills up to
 * three stacked renderers, giving each a new material copied from GameManager templates.
 * DetachSprite hides them and destroys those materials. Every public method returns early while
 * mouseEnabled is false.
 */
using UnityEngine;

public class MouseIconChanger : MonoBehaviour {
	
	public bool mouseEnabled = true;
	
	bool showStickedIcon = false;
	public SpriteRenderer spriteRenderer;
	public SpriteRenderer spriteLayer1;
	public SpriteRenderer spriteLayer2;
	
	Material layer1Material;
	Material layer2Material;
	Material layer3Material;
	
	// Update is called once per frame
	void LateUpdate () {
		if(showStickedIcon && mouseEnabled)
		{
			Vector3 realMousePos = Input.mousePosition;
			// ScreenToWorldPoint treats z as the distance from the camera, so the icon sits 10
			// units in front of the main camera.
			realMousePos.z = 10.0f;
			realMousePos = Camera.main.ScreenToWorldPoint (realMousePos);
			transform.position = realMousePos;
		}
	}

	public void AttachSprite(Sprite sprite, Sprite spriteMask)
	{
		if (!mouseEnabled)return;
		spriteRenderer.enabled=true;
		spriteRenderer.sprite=sprite;
		layer1Material=new Material(GameManager.instance.alphaMaskMat);
		layer1Material.SetTexture("_AlphaTex",spriteMask.texture);
		spriteRenderer.material=layer1Material;
		showStickedIcon=true;
	}

	public void AttachSprite(Sprite sprite, Sprite spriteMask,
	                         Sprite layer1, Sprite layer1Mask,
	                         Sprite layer2, Sprite layer2Mask,
	                         Vector3 colorHSB)
	{
		if (!mouseEnabled)return;
		spriteRenderer.enabled=true;
		// The middle layer is enabled and tinted only when layer1 is given, while the top layer is
		// always enabled, so layer2Mask must not be null. colorHSB x, y and z feed hue shift,
		// saturation and value.
		if (layer1!=null) spriteLayer1.enabled=true;
		spriteLayer2.enabled=true;
		spriteRenderer.sprite=sprite;
		layer1Material=new Material(GameManager.instance.alphaMaskMat);
		layer1Material.SetTexture("_AlphaTex",spriteMask.texture);
		spriteRenderer.material=layer1Material;
		if (layer1!=null) {
			spriteLayer1.sprite=layer1;
			layer2Material=new Material(GameManager.instance.hSBRenpyMat);
			layer2Material.SetFloat("_HueShift", colorHSB.x);
			layer2Material.SetFloat("_Sat", colorHSB.y);
			layer2Material.SetFloat("_Val", colorHSB.z);
			layer2Material.SetTexture("_AlphaTex",layer1Mask.texture);
			spriteLayer1.material=layer2Material;
		}
		spriteLayer2.sprite=layer2;
		layer3Material=new Material(GameManager.instance.alphaMaskMat);
		layer3Material.SetTexture("_AlphaTex",layer2Mask.texture);
		spriteLayer2.material=layer3Material;
		showStickedIcon=true;
	}

	public void DetachSprite()
	{
		if (!mouseEnabled)return;
		showStickedIcon=false;
		spriteRenderer.sprite=null;
		spriteLayer1.sprite=null;
		spriteLayer2.sprite=null;
		spriteRenderer.enabled=false;
		spriteLayer1.enabled=false;
		spriteLayer2.enabled=false;
		// Destroying the per-attach material copies here keeps them from piling up across attach
		// and detach cycles.
		DestroyImmediate(layer1Material);
		DestroyImmediate(layer2Material);
		DestroyImmediate(layer3Material);
	}

	void OnDestroy(){
		if (!mouseEnabled)return;
		DestroyImmediate(layer1Material);
		DestroyImmediate(layer2Material);
		DestroyImmediate(layer3Material);
	}
}
