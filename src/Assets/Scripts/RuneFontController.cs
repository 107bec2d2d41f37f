/*
 * Declares a character string, a 34 by 48 cell size, beige and black rune texture arrays, and
 * camera and combiner objects for building a word texture.
 */
using UnityEngine;

public class RuneFontController : MonoBehaviour {
	const string symbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZАБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ -→.,?!:;()*r♥";
	const int runeWidth = 34, runeHeight = 48;

	[SerializeField] Texture2D[] runeBejTextures;
	[SerializeField] Texture2D[] runeBlackTextures;

	public GameObject textureCam;
	public GameObject textureCombiner;
	
	Texture2D wordTexture;
}
