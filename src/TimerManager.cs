/*
 * Runs the level's on-screen countdown: a digit label spawned from a prefab, rotated to follow
 * gravity, turning red near the end and backed by voice and tick sounds. Counting starts only
 * after SetCanStartCountDown(true), and frames spent paused, won or lost are added to pauseTime so
 * they are not counted. When the count reaches zero with no win or loss, it shows the trap banner,
 * starts the ground movement and its sound, and tells MusicManager to ramp its pitch. While play
 * is active it also logs each frame's rate and play time into two parallel lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerManager : MonoBehaviour
{

	/********** CONST **********/

	private const float DIV_180_PI = 180f / Mathf.PI;

	/*********** GAME OBJECTS ***********/

	[SerializeField]
	private GameObject timer;
	[SerializeField]
	private GameObject text;
	[SerializeField]
	private AudioSource VoiceSource;
	[SerializeField]
	private AudioClip Clipcatch;
	[SerializeField]
	private AudioClip ClipTouchScreen;
	[SerializeField]
	private AudioClip ClipTicTiac;
	[SerializeField]
	private AudioClip[] Clip = new AudioClip[6];

	/********** SETTINGS **********/

	[SerializeField]
	private Vector3 position = new Vector3(-4, 18.5f, -1);
	[SerializeField]
	private float countDown = 10f; 						// 10 sec 
	[SerializeField]
	private float maxRedTime = 5f; 						// 5 sec
	[SerializeField]
	private Vector3 trapPosition = new Vector3(0, 1.1f, -1);

	/********** TIMER **********/

	private float remainingTime; 						// seconds
	/// <summary>
	/// Accumulated seconds that must not count against the timer; this includes frames before the
	/// countdown starts whenever play is not active.
	/// </summary>
	private float pauseTime; 							// seconds
	private int intRemainingTime;
	/// <summary>
	/// The previous frame's whole-second value; when it differs from intRemainingTime, a tick
	/// plays.
	/// </summary>
	private int intLastRemainingTime;
	private float gravityAngle;

	private bool canStartCountDown = false;
	private bool isStartedCountDown = false;
	/// <summary>
	/// Holds a start timestamp in real time at first, then the elapsed seconds up to the first
	/// counting frame (see Update).
	/// </summary>
	private float beginningWaitTime;
	private bool canPlayTouchScreen = true;

	// Helpers
	private GameObject textBegin;
	private GameObject textCatch;
	private GameObject textGround;
	private GameObject textSaphirMessage;
	
	private SpriteText timerSpriteText;
	/// <summary>
	/// One flag per spoken second, so each number's voice clip plays only once.
	/// </summary>
	private bool[] hasSaid = new bool[6];

	/********* FOR GRAPHICORES **********/
	private List<float> fpsList = new List<float>();
	/// <summary>
	/// Filled in step with fpsList, so entries pair by index.
	/// </summary>
	private List<float> timeList = new List<float>();
	
	public List<float> FpsList {
		get {
			return fpsList;
		}
	}
	public List<float> TimeList {
		get {
			return timeList;
		}
	}

	/********** SINGLETON **********/

	private static TimerManager instance = null;
	public static TimerManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
	}

	/********** STARTUP **********/

	void Start()
	{

		beginningWaitTime = Time.realtimeSinceStartup;

		// Timer init
		remainingTime = countDown;
		// Ceiling, so 9.2 seconds shows as 10 and the final second shows 01 until the time reaches
		// 0.
		intLastRemainingTime = intRemainingTime = Mathf.CeilToInt(remainingTime);

		// Instantiate
		timer = (GameObject)Instantiate(timer);

		timerSpriteText = timer.GetComponent<SpriteText>();
		GravityController.Instance.SetTimer(timer);
		timer.transform.position = position;
		UpdateText();

		//Sounds
		if (PreviewLabs.PlayerPrefs.GetInt("soundsState") == 0)
		{
			timer.audio.mute = true;
			VoiceSource.mute = true;
		}
		else
		{
			timer.audio.mute = false;
			VoiceSource.mute = false;
		}

		//Instantiate the Helpers
		textGround = (GameObject)Instantiate(text);
		SpriteText s = textGround.GetComponentInChildren<SpriteText>();
		s.Text = Localization.Text(Localization.Id.TrapActivated);
		s.Color = Color.red;
		textGround.transform.position = trapPosition;
		// The trap banner stays hidden until the countdown expires.
		textGround.SetActiveRecursively(false);
	}

	/********** UPDATE **********/

	void Update()
	{
		// With no MenuBehaviour in the scene, rotation, pause tracking and frame logging are all
		// skipped.
		if (MenuBehaviour.Instance) {
			if (MenuBehaviour.Instance.GetIsPlaying()) {
				UpdateRotation();
			}
		}

		if (MenuBehaviour.Instance) {
			// Time added here is subtracted from level time in UpdateTime, so the countdown
			// freezes while paused or decided.
			if (!MenuBehaviour.Instance.GetIsPlaying() || WinningGame.Instance.GetHasWon() || WinningGame.Instance.GetHasLost()) {
				pauseTime += Time.deltaTime;
			}

			if (MenuBehaviour.Instance.GetIsPlaying() 
			    && !WinningGame.Instance.GetHasWon() 
			    && !WinningGame.Instance.GetHasLost()) {
				// 1 / deltaTime gives the frame rate; for example, a 0.02 s frame gives 50.
				fpsList.Add(1 / Time.deltaTime);
				timeList.Add(Time.timeSinceLevelLoad - pauseTime);
			}
		}

		if (canStartCountDown) {
			if (!isStartedCountDown) {
				// The flag limits the setup below to the first counting frame.
				isStartedCountDown = true;

				// Turns the start timestamp into a duration: the real-time seconds from Start to
				// the first counting frame.
				beginningWaitTime = Time.realtimeSinceStartup - beginningWaitTime;

				foreach (GameObject wind in GameObject.FindGameObjectsWithTag("Wind")) {
					wind.audio.Play();
				}

				// Water and windFalls sfx start
				foreach (GameObject waterfall in GameObject.FindGameObjectsWithTag("Waterfall")) {
					waterfall.audio.Play();
					// Waterfall loops start playing at zero volume.
					waterfall.audio.volume = 0f;
				}
			}

			if (remainingTime > 0 && !WinningGame.Instance.GetHasLost() && !WinningGame.Instance.GetHasWon()) {
				UpdateTime();
				UpdateText();
				UpdateVoice();
				PlayTicTacSound();
			} else if (timerSpriteText.Text != string.Empty) {
				timerSpriteText.Text = string.Empty;
				if (!WinningGame.Instance.GetHasLost() && !WinningGame.Instance.GetHasWon()) {
					textGround.SetActiveRecursively(true);
					textGround.GetComponent<UIPanel>().BringIn();
					StartCoroutine(DismissTextGroundCoroutine());
					GroundMovement.Instance.SetBeginningTime(Time.timeSinceLevelLoad);
					GroundMovement.Instance.PlayTriggerGroundSound();
					MusicManager.Instance.SetPitch();
				}
			}

			// Saved after the checks so that next frame's PlayTicTacSound compares against this
			// frame's value.
			intLastRemainingTime = intRemainingTime;
		}
	}

	private IEnumerator DismissTextGroundCoroutine() {
		yield return new WaitForSeconds(2.5f);
		textGround.GetComponent<UIPanel>().Dismiss();
	}

	private void UpdateRotation()
	{
		timer.transform.rotation = 
			Quaternion.Euler(new Vector3(0, 0, gravityAngle * DIV_180_PI));
	}

	private void UpdateTime()
	{
		// Level time minus paused time, capped at countDown; for example, countDown 10 with 14 s
		// since load and 6 s paused gives 2 s left.
		remainingTime = Mathf.Min(countDown, countDown - (Time.timeSinceLevelLoad - pauseTime));
		intRemainingTime = Mathf.CeilToInt(remainingTime);
	}
	
	private void UpdateText()
	{
		// Pads single digits with a zero, so 7 shows as 07.
		if (intRemainingTime > 9) {
			timerSpriteText.Text = intRemainingTime.ToString();
		} else {
			timerSpriteText.Text = "0" + intRemainingTime.ToString();
		}

		// With the default maxRedTime of 5, the label turns red from 05; the color check avoids
		// reassigning it every frame.
		if (intRemainingTime <= maxRedTime 
		    && timer.renderer.material.color != Color.red) {
			timer.renderer.material.color = Color.red;
		}
	}
	
	private void UpdateVoice()
	{
		// Above 5 seconds, the touch-screen sound and the catch voice play once.
		if (remainingTime > 5) {
				if (canPlayTouchScreen == true) {
					timer.audio.clip = ClipTouchScreen;
					timer.audio.Play();
					VoiceSource.clip = Clipcatch;
					VoiceSource.Play();
				
					canPlayTouchScreen = false;
				}
				
		}
		else if (!hasSaid[intRemainingTime]) 
		{
			VoiceSource.clip = Clip[intRemainingTime];
			VoiceSource.Play();
			hasSaid[intRemainingTime] = true;
		}

	}
	
	private void PlayTicTacSound()
	{
		// Ticks once per whole-second change, for example when the display goes from 08 to 07.
		if (intRemainingTime != intLastRemainingTime) {
			timer.audio.clip = ClipTicTiac;
			timer.audio.Play();
		}
	}

	/// <summary>
	/// This is a duration only after the countdown has started; before that it holds the raw start
	/// timestamp.
	/// </summary>
	public float GetBeginningWaitTime() {
		return beginningWaitTime;
	}
	
	public float GetPauseTime(){
		return pauseTime;
	}
	
	public void SetGravityAngle(float f){
		gravityAngle = f;
	}
	
	/// <summary>
	/// TouchScreenManager sets this on the first touch; Update then begins counting.
	/// </summary>
	public void SetCanStartCountDown(bool b) {
		canStartCountDown = b;
	}
}
