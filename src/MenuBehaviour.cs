/*
 * Drives the menu and in-level UI: it reads and writes settings and progress in PlayerPrefs,
 * switches panels through the panel manager, pauses and resumes level objects, and loads scenes
 * behind a camera fade. In the menu scene, Start syncs the toggle buttons to the saved sound,
 * music and unlock states, and Update maps Escape to the current panel's back button. In a level,
 * Start marks the scene unlocked and leaves the level paused through Pause; Launch must run before
 * Pause can resume play. The Click, Load and Toggle methods take no arguments and are not called
 * in this class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class MenuBehaviour : MonoBehaviour {
	
	[SerializeField]
	private GameObject globalController;
	
	[SerializeField]
	private UIPanelManager panelManager;
	
	[SerializeField]
	private UIPanel PanelU01;
	
	[SerializeField]
	private UIPanel PanelU02;
	
	[SerializeField]
	private UIPanel PanelU03;
	
	[SerializeField]
	private GameObject introScreenU01;
	
	[SerializeField]
	private GameObject introScreenU02;
	
	[SerializeField]
	private GameObject introScreenU03;
	
	[SerializeField]
	private UIBtnLoadScene firstLevelU01;
	
	[SerializeField]
	private UIBtnLoadScene firstLevelU02;
	
	[SerializeField]
	private UIBtnLoadScene firstLevelU03;
	
	[SerializeField]
	private GameObject text;
	
	[SerializeField]
	private GameObject loadingScreen;
	
	/// <summary>
	/// Scene names ending a level group, read in blocks of four per universe by LoadNextLevel; in
	/// demo mode index 1 also marks where the demo stops.
	/// </summary>
	[SerializeField]
	private string[] endGroupLevels;
	
	/// <summary>
	/// Scene names that end a universe; LoadNextLevel returns to the level chooser after any of
	/// them.
	/// </summary>
	[SerializeField]
	private string[] endUniversLevels;
	
	[SerializeField]
	private GameObject backgroundMenu;
	
	[SerializeField]
	private UIPanel blackPanel;
	
	[SerializeField]
	private SoundManager soundManager;
	
	[SerializeField]
	private GameObject firstPanelDemo;
	
	[SerializeField]
	private GameObject firstPanel;
	
	/// <summary>
	/// Selects the Pause path: while true, Pause switches between running and frozen gameplay;
	/// while false, Pause only calls JustPause.
	/// </summary>
	private bool launched; //VIENS DE JOUER UN NIVEAU
	
	/// <summary>
	/// Gameplay-freeze flag for the launched path; Start flips it to false, so a level begins
	/// frozen until Launch and the next Pause.
	/// </summary>
	private bool isPlaying = true; // if you invert it, you need to set isJustPlaying = true;
	/// <summary>
	/// Play/pause flag for the panel-only pause used while launched is false.
	/// </summary>
	private bool isJustPlaying = true;
	/// <summary>
	/// Set only after a level's Start, so the pause panel never appears during that first freeze.
	/// </summary>
	private bool canDisplayPauseMenu;
	/// <summary>
	/// Set once the pause panel has been shown, after which resuming also plays the back sound.
	/// </summary>
	private bool canPlayBack;
	private bool isLoading;
	private int sceneToLoad;
	private AsyncOperation ao;
	/// <summary>
	/// Components disabled by DisableScripts that EnableScripts must turn back on; it is cleared
	/// and refilled on every freeze.
	/// </summary>
	private ArrayList scripts = new ArrayList();
	
	/// <summary>
	/// Frame times gathered by Update and averaged and emptied once a second by FpsCoroutine.
	/// </summary>
	private Queue<float> dtQueue = new Queue<float>();
	
	/// <summary>
	/// Last instance to run Awake; a later scene's copy replaces an earlier one.
	/// </summary>
	private static MenuBehaviour instance = null;
	
	private bool inMenu;
	
	private AudioSource musicSource;
	
	private SpriteText FPS;
	private SpriteText FPSmoy;
	
	private UIStateToggleBtn pauseButton;
	private UIButton touchScreenButton;
	
	private UIPanel unlockPanel;
	
	private static Dictionary<string, int> bg;
	
	public static MenuBehaviour Instance {
		get { return instance; }
	}
	
	/// <summary>
	/// Sets the static instance first so other objects can reach it from their own Start. When no
	/// object is tagged GameController, it adds a camera fade, sets it fully opaque at once, then
	/// animates from 0.75 over two seconds so the scene fades in.
	/// </summary>
	void Awake() {
		
		instance = this;
		
		if (GameObject.FindGameObjectWithTag("GameController") == null) {
			iTween.CameraFadeAdd();
			iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0f, "easetype", iTween.EaseType.easeInOutSine));
			iTween.CameraFadeFrom(iTween.Hash("amount", 0.75f, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
		}
		
		GameObject target = GameObject.Find("UnlockPanel");
		if (target) {
			unlockPanel = target.GetComponent<UIPanel>();
		}
	}
	
	void Start() {
		
		// Sleep timeout is set before anything else so the screen settings apply for the whole
		// scene.
		Screen.sleepTimeout = 0;
		
		// The scene name "Menu" is the only thing that tells the menu apart from a level, and the
		// rest of Start branches on it.
		inMenu = Application.loadedLevelName == "Menu";
		if (!inMenu) {
			// Any level that gets loaded is recorded as unlocked and saved at once, so it counts
			// as unlocked even if the player leaves before winning.
			if (!PlayerPrefs.GetBool(
					Application.loadedLevelName + "_IsUnlocked"
					)) {
				PlayerPrefs.SetBool(
						Application.loadedLevelName + "_IsUnlocked", 
						true);
				PlayerPrefs.Flush();
			}
			TouchScreenManager.Instance.enabled = true;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer &&
				GameCenterBinding.isGameCenterAvailable() &&
				!GameCenterBinding.isPlayerAuthenticated()){
			GameCenterBinding.authenticateLocalPlayer();
		}
		
		// Missing sound and music keys default to 1, meaning on; ClearSaves writes the same
		// defaults.
		if(!PlayerPrefs.HasKey ("soundsState")) {
			PlayerPrefs.SetInt("soundsState", 1);
		}
		if(!PlayerPrefs.HasKey ("musicState")) {
			PlayerPrefs.SetInt("musicState", 1);
		}
		PlayerPrefs.Flush();
		
		soundManager.Flush();
		
		musicSource = GetComponent<AudioSource>();   
		// Music is muted when musicState is 0; ToggleMusic keeps the key and the mute flag in
		// step.
		musicSource.mute = PlayerPrefs.GetInt("musicState") == 0;
		
		if (inMenu) {
			// The toggle buttons start in their default state, so they are flipped only when the
			// saved value is 0, which makes them match the saved settings.
			if (PlayerPrefs.GetInt("soundsState") == 0) {
				GameObject.Find("Sounds").GetComponent<UIStateToggleBtn>().ToggleState();
			}
			if (PlayerPrefs.GetInt("musicState") == 0) {
				GameObject.Find("Music").GetComponent<UIStateToggleBtn>().ToggleState();
			}
			if (PlayerPrefs.GetBool("isUnlockedAll")) {
				GameObject.Find("UnlockAll").GetComponent<UIStateToggleBtn>().SetToggleState(0);
			} else {
				GameObject.Find("UnlockAll").GetComponent<UIStateToggleBtn>().SetToggleState(1);
			}
						
			// In demo mode the demo panel is moved under the panel manager and renamed FirstPanel,
			// so it takes the place of the normal first panel, which is detached.
			if (Common.ModeDemo) {
				
				firstPanel.transform.parent = null;
				firstPanelDemo.transform.parent = panelManager.transform;
				firstPanelDemo.name = "FirstPanel";
			}
			
		} else { //niveau
			
			// launched is set around this Pause call so it takes the freeze path (isPlaying goes
			// from true to false and scripts are disabled), then cleared so later Pause calls go
			// to JustPause until Launch.
			launched = true;
			
			Pause ();
			if (musicSource) {
				musicSource.Stop ();
			}
			MusicManager.Instance.PlayMusic ();
			
			launched = false;
			
			PlayerAnimManager.Instance.GetComponent<PackedSprite> ().UnpauseAnim ();
			canDisplayPauseMenu = true;
			
			// Stores the current level name on the global controller, which the level chooser
			// loaders use.
			globalController.GetComponent<UniversPanelsLoader> ().SetPreviousLevel (Application.loadedLevelName);
			SetPauseText (Localization.Text (Localization.Id.Pause));
		}
		
		
		// Only one GlobalController is created: the copy is named so that later Find calls detect
		// it, and then Reset is called on the referenced globalController.
		if (GameObject.Find ("GlobalController") == null) {
			Instantiate (globalController).name = "GlobalController";
			globalController.GetComponent<UniversPanelsLoader> ().Reset ();
		}
        
        if (GameObject.Find("FPS")) {
            FPS = GameObject.Find("FPS").GetComponent<SpriteText>();
        }
		
		if (GameObject.Find("FPSmoy")) {
			FPSmoy = GameObject.Find("FPSmoy").GetComponent<SpriteText>();
			// The averaging coroutine starts only when the FPSmoy label exists; otherwise Update
			// never fills dtQueue.
			StartCoroutine(FpsCoroutine());
		}
			
		GameObject target;
		target = GameObject.FindGameObjectWithTag("PauseButton");
		if (target) {
			pauseButton = target.GetComponent<UIStateToggleBtn>();
		}
		target = GameObject.FindGameObjectWithTag("TouchScreen");
		if (target) {
			touchScreenButton = target.GetComponent<UIButton>();
		}
		target = GameObject.Find("UnlockPanel");
		if (target) {
			unlockPanel = target.GetComponent<UIPanel>();
		}
	}
	
	/// <summary>
	/// Once a second it shows the average frame rate as the frame count divided by total frame
	/// time, truncated. Example: 60 frames of 0.02 s give 60 / 1.2 = 50. The queue is then cleared
	/// so each reading covers only the last second.
	/// </summary>
	private IEnumerator FpsCoroutine() {
		while (true) {
			yield return new WaitForSeconds(1f);
			
			float dtTotal = 0;
			foreach (float dt in dtQueue) {
				dtTotal += dt;
			}
			
			FPSmoy.Text =  ((int)(dtQueue.Count / dtTotal)).ToString();
			dtQueue.Clear();
		}
	}
	
	void Update() {
		if (isLoading) {
		}
        if (FPS) {
            // Instant frame rate from the last frame alone: a deltaTime of 0.016 shows 62.
            FPS.Text = ((int)(1.0F / Time.deltaTime)).ToString();
        }
		if (FPSmoy) {
			dtQueue.Enqueue(Time.deltaTime);	
		}
		
		if (inMenu) {	
			// Escape is ignored while the current panel is moving, so a second press cannot start
			// another transition on top of it.
			if (Input.GetKeyDown(KeyCode.Escape) && !IsTransitioning()) {
				
				// Any change-panel button in the current panel named Button_Back, No or Quit is
				// treated as if it had been clicked: its sound plays, its method is invoked after
				// its delay, and its panel slides in from the left. If several match, each is
				// applied in order.
				foreach (UIBtnChangePanel panelSwitch in panelManager.CurrentPanel.GetComponentsInChildren<UIBtnChangePanel>()) {
					switch(panelSwitch.name) {
					
					case "Button_Back":
					case "No":
					case "Quit":
						
						if(panelSwitch.soundOnClick != null) {
							panelSwitch.soundOnClick.PlayOneShot(panelSwitch.soundOnClick.clip);
						}
						if (panelSwitch.scriptWithMethodToInvoke != null) {
							panelSwitch.scriptWithMethodToInvoke.Invoke(panelSwitch.methodToInvoke, panelSwitch.delay);
						}
						panelManager.BringIn(panelSwitch.panel, UIPanelManager.MENU_DIRECTION.LEFT);
						
						break;
					}
				}
			}
			
		} else if (Application.platform == RuntimePlatform.Android) {
			// On Android the Menu key pauses only in a level that is neither won nor lost and only
			// when no panel transition is running.
			if (Input.GetKeyDown(KeyCode.Menu) && !IsTransitioning() && 
					!WinningGame.Instance.GetHasLost() && 
					!WinningGame.Instance.GetHasWon()) {
				Pause();
			}
		}
	}
	
	/// <summary>
	/// Looks up the PauseText object by name each call, so a PauseText object must exist when this
	/// runs, as it does when Start calls it in a level.
	/// </summary>
	public void SetPauseText(string s) {
		GameObject text = GameObject.Find ("PauseText");
		text.GetComponent<SpriteText>().Text = s;
		text.transform.parent = text.transform.parent;
		text.transform.position = text.transform.position;
	}
	
	/// <summary>
	/// The first time a universe is opened, while its first level is still not won, the current
	/// panel is dismissed, the intro cinematic is spawned and the cinematic sound plays. After that
	/// first win, the universe's level panel opens directly.
	/// </summary>
	private void ClickOnU01() {
		if (!PlayerPrefs.GetBool(firstLevelU01.scene + "_IsWon")) {
			panelManager.CurrentPanel.Dismiss();
			Instantiate(introScreenU01);
			soundManager.PlayCine();
		} else {
			panelManager.BringIn(PanelU01);
		}
	}
	
	private void ClickOnU02() {
		if (!PlayerPrefs.GetBool(firstLevelU02.scene + "_IsWon")) {
			panelManager.CurrentPanel.Dismiss();
			Instantiate(introScreenU02);
			soundManager.PlayCine();
		} else {
			panelManager.BringIn(PanelU02);
		}
	}
	
	private void ClickOnU03() {
		if (!PlayerPrefs.GetBool(firstLevelU03.scene + "_IsWon")) {
			panelManager.CurrentPanel.Dismiss();
			Instantiate(introScreenU03);
			soundManager.PlayCine();
		} else {
			panelManager.BringIn(PanelU03);
		}
	}
	
	private void ClickOnUPT() {
		panelManager.BringIn("UPT");
	}
	
	private void OpenWebPageF() {
		Application.OpenURL("http://www.facebook.com/ExampleGamePage");
	}

	private void OpenWebPageT() {
		Application.OpenURL("http://twitter.com/#!/ExampleGamePage");
	}
	
	private void OpenWebPageO() {
		Application.OpenURL("http://www.studio.example");
	}
	
	/// <summary>
	/// Opens the store page only on Android and iPhone; other platforms do nothing.
	/// </summary>
	private void OpenWebPageA() {
		switch(Application.platform) {
		case RuntimePlatform.Android:
			Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
			break;
		case RuntimePlatform.IPhonePlayer:
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID");
			break;
		}
	}
	
	/// <summary>
	/// Authenticates first if needed, then asks Game Center for today's leaderboard. When Game
	/// Center is unavailable, the unlock panel shows the scores-unavailable text at once.
	/// </summary>
	private void ShowLeaderboard() {
		if (GameCenterBinding.isGameCenterAvailable()) {
			if(!GameCenterBinding.isPlayerAuthenticated()) {
				GameCenterBinding.authenticateLocalPlayer();
			}
			GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.Today);
		} else { //for some reason game center is unavailable
			StartCoroutine(UnlockOkCoroutine(0f, Localization.Text (Localization.Id.ScoresUnavailable)));
		}
	}
	
	/// <summary>
	/// Deletes all saved progress, then writes back the sound and music defaults so they stay on,
	/// and then returns to scene 0.
	/// </summary>
	private void ClearSaves() {
		PlayerPrefs.DeleteAll();
		
		PlayerPrefs.SetInt("soundsState", 1);
		PlayerPrefs.SetInt("musicState", 1);
		
		PlayerPrefs.Flush();
		LoadMainMenu ();
	}
	
	private void Quit() {
		PlayerPrefs.Flush();
		Application.Quit();
	}
	
	/// <summary>
	/// Quitting the application also flushes PlayerPrefs through Quit, so pending preference writes
	/// are saved.
	/// </summary>
	void OnApplicationQuit() {
		Quit ();
	}
	
    /// <summary>
    /// While launched is false this only toggles the pause panel. While launched is true it flips
    /// isPlaying and either resumes or freezes gameplay. When a freeze happens after a win or a
    /// loss, the result panel is shown instead of the pause panel.
    /// </summary>
    public void Pause() {
		if (!launched) {
			JustPause();
			return;	
		}
		
        isPlaying = !isPlaying;
        if (isPlaying) {
			
			// The pause button may have been disabled by a win or loss panel, so it is turned back
			// on before play resumes.
			if (!pauseButton.controlIsEnabled) {
				pauseButton.controlIsEnabled = true;
			}
			
            Time.timeScale = 1f;
            EnableScripts();
			
			MusicManager.Instance.StopMusic();
			MusicManager.Instance.PlayMusic();
            
			GroundMovement.Instance.GetGroundMovementSound().Play();
			
			foreach (GameObject wind in GameObject.FindGameObjectsWithTag("Wind")) {
                wind.audio.Play();
            }
			foreach (GameObject waterfall in GameObject.FindGameObjectsWithTag("Waterfall")) {
                waterfall.audio.Play();
            }
			panelManager.BringIn("ButtonPause");
			
			// State 1 of the pause button is put back to its play state so the icon matches the
			// running game.
			if (pauseButton.StateNum == 1) {
				pauseButton.ToggleState();
			}
			
			if (canPlayBack) {
				soundManager.PlayBack();
			}
			
        } else {
            DisableScripts();

            GroundMovement.Instance.GetGroundMovementSound().Pause();
			
			MusicManager.Instance.StopMusic();
			
            foreach (GameObject wind in GameObject.FindGameObjectsWithTag("Wind")) {
                wind.audio.Pause();
            }
			foreach (GameObject waterfall in GameObject.FindGameObjectsWithTag("Waterfall")) {
                waterfall.audio.Pause();
            }
			
			if (canDisplayPauseMenu) {
				if (!WinningGame.Instance.GetHasLost() && 
						!WinningGame.Instance.GetHasWon()) {
					panelManager.BringIn("Pause");
					soundManager.PlayPause();
					canPlayBack = true;
				} else {
					// After a win or loss, isPlaying is forced back to true even though scripts
					// stay disabled, so the next Pause call takes the freeze branch again.
					isPlaying = true;
					
					pauseButton.controlIsEnabled = false;
					
					if (WinningGame.Instance.GetHasWon()) {
                    	panelManager.BringIn("Win");
						PlayerAnimManager.Instance.PlayWinSound();
						touchScreenButton.controlIsEnabled = false;
						
						// After a win, any newly reached unlock is shown one second after the win
						// panel.
						string unlockMessage = GetUnlockMessage();
						if (unlockMessage != string.Empty) {
							StartCoroutine(UnlockOkCoroutine(1f, unlockMessage));
						}
                	} else {
                    	panelManager.BringIn(WinningGame.Instance.GetFailedLevelPanel());
						PlayerAnimManager.Instance.PlayLoseSound();
						StartCoroutine(LoseCoroutine());
					}
				}
			}
        }
    }
	
	/// <summary>
	/// Dismisses the current unlock notice and then checks again; because GetUnlockMessage clears
	/// each threshold it reports, this shows pending unlocks one after another.
	/// </summary>
	private void UnlockOk() {
		unlockPanel.Dismiss();
		
		string unlockMessage = GetUnlockMessage();
		if (unlockMessage != string.Empty) {
			StartCoroutine(UnlockOkCoroutine(0f, unlockMessage));
		}
	}
	
	/// <summary>
	/// Waits the given delay, then checks the panel once per frame until its transition ends, so
	/// BringIn is not called while the panel is still moving; only then is the message text set.
	/// </summary>
	public IEnumerator UnlockOkCoroutine(float time, string unlockMessage) {
		yield return new WaitForSeconds(time);
		while (unlockPanel.IsTransitioning) {
			yield return null;	
		}
		unlockPanel.BringIn();
		GameObject.Find("UnlockText").GetComponent<SpriteText>().Text = unlockMessage;
	}
	
	/// <summary>
	/// Touch input stays enabled for two seconds after a loss, then is turned off.
	/// </summary>
	private IEnumerator LoseCoroutine() {
		yield return new WaitForSeconds(2f);
		touchScreenButton.controlIsEnabled = false;
	}
	
	/// <summary>
	/// Only the current panel is checked; other panels may still be moving.
	/// </summary>
	private bool IsTransitioning() {
		if (panelManager.CurrentPanel.IsTransitioning) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Panel-only pause: it shows the Pause or ButtonPause panel and stops or restarts music, but
	/// leaves gameplay scripts and time untouched.
	/// </summary>
	public void JustPause() {
		isJustPlaying = !isJustPlaying;
		if (isJustPlaying) {
			panelManager.BringIn("ButtonPause");
			soundManager.PlayBack();
			MusicManager.Instance.PlayMusic();
        } else {
            panelManager.BringIn("Pause");
            soundManager.PlayPause();
			MusicManager.Instance.StopMusic();
		}
	}
	
	/// <summary>
	/// Forwards a screen touch only when the pause mode now in use is playing: isJustPlaying when
	/// launched is false, isPlaying when it is true.
	/// </summary>
	public void TouchScreen() {
		if ((!launched && isJustPlaying) || (launched && isPlaying)) {
			TouchScreenManager.Instance.TouchScreen();
		}
	}
	
	/// <summary>
	/// Reverses DisableScripts: it turns the tagged level objects back on, resumes gravity bodies
	/// from their saved velocity and re-enables each component stored in scripts.
	/// </summary>
	private void EnableScripts () {
		PlayerPosition.Instance.enabled = true;
        PlayerAnimManager.Instance.GetComponent<PackedSprite>().UnpauseAnim();

		GroundMovement.Instance.enabled = true;
		
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Saphir")) {
			go.GetComponent<SaphirCollision>().enabled = true;
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Door")) {
			go.GetComponent<DoorMovement>().enabled = true;
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Killer")) {
			go.GetComponent<Killer>().enabled = true;
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wall")) {
			go.transform.parent.GetComponent<WallMovement>().enabled = true;
		}
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wheel")) {
			go.GetComponent<WheelBehaviour>().enabled = true;
		}
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Eater")) {
			go.GetComponent<EaterBehaviour>().enabled = true;
			go.GetComponent<PackedSprite>().UnpauseAnim();
		}
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Waterfall")) {
            go.GetComponent<ParticleEmitter>().enabled = true;
			go.GetComponent<WaterfallBehaviour>().enabled = true;
		}
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wind")) {
			go.GetComponent<ParticleEmitter>().enabled = true;
			go.GetComponent<WindBehaviour>().enabled = true;
		}
		
		SpecificGravity specificGravity;
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Hot_Ball")) {
			// Only Hot_Ball objects using gravity were frozen as kinematic with a saved velocity,
			// so only those are restored here; the others come back through scripts.
			if (go.rigidbody.useGravity) {
				
				go.rigidbody.isKinematic = false;
				specificGravity = go.GetComponent<SpecificGravity>();
				specificGravity.enabled = true;
				specificGravity.RestartVelocity();
			}
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Ghost")) {
			
			go.GetComponent<PackedSprite>().UnpauseAnim();
			// Ghosts count as gravity-driven when the rigidbody uses gravity or SpecificGravity
			// reports it is setting gravity. DisableScripts uses the same test, so the same
			// objects are frozen and restored.
			if (go.rigidbody.useGravity || go.GetComponent<SpecificGravity>().getIsSettingGravity()) {
				go.rigidbody.isKinematic = false;
				specificGravity = go.GetComponent<SpecificGravity>();
				specificGravity.enabled = true;
				specificGravity.RestartVelocity();	
			}
		}
		
		for (int i = 0; i < scripts.Count; i++) {
			((MonoBehaviour)scripts[i]).enabled = true;
		}
	}

    /// <summary>
    /// Turns off the player, ground and tagged level objects, and pauses their animations and
    /// particles. Components whose enabled state must be restored later are recorded in scripts.
    /// </summary>
    private void DisableScripts() {
        PlayerPosition.Instance.enabled = false;
        PlayerAnimManager.Instance.GetComponent<PackedSprite>().PauseAnim();
		
        GroundMovement.Instance.enabled = false;
		
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Saphir")) {
            go.GetComponent<SaphirCollision>().enabled = false;
        }

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Door")) {
			go.GetComponent<DoorMovement>().enabled = false;
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Killer")) {
            go.GetComponent<Killer>().enabled = false;
        }
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wall")) {
			go.transform.parent.GetComponent<WallMovement>().enabled = false;
		}

		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wheel")) {
			go.GetComponent<WheelBehaviour>().enabled = false;
		}
        
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Eater")) {
            go.GetComponent<PackedSprite>().PauseAnim();
			go.GetComponent<EaterBehaviour>().enabled = false;
        }

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Waterfall")) {
            go.GetComponent<ParticleEmitter>().enabled = false;
			go.GetComponent<WaterfallBehaviour>().enabled = false;
		}
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wind")) {
			go.GetComponent<ParticleEmitter>().enabled = false;
			go.GetComponent<WindBehaviour>().enabled = false;
		}

        scripts.Clear();
		// PlayerFrightened is recorded only when it is running now, so resuming does not switch it
		// on when it was off.
		if (PlayerFrightened.Instance.enabled) {
			scripts.Add(PlayerFrightened.Instance);
		}
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Spear")) {
			scripts.Add(go.GetComponent<BackAndForthMovement>());
        }
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Wall")) {
			if(go.transform.parent.GetComponent<WallMovement>() != null) {
				scripts.Add(go.transform.parent.GetComponent<WallMovement>());
            }
        }
		
		SpecificGravity specificGravity;
		
		// A Hot_Ball using gravity keeps its velocity in SpecificGravity and goes kinematic so
		// physics stops moving it; a suspended one has its movement script recorded instead.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Hot_Ball")) {
			if (go.rigidbody.useGravity) {
				specificGravity = go.GetComponent<SpecificGravity>();
				specificGravity.SaveVelocity();
				specificGravity.enabled = false;
				go.rigidbody.isKinematic = true;
			} else {
				scripts.Add(go.GetComponent<SuspendedHotBallMovement>());
			}
		}
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Ghost")) {
			
			go.GetComponent<PackedSprite>().PauseAnim();
			if (go.rigidbody.useGravity || go.GetComponent<SpecificGravity>().getIsSettingGravity()) {
				specificGravity = go.GetComponent<SpecificGravity>();
				specificGravity.SaveVelocity();
				specificGravity.enabled = false;
				go.rigidbody.isKinematic = true;
			} else {
				scripts.Add(go.GetComponent<SplineFollower>());
			}
        }

		for (int i = 0; i < scripts.Count; i++) {
			((MonoBehaviour)scripts[i]).enabled = false;
		}
    }

    /// <summary>
    /// Starts the loading sequence on the static instance. In a level it also fades the camera to
    /// 0.75 over one second; in the menu it does not.
    /// </summary>
    public void Loading() {
        MenuBehaviour.Instance.StartCoroutine(MenuBehaviour.Instance.LoadingCoroutine());
		if (Application.loadedLevelName != "Menu") {
			iTween.CameraFadeTo(iTween.Hash("amount", 0.75f, "time", 1f, "easetype", iTween.EaseType.easeInOutSine));
		}
    }

    /// <summary>
    /// After 0.8 s it clears the fade over 0.2 s, spawns the loading screen if one is set, and
    /// marks isLoading. The fade ends at 1.0 s, the same time LoadLevelCoroutine switches scenes.
    /// </summary>
    private IEnumerator LoadingCoroutine() {
        yield return new WaitForSeconds(0.8f);
		
		iTween.CameraFadeTo(iTween.Hash("amount", 0f, "time", 0.2f, "easetype", iTween.EaseType.easeInOutSine));
		
        if (loadingScreen) {
            Instantiate(loadingScreen);
        }
        isLoading = true;
    }
	
    /// <summary>
    /// Stores the build index, then starts the fade and the delayed load; because sceneToLoad is a
    /// single field, a second call within that second replaces the target.
    /// </summary>
    public void LoadScene(int sceneID) {
		sceneToLoad = sceneID;
        Loading();
		StartCoroutine(LoadLevelCoroutine());
    }
	
	private IEnumerator LoadLevelCoroutine() {
        yield return new WaitForSeconds(1f);
        Application.LoadLevel(sceneToLoad);
    }

    public void LoadMainMenu() {
        // Scene 0 in the build order is used as the main menu.
        LoadScene(0);
    }
	
	private void RunAway() {
		Common.Save("runaway");
		LoadLevelChoser();
	}
    
    private void LoadLevelChoser() {
		LoadLevelChoser(CurrentUniverse(), false);
    }
	
	/// <summary>
	/// Hands off to the global controller's loader with the universe prefix, the loader flag and
	/// false for demo; LoadLevelChoserDemo passes true instead.
	/// </summary>
	private void LoadLevelChoser(string universe_, bool loader_) {
        Loading();
		globalController.GetComponent<UniversPanelsLoader>().LoadSceneLoader(
				universe_, loader_, false);
    }
	
	private void LoadLevelChoserDemo() {
		
        Loading();
		globalController.GetComponent<UniversPanelsLoader>().LoadSceneLoader(
				CurrentUniverse(), false, true);
    }

	private void LoadFirstLevel() {
        Loading();
        Application.LoadLevel("U01_T00_L001p");
	}
	
	/// <summary>
	/// Takes the first three characters of the scene name as the universe id; a name shorter than
	/// three characters makes Substring throw.
	/// </summary>
	private string CurrentUniverse() {
		return Application.loadedLevelName.Substring(0, 3);
	}

    /// <summary>
    /// Progress is saved as "next" first. Then the level chooser is loaded instead of the next
    /// build index in four cases: the demo's last level, the last scene in the build, a universe's
    /// last level, or a group end whose sapphire threshold is not met (skipped when everything is
    /// unlocked).
    /// </summary>
    private void LoadNextLevel() {
        Common.Save("next");
		
		if (Common.ModeDemo && endGroupLevels[1] == 
				Application.loadedLevelName) {
			LoadLevelChoserDemo();
			return;
		}
		
        if (Application.loadedLevel + 1 >= Application.levelCount) {
			if (Debug.isDebugBuild) {
				Debug.Log("Last Level");
			}
			LoadLevelChoser();
            return;
        }
		for (int i = 0; i < endUniversLevels.Length; i++) {
			if(endUniversLevels[i] == Application.loadedLevelName) {
				if (Debug.isDebugBuild) {
					Debug.Log("End_Univers");
				}
				LoadLevelChoser();
				return;
            } 
		}
		if (!PlayerPrefs.GetBool("isUnlockedAll")) {
			for (int i = 0; i < endGroupLevels.Length; i++) {
				if (endGroupLevels[i] == Application.loadedLevelName) {
					if (Debug.isDebugBuild) {
						Debug.Log("End_Level");
					}
					// Converts the group index into universe and group numbers. Example: index 5
					// gives j = 1 and i = 1, then i = 2 and j = 3, so the keys read are
					// SceneContainer02_03_SaphirsCountToUnlock and U02_TotalSaphirs.
					int j = i % 4;
					i = (i - j) / 4;
					i++; j += 2;
					
					int saphirsToUnlock = PlayerPrefs.GetInt(
							"SceneContainer0"
							+ i + "_0" + j + 
							"_SaphirsCountToUnlock");
					
					if (Debug.isDebugBuild) {
						Debug.Log ("SceneContainer0"
								+ i + "_0" + j + 
								"_SaphirsCountToUnlock"
								+ " : " + 
								PlayerPrefs.GetInt("U0" + i + "_TotalSaphirs") 
								+ "/" 
								+ saphirsToUnlock);
					}
					
					if (PlayerPrefs.GetInt("U0" + i + "_TotalSaphirs") < 
							saphirsToUnlock) {
						LoadLevelChoser();
                        return;
                    }   
                    // The threshold is met, so the search stops and the next build index is
                    // loaded.
                    break;
                }
            }
        }
        LoadScene(Application.loadedLevel + 1);
    }
	
	/// <summary>
	/// Returns the text for the first new unlock, or an empty string if there is none. Group
	/// thresholds are checked before universe thresholds. Each unlock found is saved at once, so it
	/// is reported only once.
	/// </summary>
	private string GetUnlockMessage() {
		// Full game scans three universes of five groups; demo mode scans one universe of two.
		int universes = 3;
		int levels = 5;
		if (Common.ModeDemo) {
			universes = 1;
			levels = 2;
		}
		for (int i = 1; i <= universes; i++) {
			int saphirsTotal = PlayerPrefs.GetInt("U0" + i + "_TotalSaphirs");
			for (int j = 1; j <= levels; j++) {
				int saphirsToUnlock = PlayerPrefs.GetInt(
						"SceneContainer0" + i + 
						"_0" + j + "_SaphirsCountToUnlock");
				
				if (Debug.isDebugBuild) {
					Debug.Log ("SceneContainer0" + i + 
						"_0" + j + "_SaphirsCountToUnlock"
						+ " : " + saphirsTotal + "/"
						+ saphirsToUnlock);
				}
				
				// A threshold of 0 means it has no threshold or was already reported. Once the
				// sapphire total reaches it, it is set to 0 and text UnlockSecond + (j - 2) is
				// returned; for example j = 2 gives UnlockSecond itself.
				if (saphirsToUnlock > 0 && saphirsTotal >= saphirsToUnlock) {
					PlayerPrefs.SetInt("SceneContainer0" + i + 
						"_0" + j + "_SaphirsCountToUnlock", 
						0);
					PlayerPrefs.Flush();
					return Localization.Text(Localization.Id.UnlockSecond + (j - 2));
				}
			}
		}
		
		for (int i = 1; i <= universes; i++) {
			if (!PlayerPrefs.GetBool("U0"+ i + "_IsUnlocked")) {
				int saphirsToUnlock = PlayerPrefs.GetInt(
						"U0" + i + "_SaphirsCountToUnlock");
				
				if (Debug.isDebugBuild) {
					Debug.Log ("U0" + i + "_SaphirsCountToUnlock"
					  	+ " : " + PlayerPrefs.GetInt("Univers_TotalSaphirs")
						+ "/" + saphirsToUnlock);
				}
				
				// Universe unlocks compare the overall sapphire total with the universe's
				// threshold, and the text ids are spaced two apart: i = 2 gives UnlockAztec and i
				// = 3 gives UnlockAztec + 2.
				if (saphirsToUnlock > 0 && PlayerPrefs.GetInt("Univers_TotalSaphirs") >= saphirsToUnlock) {
					PlayerPrefs.SetBool("U0"+ i + "_IsUnlocked", true);
					PlayerPrefs.Flush();
					return Localization.Text(Localization.Id.UnlockAztec + 2 * (i - 2));
				}
			}
		}
		
		return string.Empty;
	}
	
    /// <summary>
    /// Saves with the "retry" tag and reloads the current build index through the normal fade.
    /// </summary>
    private void Retry() {
        Common.Save("retry");
        LoadScene(Application.loadedLevel);
    }
	
	/// <summary>
	/// Returns from the leave-level prompt to the panel the player came from: Win or the
	/// failed-level panel slide in from the right, and Pause slides in from the left.
	/// </summary>
	private void CancelRunAway() {
		if(WinningGame.Instance.GetHasWon()) {
			panelManager.BringIn("Win", UIPanelManager.MENU_DIRECTION.RIGHT);
		} else if (WinningGame.Instance.GetHasLost()) {
			panelManager.BringIn(WinningGame.Instance.GetFailedLevelPanel(), UIPanelManager.MENU_DIRECTION.RIGHT);
		} else {
			panelManager.BringIn("Pause", UIPanelManager.MENU_DIRECTION.LEFT);
		}
	}
	
	private void NoScene() {
		PrintText ("No Scene");
	}
    
	void OnDestroy() {
		// Time scale is reset when this object is destroyed, as on a scene change, so the next
		// scene starts at normal speed.
		Time.timeScale = 1f;
	}
	
	private void ToggleUnlock() {
		if (PlayerPrefs.GetBool("isUnlockedAll")) {
			PlayerPrefs.SetBool("isUnlockedAll", false);
		} else {
			PlayerPrefs.SetBool("isUnlockedAll", true);
		}
		PlayerPrefs.Flush();
	}
	
	private void ToggleSounds() {
		// Any stored value other than 1 is treated as off and becomes 1.
		if(PlayerPrefs.GetInt("soundsState") == 1) {
			PlayerPrefs.SetInt("soundsState", 0);
		} else {
			PlayerPrefs.SetInt("soundsState", 1);
		}
		PlayerPrefs.Flush();
		
		soundManager.Flush();
	}
	
	private void ToggleMusic() {
		if (PlayerPrefs.GetInt("musicState") == 1) {
			PlayerPrefs.SetInt("musicState", 0);
			musicSource.mute = true;
		} else {
			PlayerPrefs.SetInt("musicState", 1);
			musicSource.mute = false;
		}
		PlayerPrefs.Flush();
	}
	
	private void PrintText(string s) {
		// The text field is replaced by the new instance, so each later call clones the previous
		// clone rather than the assigned prefab.
		text = (GameObject)Instantiate(text, new Vector3(0f, -7f, -2f), Quaternion.identity);
        text.GetComponent<MeshRenderer>().materials[0].color = Color.white;
        text.GetComponent<TextMesh>().text = s;
	}
	
	public void BackgroundMenuIn() {
		backgroundMenu.animation.Play("Animation_fond_Title_In");
	}
	
	public void BackgroundMenuInImmediate() {
		backgroundMenu.animation.Play("Animation_fond_Title_Off");
	}
	
	public void BackgroundMenuOut() {
		backgroundMenu.animation.Play("Animation_fond_Title_Out");
	}
	
	public bool GetIsPlaying() {
		return isPlaying;
	}
	
	public bool GetJustPlaying() {
		return isJustPlaying;
	}
	
	public UIPanelManager GetPanelManager () {
		return panelManager;
	}
	
	/// <summary>
	/// Sets the isLoading flag, which Update tests but does not act on.
	/// </summary>
	public void SetIsAsyncLoading(bool b) {
		isLoading = b;
	}
	
	/// <summary>
	/// Lets the next Pause call take the full gameplay path; Start clears this flag again at the
	/// end of a level's setup.
	/// </summary>
	public void Launch() {
		launched = true;
	}
	
	public UIPanel GetBlackPanel() {
		return blackPanel;
	}
	
	public SoundManager GetSoundManager() {
		return soundManager;
	}
}
