/*
 * Central audio control reached through GetInstance. It maps each Sfx value to an
 * inspector-assigned AudioSource, plays or stops music and effects, and pauses everything at once.
 * SetPause records which child sources were playing so that only those are played again on resume,
 * and PlaySound ignores requests while paused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SuperSushiMerge
{
	public class AudioManager : MonoBehaviour
	{
		public enum Sfx
		{
			Engine,
			Drift,
			Crash,
			Beep,
			BeepHigh,
			Slide,
			Boost,
			IntroEngine,
			Coin,
			StageCompleted
		}

		private static AudioManager instance;

		public AudioSource music;
		public AudioSource sfxEngine;
		public AudioSource sfxDrift;
		public AudioSource sfxCrash;
		public AudioSource sfxBeep;
		public AudioSource sfxBeepHigh;
		public AudioSource sfxSlide;
		public AudioSource sfxBoost;
		public AudioSource sfxIntroEngine;
		public AudioSource sfxCoin;
		public AudioSource sfxStageCompleted;

		private AudioSource[] allAudios;
		private bool paused = false;
		private List<AudioSource> pausedAudios = new List<AudioSource>();

		private void Awake ()
		{
			instance = this;
			// Only AudioSources under this object at Awake are collected, so SetPause does not
			// touch sources added later.
			allAudios = GetComponentsInChildren<AudioSource> ();
		}

		public static AudioManager GetInstance ()
		{
			return instance;
		}

		public void PlayMusic (bool play = true)
		{
			if (play) {
				music.Play ();
			}
			else {
				music.Stop ();
			}
		}

		public void PauseMusic ()
		{
			music.Pause ();
		}

		public void PlaySound (Sfx sfx, bool play = true)
		{
			// Requests made while paused are dropped, not queued, so they do not play on resume.
			if (paused)
				return;
			var audio = GetSound (sfx);
			if (audio != null) {
				if (play) {
					// A looping sound that is already playing keeps going, while any other sound
					// is restarted.
					if (!(audio.isPlaying) || !audio.loop) {
						audio.Play ();
					}
				}
				else {
					if (audio.isPlaying) {
						audio.Stop ();
					}
				}
			}
		}

		public void SetPause (bool value)
		{
			// Repeated calls with the same value return early, which keeps a second pause from
			// clearing the list of paused sources.
			if (value == paused)
				return;
			paused = value;
			if (paused) {
				pausedAudios.Clear ();
				for (int i = 0; i < allAudios.Length; ++i) {
					if (allAudios [i].isPlaying) {
						allAudios [i].Pause ();
						pausedAudios.Add (allAudios [i]);
					}
				}
			}
			else {
				for (int i = 0; i < pausedAudios.Count; ++i) {
					pausedAudios [i].Play ();
				}
				pausedAudios.Clear ();
			}
		}

		public AudioSource GetSound (Sfx soundId)
		{
			switch (soundId) {
			case Sfx.Engine:
				return sfxEngine;
			case Sfx.Drift:
				return sfxDrift;
			case Sfx.Crash:
				return sfxCrash;
			case Sfx.Beep:
				return sfxBeep;
			case Sfx.BeepHigh:
				return sfxBeepHigh;
			case Sfx.Slide:
				return sfxSlide;
			case Sfx.Boost:
				return sfxBoost;
			case Sfx.IntroEngine:
				return sfxIntroEngine;
			case Sfx.Coin:
				return sfxCoin;
			case Sfx.StageCompleted:
				return sfxStageCompleted;	
			default:
				// Unknown values give null, which PlaySound treats as nothing to play.
				return null;
			}
		}
	}
}
