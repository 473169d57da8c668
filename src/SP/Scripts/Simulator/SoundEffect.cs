using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class SoundEffect : MonoBehaviour {
	[SerializeField]
	private AudioSource _audio;

	private Coroutine retC;
	private Action SeCompEvent;
	private AudioClip playedClip;

	/// <summary>
	/// Play the specified effect with the given clip and volume.
	/// </summary>
	/// <param name="clip"></param>
	/// <param name="volume"></param>
	public void Play(AudioClip clip, float volume = 1f, Action SeCompEvent = null) {
		this.SeCompEvent = SeCompEvent;
		playedClip = clip;
		// This volume belongs to the AudioSource, so it also applies to shots still playing on it.
		_audio.volume = volume;
		// PlayOneShot does not assign _audio.clip. Stop's check sees only a clip set through
		// setClip.
		_audio.PlayOneShot (clip);
		if (this.SeCompEvent != null) {
			// retC keeps only the latest wait, so Stop cancels only that one.
			retC = StartCoroutine (WaitSe ());
		}
	}

	/// <summary>
	/// Stop this instance.
	/// </summary>
	public void Stop(){
		if (_audio.clip != null && _audio.isPlaying) {
			_audio.Stop ();
		}
		clearClip ();

		if (retC != null) {
			StopCoroutine (retC);
			retC = null;
		}
		SeCompEvent = null;
	}

	/// <summary>
	/// Sets the clip.
	/// </summary>
	/// <param name="_clip">Clip.</param>
	public void setClip(AudioClip _clip){
		_audio.clip = _clip;
	}

	/// <summary>
	/// Clears the clip.
	/// </summary>
	public void clearClip(){
		if (_audio.clip != null) {
			_audio.clip = null;
		}
	}

	private IEnumerator WaitSe(){
		if (playedClip != null) {
			float waitTime = playedClip.length;
			// WaitForSeconds runs on scaled time, so a timeScale of 0 holds the callback back.
			yield return new WaitForSeconds (waitTime);
		}
		if (SeCompEvent != null) {
			SeCompEvent ();
		}
		yield break;
	}
}
