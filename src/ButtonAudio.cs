/*
 * Holds the clip a button plays; it has no behaviour.
 */
using UnityEngine;

public class ButtonAudio : MonoBehaviour
{
	public AudioClip buttonSound;
}
