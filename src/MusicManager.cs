/*
 * Picks a looping background track for the scene and lets other code pause, resume or speed it up
 * through a static singleton set in Awake. Start mutes the source when the stored musicState is 0
 * and assigns the clip that matches the serialized levelKind, but it does not start playback;
 * PlayMusic does that. After SetPitch is called, Update ramps the source's pitch up toward the
 * serialized target.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	/* ENUMS */
	
	private enum UNIVERS
	{
		menu,
		Univers1,
		Univers2,
		Univers3
	}
	
	/* VARIABLES */
	
	#region Music
	
	private static MusicManager instance = null;
	
	#endregion
	
	#region Settings
	[SerializeField]
	private AudioSource musicSource;
	[SerializeField]
	private float pitch;
	[SerializeField]
	private AudioClip menu;
	[SerializeField]
	private AudioClip Univers1;
	[SerializeField]
	private AudioClip Univers2;
	[SerializeField]
	private AudioClip Univers3;
	[SerializeField]
	private UNIVERS levelKind;
	/// <summary>
	/// Turned on by SetPitch and never cleared here, so once set the ramp check in Update keeps
	/// running every frame.
	/// </summary>
	private bool gottaSetPitch = false;
	#endregion

	/* STARTUP */

	// Use this for initialization
	void Start () {
		// Any stored value other than 0 leaves the music audible.
		if (PreviewLabs.PlayerPrefs.GetInt("musicState") == 0)
		{
			musicSource.mute = true;
		}
		else
		{
			musicSource.mute = false;
		}
		
		switch (levelKind) {
		case UNIVERS.menu:
			musicSource.clip = menu;
			break;
		case UNIVERS.Univers1:
			musicSource.clip = Univers1;
			break;
		case UNIVERS.Univers2:
			musicSource.clip = Univers2;
			break;
		case UNIVERS.Univers3:
			musicSource.clip = Univers3;
			break;
		default:
			break;
		}
		musicSource.loop = true;
	}
	
	/* MUSIC */
	
	public static MusicManager Instance
	{
		get {
			return instance;
		}
	}
	
	void Awake(){
		instance = this;
	}
	
	void Update()
	{
		if (gottaSetPitch) {
			// Pitch rises by one unit per second of frame time; for example, going from 1 to a
			// target of 1.5 takes about half a second. An overshoot on the last step is clamped
			// back to the target by the else branch on the following frame.
			if (musicSource.pitch < pitch) {
				musicSource.pitch += Time.deltaTime;
			}
			else if (musicSource.pitch > pitch) {
				musicSource.pitch = pitch;
			}
		}
	}
	
	public void StopMusic(){
		musicSource.Pause();
	}
	
	public void PlayMusic(){
		musicSource.Play();
	}
	
	public void SetPitch() {
		gottaSetPitch = true;
	}
}
