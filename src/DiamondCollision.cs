/*
 * Diamond pickup that registers itself as a static singleton in Awake. When a Player-tagged
 * collider enters its trigger, it plays the catch sound and particles, computes a speed factor for
 * PlayerPosition, marks the diamond held, notifies both walls, shows a localized notice for 2.5
 * seconds and records the pickup time. Afterwards Update parents it to the player, eases it to an
 * offset there and turns it upright. Destroy marks the level lost and pauses via MenuBehaviour.
 */
using UnityEngine;
using System.Collections;

public class DiamondCollision : MonoBehaviour
{
	private static DiamondCollision instance = null;
	
	[SerializeField]
	private float speedUpRate = 0.5f;
	
	[SerializeField]
	private GameObject text;
	
	private float takeTime;
	
	[SerializeField]
	private AudioClip DestroyingAudioClip;
	
	[SerializeField]
	private GameObject diamondCatchFx;
	[SerializeField]
	private GameObject diamondDestroyFx;
	
	[SerializeField]
	private GameObject goBackTuto;
	
	[SerializeField]
	private float refletTimeMin = 3f;
	
	[SerializeField]
	private float refletTimeMax = 8f;
	private float refletTime;
	
	private bool isCollidedPlayer;
	
	private bool isDestroyed;
	
	private PackedSprite packedSprite;
	
	private GameObject[] walls;
	
	/// <summary>
	/// Offset from the player's origin that MoveToPlayer eases the diamond toward.
	/// </summary>
	private Vector3 localPos = new Vector3(0f, -0.5f, -0.001f);
	
	private bool rotate = true;
	
	private bool move = true;
	
	public float TakeTime { get {return takeTime;} }
	
	public static DiamondCollision Instance { get { return instance; } }
	
	private void Awake()
	{
		instance = this;
	}
	
	private void Start()
	{
		// A stored soundsState of 0 mutes this object's AudioSource; any other value unmutes it.
		if(PreviewLabs.PlayerPrefs.GetInt("soundsState") == 0)
		{
			audio.mute = true;	
		}
		else
		{
			audio.mute = false;
		}
		
		diamondDestroyFx.GetComponent<ParticleEmitter>().emit = false;
		diamondCatchFx.GetComponent<ParticleEmitter>().emit = false;
		
		// Replaces the prefab reference with a hidden live copy, so OnTriggerEnter and the
		// coroutine act on that copy.
		text = (GameObject)Instantiate(text);
		SpriteText textSprite = text.GetComponentInChildren<SpriteText>();
		textSprite.Text = Localization.Text(Localization.Id.DiamondCatched);
		text.name = "HurryUp";
		text.transform.position = new Vector3(0f, 16f, -0.06f);
		textSprite.characterSize = 1.2f;
		text.SetActiveRecursively(false);
		
		
		if(goBackTuto)
		{
			goBackTuto = (GameObject)Instantiate(goBackTuto); 
			goBackTuto.SetActiveRecursively(false);
		}
		
		refletTime = Random.Range(refletTimeMin, refletTimeMax);
		
		packedSprite = GetComponent<PackedSprite>();
		// OnTriggerEnter uses the WallMovement on the parents of walls[0] and walls[1], so at
		// least two Wall-tagged objects must exist at Start.
		walls = GameObject.FindGameObjectsWithTag("Wall");
		
		Vector3 temp = transform.position;
		temp.z = 0.001f;
		transform.position = temp;
	}
	
	private void Update()
	{
		if(isCollidedPlayer)
		{
			if(move)
			{
				MoveToPlayer();
			}
			
			if(rotate)
			{
				Rotate();
			}
		}
		
		// The glint timer runs only while the diamond is parented and the game is playing.
		if(transform.parent != null && MenuBehaviour.Instance && MenuBehaviour.Instance.GetIsPlaying())
		{
			refletTime -= Time.deltaTime;
			if(refletTime <= 0)
			{
				packedSprite.PlayAnim(2);
				refletTime = Random.Range(refletTimeMin, refletTimeMax);
			}
		}
	}
	
