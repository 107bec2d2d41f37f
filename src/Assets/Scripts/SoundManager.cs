using UnityEngine;
using System;
using System.Collections.Generic;

// Music, ambience and sound effects, with fades
public class SoundManager : MonoBehaviour {

	class Fade {
		public AudioSource source;
		public float from;
		public float to;
		public float time;
		public float elapsed;
		public bool stop;
	}

	public static SoundManager instance = null;

	public AudioSource musicSource;
	public AudioSource ambientSource;
	public AudioSource ambientSource2;
	public AudioSource efxSource;
	public AudioClip[] ingameMusic;

	[HideInInspector] public bool fadeInProgress;

	readonly List<Fade> fades = new List<Fade>();
	int ingameMusicNumber;
	int orderedSfxNumber;

	void Awake() {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			// Only the first instance survives. Later ones destroy their whole GameObject.
			Destroy(gameObject);
		}
	}

	void Update() {
		// Iterates over a copy because FinishFade removes entries from the list.
		foreach (Fade fade in fades.ToArray()) {
			fade.elapsed += Time.deltaTime;
			// Linear from the start volume. For example, from 0.2 to 1 over 2 s, after 1 s the
			// volume is 0.6. Clamp01 keeps an overshooting frame at the target.
			fade.source.volume = fade.from + (fade.to - fade.from) * Mathf.Clamp01(fade.elapsed / fade.time);
			if (fade.elapsed >= fade.time) {
				FinishFade(fade);
			}
		}
	}

	// Ends the running fades at once
	public void SkipFade() {
		foreach (Fade fade in fades.ToArray()) {
			FinishFade(fade);
		}
	}

	public void SetVolumeSettings() {
		musicSource.mute = !GameData.musicEnabled;
		ambientSource.mute = !GameData.soundEnabled;
		ambientSource2.mute = !GameData.soundEnabled;
		efxSource.mute = !GameData.soundEnabled;
	}

	public void PlaySingle(AudioClip clip) {
		if (clip != null) {
			efxSource.PlayOneShot(clip);
		}
	}

	// Plays one of the clips at random
	public void RandomizeSfx(params AudioClip[] clips) {
		if (clips != null && clips.Length > 0) {
			PlaySingle(clips[UnityEngine.Random.Range(0, clips.Length)]);
		}
	}

	// Plays the next clip of the array on each call
	public void PlayOrderedSfx(AudioClip[] clips) {
		if (clips != null && clips.Length > 0) {
			// One counter serves every array. With the count at 5 and 3 clips, this plays clip 2.
			PlaySingle(clips[orderedSfxNumber % clips.Length]);
			orderedSfxNumber++;
		}
	}

	public void ResetIngameMusicNumber() {
		ingameMusicNumber = 0;
	}

	// Next track of the in-game playlist, unless one of its tracks plays already
	public void PlayIngameMusic() {
		if (musicSource.isPlaying && Array.IndexOf(ingameMusic, musicSource.clip) >= 0) {
			return;
		}
		// ingameMusic must hold at least one clip, or this indexing and the modulo below fail.
		PlayMusic(ingameMusic[ingameMusicNumber]);
		ingameMusicNumber = (ingameMusicNumber + 1) % ingameMusic.Length;
	}

	public void PlayMusic(AudioClip clip, float fadeTime = 0) {
		Play(musicSource, clip, fadeTime);
	}

	public void PlayAmbient(AudioClip clip, float fadeTime = 0) {
		Play(ambientSource, clip, fadeTime);
	}

	public void PlayAmbient2(AudioClip clip, float fadeTime = 0) {
		Play(ambientSource2, clip, fadeTime);
	}

	public void StopMusic(float fadeTime = 0) {
		Stop(musicSource, fadeTime);
	}

	public void StopAmbient(float fadeTime = 0) {
		Stop(ambientSource, fadeTime);
	}

	public void StopAmbient2(float fadeTime = 0) {
		Stop(ambientSource2, fadeTime);
	}

	void Play(AudioSource source, AudioClip clip, float fadeTime) {
		if (clip == null) {
			Stop(source, fadeTime);
			return;
		}
		// The same clip that is already playing is left alone unless it is fading out to stop. In
		// that case it restarts from silence.
		if (source.isPlaying && source.clip == clip && !fades.Exists(fade => fade.source == source && fade.stop)) {
			return;
		}
		fades.RemoveAll(fade => fade.source == source);
		source.Stop();
		source.clip = clip;
		source.loop = true;
		// Every new clip starts silent and fades up to 1. A fadeTime of 0 or less reaches full
		// volume at once.
		source.volume = 0;
		source.Play();
		StartFade(source, 1, fadeTime, false);
	}

	void Stop(AudioSource source, float fadeTime) {
		if (source.isPlaying) {
			StartFade(source, 0, fadeTime, true);
		}
	}

	void StartFade(AudioSource source, float to, float time, bool stop) {
		// Only one fade per source. The new fade starts from the current volume, so an interrupted
		// fade carries on without a jump.
		fades.RemoveAll(fade => fade.source == source);
		Fade newFade = new Fade { source = source, from = source.volume, to = to, time = time, stop = stop };
		fades.Add(newFade);
		fadeInProgress = true;
		if (time <= 0) {
			// A zero-length fade ends here, so Update never divides by a time of 0.
			FinishFade(newFade);
		}
	}

	void FinishFade(Fade fade) {
		fade.source.volume = fade.to;
		if (fade.stop) {
			fade.source.Stop();
			// Clearing the clip means a later Play of the same clip is not mistaken for one that
			// is already playing.
			fade.source.clip = null;
		}
		fades.Remove(fade);
		fadeInProgress = fades.Count > 0;
	}
}
