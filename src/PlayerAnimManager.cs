/*
 * Chooses the player's sprite animation and sound each frame from flags that other scripts set
 * through the public methods. Update checks in priority order: death (crash or plain), destroyed
 * diamond, then ghost collision, caught diamond or saphir, destroyed saphir, and wind. After those
 * it falls back to transition animation 10 and then a resting pose picked from gotDiamond and
 * isFalling. The caught and destroyed-saphir flags clear themselves once their animation stops,
 * while death and destroyed-diamond flags are never cleared here. A static Instance points to the
 * last object that ran Awake.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimManager : MonoBehaviour {
	
	[SerializeField] private GameObject monkey;
	[SerializeField] private GameObject shatteredScreen;
	
	[SerializeField] private AudioClip FearAudioClip;
	[SerializeField] private AudioClip ScreamAudioClip; 
	[SerializeField] private AudioClip CryAudioClip; 
	[SerializeField] private AudioClip HatAudioClip;
	[SerializeField] private AudioClip DieAudioClip;
	[SerializeField] private AudioClip CrushedAudioClip;
	[SerializeField] private AudioClip HappyAudioClip; 
	[SerializeField] private AudioClip TransitionAudioClip;
	[SerializeField] private AudioClip WinAudioClip;
	[SerializeField] private AudioClip LoseAudioClip;
	
	private bool isFalling;
	private bool gotDiamond;
	private bool isDestroyedDiamond;
	private bool isDestroyedSaphir;
	private bool isCollidingWind;
	private bool isCollidingGhost;
	private bool pauseGame;
	private bool isDead;
	private bool isCrashed;
	private bool isCaughtSaphir;
	private bool isCaughtDiamond;
	/// <summary>
	/// Minimum hold time for wind animation 6: set to 0.5 when 6 starts and counted down only in
	/// the normal branch of Update.
	/// </summary>
	private float timer;
	
	private PackedSprite packedSprite;
	
	/// <summary>
	/// Overwritten by each Awake; null until one runs.
	/// </summary>
	private static PlayerAnimManager instance = null;
	public static PlayerAnimManager Instance { get { return instance; } }
	
	private void Awake () {
		instance = this;
		packedSprite = GetComponent<PackedSprite>();
	}
		
	private void Start () {
		// A stored value of 0 mutes both this audio source and the monkey's; any other value
		// unmutes both.
		if (PreviewLabs.PlayerPrefs.GetInt("soundsState") == 0) {
			audio.mute = true;
			monkey.audio.mute = true;
		}
		else {
			audio.mute = false;
			monkey.audio.mute = false;
		}
	}

	// Update is called once per frame
	void Update () {
		// Death wins over every other state; the index checks make each death animation, sound and
		// shattered screen start only once.
		if (isDead) {
			if (isCrashed) {
				if (packedSprite.CurAnimIndex != 5){
					packedSprite.PlayAnim(5);
					packedSprite.UnpauseAnim();
					PlayAudio(CrushedAudioClip, false);
					Instantiate(shatteredScreen);
				}
			}	
			else if (packedSprite.CurAnimIndex != 3){
				packedSprite.PlayAnim(3);
				packedSprite.UnpauseAnim();
				PlayAudio(DieAudioClip, false);
			}
		}
		
		else if (isDestroyedDiamond) {
			// A destroyed diamond first plays transition 10, then once it stops, crying animation
			// 7, which then stays.
			if (packedSprite.CurAnimIndex != 10 && packedSprite.CurAnimIndex != 7){
				packedSprite.PlayAnim(10);
				PlayAudio(TransitionAudioClip, false);
			}
			else if(!packedSprite.IsAnimating() && packedSprite.CurAnimIndex!= 7){
				packedSprite.PlayAnim(7);
				packedSprite.UnpauseAnim();
				PlayAudio(CryAudioClip, false);
			}
		}
		
		else {
			if (timer > 0) 
				timer -= Time.deltaTime;	
		
			// Animation 8 and the scream start once and hold while the ghost flag is set.
			if (isCollidingGhost) {
				if (packedSprite.CurAnimIndex != 8){
					packedSprite.PlayAnim(8);
					PlayAudio(ScreamAudioClip, false);
				}
			}
							
			else if (isCaughtDiamond) {		
				// The flag lasts until the sprite stops animating; until then happy animation 9 is
				// started once.
				if (!packedSprite.IsAnimating())
					isCaughtDiamond = false;
				else if (packedSprite.CurAnimIndex != 9){
					packedSprite.PlayAnim(9);
					PlayAudio(HappyAudioClip, false);
				}
			}

			else if (isCaughtSaphir) {		
				if (!packedSprite.IsAnimating())
					isCaughtSaphir = false;
				else if (packedSprite.CurAnimIndex != 9){
					packedSprite.PlayAnim(9);
					PlayAudio(HappyAudioClip, false);
				}
			}
			
			else if (isDestroyedSaphir) {
				if (!packedSprite.IsAnimating())
					isDestroyedSaphir = false;
				else if (packedSprite.CurAnimIndex != 4){
					packedSprite.PlayAnim(4);
					PlayAudio(FearAudioClip, false);
				}
			}
			
			else if (isCollidingWind) {
				// Wind restarts animation 6 when the sprite has stopped or shows anything but 6 or
				// 10, and resets the 0.5 s hold.
				if (!packedSprite.IsAnimating() || (packedSprite.CurAnimIndex != 6 && packedSprite.CurAnimIndex != 10)){
					packedSprite.PlayAnim(6);
					PlayAudio(HatAudioClip, false);
					timer = 0.5f;
				}
			}
					
			else if 
			(!packedSprite.IsAnimating() && (packedSprite.CurAnimIndex == 4 || packedSprite.CurAnimIndex == 9)
			|| (packedSprite.CurAnimIndex == 6 && timer <= 0) || packedSprite.CurAnimIndex == 8)
			{
				// Reached after animation 4 or 9 finishes, after 6 has been held 0.5 s, or while 8
				// shows with the ghost flag cleared.
				packedSprite.PlayAnim(10);
				PlayAudio(TransitionAudioClip, false);
			}
			else if (!packedSprite.IsAnimating() || (packedSprite.CurAnimIndex != 10 && packedSprite.CurAnimIndex != 6)){
				if (gotDiamond) {
					if (isFalling) {
						if (packedSprite.CurAnimIndex != 1){
							packedSprite.PlayAnim(1);
							audio.loop = false;
						}				
					}
					
					else {
						if (packedSprite.CurAnimIndex != 2){
							packedSprite.PlayAnim(2);
							audio.loop = false;
						}
					}
				}
				
				else {
					if (packedSprite.CurAnimIndex != 0){
						packedSprite.PlayAnim(0);
						audio.loop = false;
					}
				}
			}
		}
	}
	
	public void PlayWinSound () {
		PlayAudio(WinAudioClip, false);
	}
	
	public void PlayLoseSound () {
		StartCoroutine(LoseSoundCoroutine());
	}
	
	/// <summary>
	/// Plays the lose clip 2 seconds later; PlayAudio swaps the clip, so whatever is playing then
	/// is cut off.
	/// </summary>
	private IEnumerator LoseSoundCoroutine () {
		yield return new WaitForSeconds(2);
		PlayAudio(LoseAudioClip, false);
	}
		
	/// <summary>
	/// The flag sets looping; every call here passes false.
	/// </summary>
	private void PlayAudio (AudioClip ac, bool b) {
		audio.clip = ac;
		audio.loop = b;
		audio.Play();
	}
	
	public void SetIsFalling (bool b) {
		if (isFalling == !b)
			isFalling = b;
	}
	
	public void GotDiamondON() {
		gotDiamond = true;
	}
	
	public void SetIsCollidingWind (bool b) {
		isCollidingWind = b;
	}
	
	public void IsDestroyedDiamondON () {
		isDestroyedDiamond = true;
	}
	
	public void IsDestroyedSaphirON () {
		isDestroyedSaphir = true;
	}
	
	public void SetIsCollidingGhost (bool b) {
		isCollidingGhost = b;
	}
	
	public void IsDeadON () {
		isDead = true;
	}
	
	public void IsCrashedON () {
		isCrashed = true;
	}
	
	public void IsCaughtSaphirON () {
		isCaughtSaphir = true;
	}
	
	public void IsCaughtDiamondON () {
		isCaughtDiamond = true;
	}
}