	private void Rotate()
	{
		float rotZ = transform.localRotation.eulerAngles.z;
		// Turns toward the nearer upright angle at 180 degrees per second: above 180 it climbs to
		// 360, otherwise it falls to 0. For example, 270 reaches 360 in 0.5 s.
		if(rotZ > 180f)
		{
			rotZ += 180f * Time.deltaTime;
			if(rotZ >= 360f)
			{
				transform.localRotation = Quaternion.Euler(0f,0f,0f);
				rotate = false;
			}
			else
			{
				transform.localRotation = Quaternion.Euler(0f,0f,rotZ);
			}
		}
		else
		{
			rotZ -= 180f * Time.deltaTime;
			if(rotZ <= 0f)
			{
				transform.localRotation = Quaternion.Euler(0f,0f,0f);
				rotate = false;
			}
			else
			{
				transform.localRotation = Quaternion.Euler(0f,0f,rotZ);
			}
		}
	}
	
	private void MoveToPlayer()
	{
		transform.parent = PlayerPosition.Instance.transform;
		
		// Removes 5 × deltaTime of the remaining offset each frame, an exponential approach; at 60
		// fps that is about 8% per frame.
		transform.localPosition -= 5f * (transform.localPosition - localPos) * Time.deltaTime;
		
		// Snaps into place once within 0.1 units (squared distance 0.01) and stops moving.
		if((transform.localPosition - localPos).sqrMagnitude < 0.010000001f)
		{
			transform.localPosition = localPos;
			move = false;
		}
	}
	
	public void Destroy()
	{
		// Runs at most once, and not after the level is already lost.
		if(!isDestroyed && !WinningGame.Instance.GetHasLost())
		{	
			audio.clip = DestroyingAudioClip;	
			audio.loop = false;
			audio.Play();
			
			isDestroyed = true;
			PlayerAnimManager.Instance.IsDestroyedDiamondON();
			
			WinningGame.Instance.SetHasLost(true);
			WinningGame.Instance.failedLevelCause = WinningGame.failedCauses.diamond;
			
			MenuBehaviour.Instance.Pause();
			
			// Only the mesh is hidden; the GameObject and its script stay active.
			GetComponent<MeshRenderer>().enabled = false;
			
			diamondDestroyFx.GetComponent<ParticleEmitter>().Emit();
			diamondDestroyFx.GetComponent<ParticleAnimator>().autodestruct = true;
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		// isCollidedPlayer makes the pickup happen only once.
		if(!isCollidedPlayer && col.tag == "Player")
		{
			isCollidedPlayer = true;
			PlayerAnimManager.Instance.IsCaughtDiamondON();
			
			audio.loop = false;
			audio.Play();
			
			diamondCatchFx.GetComponent<ParticleEmitter>().Emit();
			diamondCatchFx.GetComponent<ParticleAnimator>().autodestruct = true;
			
			if(col.transform.childCount > 0)
			{
				for(int i = 0; i < col.transform.childCount; i++)
				{
					if(col.transform.GetChild(i).tag == "Saphir")
					{
						// Each Saphir child divides the factor; for example, 0.5 with one Saphir
						// of rate 2 gives 0.25.
						speedUpRate /= col.transform.GetChild(i).GetComponent<SaphirCollision>().GetRateSpeed();
					}
				}
			}
			PlayerPosition.Instance.SetSpeeds(speedUpRate);
			
			PlayerAnimManager.Instance.GotDiamondON();
			WinningGame.Instance.SetHasDiamond(true);
			
			walls[0].transform.parent.GetComponent<WallMovement>().GotDiamantON();
			walls[1].transform.parent.GetComponent<WallMovement>().GotDiamantON();
			
			text.SetActiveRecursively(true);
			text.GetComponent<UIPanel>().BringIn();
			
			if(goBackTuto)
				goBackTuto.SetActiveRecursively(true);
			
			StartCoroutine(DismissHurryUpCoroutine());
			
			// Pickup time is seconds since level load minus the paused time reported by
			// TimerManager.
			takeTime = Time.timeSinceLevelLoad - TimerManager.Instance.GetPauseTime();
		}
	}
	
	private IEnumerator DismissHurryUpCoroutine()
	{
		yield return new WaitForSeconds(2.5f);
		text.GetComponent<UIPanel>().Dismiss();
		if(goBackTuto)
		{
			goBackTuto.SetActiveRecursively(false);
		}
	}
	
	public float GetSpeedUpRate()
	{
		return speedUpRate;
	}
	
	public bool GetIsCollidedPlayer() { return isCollidedPlayer; }
}
