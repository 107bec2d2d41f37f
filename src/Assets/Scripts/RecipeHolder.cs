/*
 * Holds inspector references to a recipe's two ingredient objects and its result.
 */
using UnityEngine;

public class RecipeHolder : MonoBehaviour {

	public GameObject firstIngredient;
	public GameObject secondIngredient;
	public GameObject resultIngredient;
}
