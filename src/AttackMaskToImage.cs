/*
 * Holds a mask texture and an Image field; its Start and Update are empty.
 */
using UnityEngine;

public class AttackMaskToImage : MonoBehaviour
{
    public Texture2D maskTexture;

    UnityEngine.UI.Image image;

    void Start()
    {
    }

    void Update()
    {

    }
}
