/*
 * Owns the game's sound effects as serialized AudioSources and applies the stored sound setting to
 * every child AudioSource. Start applies that setting and hands the click source to each
 * UIBtnLoadScene in the scene, so their clicks share it; the public Play methods trigger
 * individual effects.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	/* VARIABLES */
	
	#region Cache
	[SerializeField]
	private AudioSource click;
	[SerializeField]
	private AudioSource cine;
	[SerializeField]
	private AudioSource back;
	[SerializeField]
	private AudioSource pause;
	[SerializeField]
	private AudioSource crushedObject;
	#endregion
	
	/* STARTUP */

	void Start() {
		Flush();
		UIBtnLoadScene[] btns =
			(UIBtnLoadScene[])FindObjectsOfType(typeof(UIBtnLoadScene));
		foreach(UIBtnLoadScene btn in btns) {
			btn.soundOnClick = click;
		}
	}
	
	public void Flush() {
		// Only a stored value of exactly 1 leaves the sounds audible; any other value mutes them.
		Flush(PreviewLabs.PlayerPrefs.GetInt("soundsState") != 1);
	}
	
	/// <summary>
	/// Public Flush can be called again after the setting changes, so the new value is applied to
	/// all child sources.
	/// </summary>
	private void Flush(bool mute_) {
		AudioSource[] sources = GetComponentsInChildren<AudioSource>();
		foreach(AudioSource source in sources) {
			source.mute = mute_;
		}
	}
	
	public void PlayCine() {
		StartCoroutine(PlayCineCoroutine());
	}

	private IEnumerator PlayCineCoroutine() {
		// Delays the cinematic sound by one second after PlayCine is called.
		yield return new WaitForSeconds(1f);
		cine.Play();
	}
	
	public void PlayClick() {
		click.Play();
	}
	
	public void PlayBack() {
		back.Play();
	}
	
	public void PlayPause() {
		pause.Play();
	}
	
	public void PlayCrushedObject() {
		crushedObject.Play();
	}
}
