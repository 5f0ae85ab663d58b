/*
 * Drives the level intro and tutorial prompts as a state machine that advances in Update. Start
 * spawns the touch prompt, the universe name (from the scene-name prefix), the room number, the
 * catch banner and whichever tutorial panels this level uses. The first TouchScreen call leaves
 * the intro: the intro texts are destroyed, the player may move down, TimerManager's countdown is
 * enabled, and MenuBehaviour is launched and then paused. The tutorial level then steps through
 * tips, some timed and some cleared by the player's height; other levels stop after the catch
 * banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchScreenManager : MonoBehaviour {

	/********** ENUMS **********/
	private enum TutoState {
		TouchScreen,
		PreCatch,
		Catch,
		PreTimer,
		Timer,
		PreIncline,
		Incline,
		PreUp,
		Up,
		None};

	/********** GAME OBJECTS **********/
	[SerializeField]
	private bool isTutorialLevel;

	[SerializeField]
	private GameObject timerTuto;
	[SerializeField]
	private GameObject gravityTuto;
	[SerializeField]
	private GameObject upTuto;
	[SerializeField]
	private GameObject diamondTuto;
	[SerializeField]
	private GameObject spikesTuto;
	[SerializeField]
	private GameObject switchTuto;
	[SerializeField]
	private GameObject eatTuto;
	[SerializeField]
	private GameObject highlightPanel;

	[SerializeField]
	private GameObject textTouch;
	[SerializeField]
	private GameObject textUniverse;
	[SerializeField]
	private GameObject textLevel;
	[SerializeField]
	private GameObject textCatch;

	private GameObject player;

	/********** VARIABLES **********/
	// Tuto
	[SerializeField]
	private float tutoTime = 2.5f;
	[SerializeField]
	private float tutoTimeBetween = 0.5f;
	/// <summary>
	/// Set by TouchScreen and cleared at the end of every Update pass that enters the switch, so a
	/// touch is read at most once.
	/// </summary>
	private bool isTouchingScreen;
	private float tutoTotalTime;
	/// <summary>
	/// Seconds left in the current timed state; it is reset on each transition.
	/// </summary>
	private float timer;
	/// <summary>
	/// Player y threshold for the current height-based state: PreTimer and PreIncline need the
	/// player below it, PreUp above it.
	/// </summary>
	private float height;
	private GameObject highlightedObject;

	// State management
	private TutoState state = TutoState.TouchScreen;

	// Graphicores infos
	private static Dictionary<string, int> bh;
	
	/********** SINGLETON **********/

	private static TouchScreenManager instance = null;
	public static TouchScreenManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
	}

	/********** STARTUP **********/

	// Use this for initialization
	void Start () {
		// The height checks need an object tagged Player.
		player = GameObject.FindGameObjectWithTag("Player");

		// Touching Screen
		textTouch = (GameObject)Instantiate(textTouch);
		textTouch.GetComponentInChildren<SpriteText>().Text = 
			Localization.Text(Localization.Id.TouchScreen);
		textTouch.renderer.material.color = Color.white;

		// Universe name
		Localization.Id universeNameId = Localization.Id.NamePyramid;
		// The first three characters of the scene name pick the universe, and any other prefix
		// keeps the Pyramid name; scene names need at least three characters for Substring.
		switch (Application.loadedLevelName.Substring(0,3)) {
		case "U01":
			universeNameId = Localization.Id.NamePyramid;
			break;
		case "U02":
			universeNameId = Localization.Id.NameAztec;
			break;
		case "U03":
			universeNameId = Localization.Id.NamePirate;
			break;
		default: 
			break;
		}
		textUniverse = (GameObject)Instantiate(textUniverse);
		textUniverse.GetComponentInChildren<SpriteText>().Text =
			Localization.Text(universeNameId);
		textUniverse.renderer.material.color = Color.white;

		// Level name
		int levelNumber = Application.loadedLevel - 2;
		levelNumber %= 45;
		levelNumber++;
		textLevel = (GameObject)Instantiate(textLevel);
		// The format adds a space and pads to two digits, so room 7 reads as the Room text
		// followed by " 07".
		textLevel.GetComponentInChildren<SpriteText>().Text =
			Localization.Text(Localization.Id.Room) + levelNumber.ToString(" 00");
		textLevel.renderer.material.color = Color.white;

		// Tuto init
		tutoTotalTime = tutoTime + tutoTimeBetween;
		state = TutoState.TouchScreen;

		// Text to catch
		textCatch = (GameObject)Instantiate(textCatch, new Vector3(0f, 10f, -0.06f), Quaternion.identity);
		SpriteText textCatchST = textCatch.GetComponentInChildren<SpriteText>();
		textCatchST.Text = Localization.Text(Localization.Id.CatchDiamond);
		textCatchST.Color = Color.white;
		textCatch.SetActiveRecursively(false);

		// Tuto preferences
		if (isTutorialLevel) {
			// Tuto for timer
			timerTuto = (GameObject)Instantiate(timerTuto);
			timerTuto.GetComponentInChildren<SpriteText>().Text = 
				Localization.Text(Localization.Id.TutoTimer);
			timerTuto.SetActiveRecursively(false);

			// Tuto for gravity
			gravityTuto = (GameObject)Instantiate(gravityTuto);
			gravityTuto.GetComponentInChildren<SpriteText>().Text =
				Localization.Text(Localization.Id.TutoGravity);
			gravityTuto.SetActiveRecursively(false);

			// Tuto for incline
			upTuto = (GameObject)Instantiate(upTuto);
			upTuto.GetComponentInChildren<SpriteText>().Text =
				Localization.Text(Localization.Id.TutoUp);
			upTuto.SetActiveRecursively(false);

			// Tuto for diamond
			diamondTuto = (GameObject)Instantiate(diamondTuto);
			diamondTuto.SetActiveRecursively(false);

			// Highlight panel
			highlightPanel = (GameObject)Instantiate(highlightPanel);
			highlightPanel.SetActiveRecursively(false);
		} else if (spikesTuto) {
			spikesTuto = (GameObject)Instantiate(spikesTuto);
			spikesTuto.GetComponentInChildren<SpriteText>().Text =
				Localization.Text(Localization.Id.TutoSpikes);
			spikesTuto.SetActiveRecursively(false);
		} else if (switchTuto) {
			switchTuto = (GameObject)Instantiate(switchTuto);
			switchTuto.GetComponentInChildren<SpriteText>().Text =
				Localization.Text(Localization.Id.TutoSwitch);
			switchTuto.SetActiveRecursively(false);
		} else if (eatTuto) {
			eatTuto = (GameObject)Instantiate(eatTuto);
			eatTuto.GetComponentInChildren<SpriteText>().Text =
				Localization.Text(Localization.Id.TutoEat);
			eatTuto.SetActiveRecursively(false);
		}

	}
	
	// Update is called once per frame
	void Update () {
		// While play is not active, only the TouchScreen state keeps running, so the intro can
		// wait for a touch before play begins.
		if (MenuBehaviour.Instance 
		    && (MenuBehaviour.Instance.GetIsPlaying() || state == TutoState.TouchScreen)) {
			switch(state) {
			case TutoState.TouchScreen:
				if (IsTouchingScreen()) {
					Destroy(textTouch);
					Destroy(textUniverse);
					Destroy(textLevel);
					textCatch.SetActiveRecursively(true);
					textCatch.GetComponent<UIPanel>().BringIn();

					// With the defaults the banner gets 3.0 s; the tutorial level uses 3.2 s,
					// which also covers the diamond highlight.
					timer = tutoTotalTime;
					// Tuto
					if (isTutorialLevel) {
						diamondTuto.SetActiveRecursively(true);
						Highlight(DiamondCollision.Instance.gameObject);
						timer = 3.2f;
					} else if (spikesTuto) {
						spikesTuto.SetActiveRecursively(true);
					} else if (switchTuto) {
						switchTuto.SetActiveRecursively(true);
					} else if (eatTuto) {
						eatTuto.SetActiveRecursively(true);
					}

					PlayerPosition.Instance.setCanMoveDown(true);
					// TimerManager performs its one-time countdown setup on its next Update after
					// this.
					TimerManager.Instance.SetCanStartCountDown(true);

					MenuBehaviour.Instance.Launch();
					MenuBehaviour.Instance.Pause();

					state = TutoState.PreCatch;
				}
				break;
			case TutoState.PreCatch:
				timer -= Time.deltaTime;
				// Dismisses the banner once tutoTimeBetween seconds remain; with the defaults that
				// is after 2.5 s, leaving a 0.5 s gap before Catch finishes.
				if (timer < tutoTimeBetween) {
					textCatch.GetComponent<UIPanel>().Dismiss();
					state = TutoState.Catch;

					if (isTutorialLevel) {
						diamondTuto.SetActiveRecursively(false);
					}
				}
				break;
			case TutoState.Catch:
				timer -= Time.deltaTime;
				if (timer < 0) {
					if (isTutorialLevel) {
						timerTuto.SetActiveRecursively(true);
						Unhighlight();
						// Finds the timer label that TimerManager spawned, by its clone name.
						Highlight(GameObject.Find("Timer(Clone)"));
						state = TutoState.PreTimer;
						timer = tutoTotalTime;
						// The player must drop below y 10.5 to clear the timer tip.
						height = 10.5f;
					} else {
						state = TutoState.None;
					}
				}
				break;
			case TutoState.PreTimer:
				if (player.transform.position.y < height) {
					Destroy(timerTuto);
					state = TutoState.Timer;
					// A short gap before the gravity tip appears.
					timer = tutoTimeBetween;
				}
				break;
			case TutoState.Timer:
				timer -= Time.deltaTime;
				if (timer < 0) {
					Unhighlight();
					gravityTuto.SetActiveRecursively(true);
					state = TutoState.PreIncline;
					timer = tutoTotalTime;
					// The gravity tip stays until the player's y falls below 5.
					height = 5.0f;
				}
				break;
			case TutoState.PreIncline:
				if (player.transform.position.y < height) {
					Destroy(gravityTuto);
					state = TutoState.Incline;
					timer = tutoTimeBetween;
				}
				break;
			case TutoState.Incline:
				timer -= Time.deltaTime;
				if (timer < 0) {
					upTuto.SetActiveRecursively(true);
					// Plays the first animation of the finger sprite on the up tip.
					upTuto.transform.FindChild("Finger").GetComponent<PackedSprite>().DoAnim(0);
					state = TutoState.PreUp;
					timer = tutoTotalTime * 2;
					// Unlike the earlier tips, this one clears when the player rises above y 15.
					height = 15.0f;
				}
				break;
			case TutoState.PreUp:
				if (player.transform.position.y > height) {
					Destroy(upTuto);
					state = TutoState.Up;
					timer = tutoTimeBetween;
				}
				break;
			case TutoState.Up:
				timer -= Time.deltaTime;
				if (timer < 0) {
					state = TutoState.None;
				}
				break;
			}
		
			isTouchingScreen = false;
		}
	}
	
	private bool IsTouchingScreen() {
		return isTouchingScreen;
	}
	
	/// <summary>
	/// Public entry point for touch input; the flag is only acted on while the state is
	/// TouchScreen.
	/// </summary>
	public void TouchScreen() {
		isTouchingScreen = true;
	}

	/// <summary>
	/// Moves the target under the highlight panel, which takes the target's old parent and
	/// position, so the panel's BringIn transition carries the target with it; this needs the
	/// highlightPanel instance spawned only for the tutorial level.
	/// </summary>
	private void Highlight(GameObject obj) {
		highlightedObject = obj;
		highlightPanel.SetActiveRecursively(true);
		highlightPanel.transform.parent = highlightedObject.transform.parent;
		highlightPanel.transform.position = highlightedObject.transform.position;
		highlightedObject.transform.parent = highlightPanel.transform;
		highlightPanel.GetComponent<UIPanel>().BringIn();
	}
	
	/// <summary>
	/// Undoes Highlight by returning the object to the panel's parent, which is its original one,
	/// and forcing its local scale back to one; it must follow a Highlight call because it reads
	/// highlightedObject.
	/// </summary>
	private void Unhighlight() {
		highlightedObject.transform.parent = highlightPanel.transform.parent;
		highlightPanel.SetActiveRecursively(false);
		highlightedObject.transform.localScale = Vector3.one;
	}
}
