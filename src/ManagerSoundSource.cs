/*
 * Wraps one AudioSource for the sound manager. Init assigns the clip, and Play starts it along
 * with a watcher coroutine. When a non-looping clip ends, the component reports to ManagerSound
 * and destroys its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManagerSoundSource : MonoBehaviour {
	public AudioSource source;
	public AudioClip clip;
	public bool loop;
	public bool paused;
	public List<ManagerSoundSource> reference;
	public int channel;

	public void Init(AudioClip clip, bool loop, int channel, List<ManagerSoundSource> reference) {
	  this.clip = clip;
	  this.loop = loop;
	  this.channel = channel;
	  this.reference = reference;
		source.clip = clip;
	}

	public void Play() {
		source.Play ();
		StartCoroutine (WaitLoop());
	}

	IEnumerator WaitLoop() {
		// A paused source is not playing, so the paused flag keeps a pause from being taken as the
		// end of the clip.
		while(source.isPlaying || paused) {
			yield return null;
		}

		if (loop == true) {
				source.Play ();
				StartCoroutine(WaitLoop());
		} else {
			Stop(true); 
		}
	}

	public void Pause(bool paused) {
		this.paused = paused;
		if (source == null) {
			return;
		}
		if (paused) {
			source.Pause ();
		} else {
			source.UnPause ();
		}
	}

	public void Stop(bool CallManager = true, float duration = 0) {
		if (duration != 0) {
			StartCoroutine (StopRoutine(CallManager, duration));
		} else {	
			StopAllCoroutines();
			if (CallManager) {
				ManagerSound.DiscardSound (this);
				ManagerSound.HitNext(channel);
			}

			source.Stop();
			Destroy(gameObject);
		} 
	}

	IEnumerator StopRoutine(bool CallManager, float duration) {
		float t = 0;
		float v = source.volume;
		while (t < duration) {
			yield return null;
			t += Time.deltaTime;
			// The fade is linear: with duration 2, volume is half its start after one second, then
			// Stop runs with no duration.
			source.volume = v * (1 - t / duration);
		}
		Stop (CallManager);
	}
}
