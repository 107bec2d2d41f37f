using UnityEngine;

// Sounds of a screen: its music, played when the screen opens, and the sound of leaving it
public class SoundController : MonoBehaviour
{
    public AudioClip musicClip;
    public AudioClip closeSound;
}
