/*
 * Holds references to a pot prefab's inside and front objects and three materials, and destroys
 * those three materials immediately when this object is destroyed.
 */
using UnityEngine;

public class InventoryItemPrefab : MonoBehaviour
{		
	public GameObject potInside;
	public GameObject potFront;
	public Material itemImageMat;
	public Material potInsideMat;
	public Material potFrontMat;
	
	void OnDestroy()
	{
		DestroyImmediate(itemImageMat);
		DestroyImmediate(potInsideMat);
		DestroyImmediate(potFrontMat);
	}
}
