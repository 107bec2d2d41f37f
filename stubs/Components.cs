// Stand-in for Unity's built-in components used by the scripts: SpriteRenderer, Animator (it keeps the
// triggers set, for the host), BoxCollider2D, Camera, and AudioSource as the sound device: it plays
// nothing and reports each start and stop through Engine.Output.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Material material;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class BoxCollider2D : Component
    {
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>Host API: triggers set and not reset, as the animation graph would see them.</summary>
        public readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && go.tag == "MainCamera" && camera.isActiveAndEnabled) { return camera; }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Uses a fixed view 10 world units tall centred on the camera, so with Screen.height
            // 600 one pixel is 1/60 unit, while Unity takes the scale from the camera's
            // projection.
            float unitsPerPixel = 10f / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                center.y + (position.y - Screen.height / 2f) * unitsPerPixel, center.z + position.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            // Unlike Unity, isPlaying stays true until Stop is called; in Unity it turns false
            // when a non-looping clip ends.
            playing = clip != null;
            Report("play", clip);
        }

        public void Stop()
        {
            if (!playing) { return; }
            playing = false;
            Report("stop", clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Report("play", oneShot); }

        void Report(string action, AudioClip sound)
        {
            if (sound == null) { return; }
            Engine.Output("[sound] " + name + " " + action + " " + sound.name + (mute ? " (muted)" : string.Empty));
        }
    }
}
