using UnityEngine;
using System.Collections;

public class SaphirCollision : MonoBehaviour
{
	//Rate applied of the Saphir before caught
	[SerializeField]
	private
	float rateSpeed = 1.2f;

	//Speed when eaten
	[SerializeField]
	private
	float speedWhenEaten = 0; 

	//Clip sound of the saphir when destroinyed
	[SerializeField]
	private
	AudioClip destroyingSaphirClip;

	//Effects of Saphir
	[SerializeField]
	private
	GameObject saphirCatchFx;
	[SerializeField]
	private
	GameObject saphirDestroyFx;

	//Boolean to check if eaten or destroyed
	private
	bool isEaten = false;
	private
	GameObject eater = null;
	private
	bool isDestroyed = false;

	//Animation reflection in background
	[SerializeField]
	private
	float refletTimeMin = 3.0f;
	[SerializeField]
	private
	float refletTimeMax = 8.0f;
	private
	float refletTime;
	private
	PackedSprite packedSprite;
	
	void Start ()
	{
		//Mute sound
		if (PreviewLabs.PlayerPrefs.GetInt ("soundsState") == 0) {
			audio.mute = true;
		} else {
			audio.mute = false;
		}

		saphirDestroyFx.GetComponent<ParticleEmitter> ().emit = false;
		saphirCatchFx.GetComponent<ParticleEmitter> ().emit = false;

		//First time animation
		refletTime = Random.Range (refletTimeMin, refletTimeMax);
		packedSprite = GetComponent<PackedSprite> ();

		//Adapt the depths according to the name given when they are in Fallself.name
		if (this.name == "Saphir") {
			Vector3 position = this.transform.position;
			position.z = 0.003f;
			this.transform.position = position;
		}
	}
	
	//Update is called once per frame
	void Update ()
	{
		//To follow the eater
		if (isEaten) {
			MoveToEater ();
		}

		//To deactivate the object after the sound is over
		if (isDestroyed && !audio.isPlaying) {
			this.gameObject.active = false;
		}

		//Animation of the saphir if no collision only
		if (transform.parent != null
			&& MenuBehaviour.Instance && MenuBehaviour.Instance.GetIsPlaying ()) {
			//To play randomly : checking each time update is called
			refletTime -= Time.deltaTime;
			if (refletTime <= 0) {
				packedSprite.PlayAnim (2);
				refletTime = Random.Range (refletTimeMin, refletTimeMax);
			}
		}
	}

	//Method to move the saphir caught by the eater to its eater
	void MoveToEater ()
	{
		//Detach the parent of the saphir from the player to detect new colliders
		if (transform.parent == PlayerPosition.Instance.transform) {
			transform.parent = null;	
			
			//Check the sapphirs caught by the player
			WinningGame.Instance.DelSaphirCaught ();
		}

		//Slope to follow the eater
		float coeff = Common.LinearFunction (transform.position, eater.transform.position);
		
		//Direction of the saphir
		int dir;
		if (transform.position.x < eater.transform.position.x) {
			dir = 1;
		} else {
			dir = -1;
		}
		
		//New position to be going to the eater
		transform.position = Common.CircleLineIntersection 
			(transform.position, speedWhenEaten * Time.deltaTime, coeff, dir);

		//If the saphir reaches the eater
		if ((transform.position - eater.transform.position).sqrMagnitude < 0.010000001f) {
			//Saphir is eaten and disappears
			eater.GetComponent<EaterAnimManager> ().SetIsCollidingSaphir (false);
			this.gameObject.active = false;
		}
	}

	public void Destroy ()
	{
		if (!isDestroyed) {

			//Saphir destruction animation
			PlayerAnimManager.Instance.IsDestroyedSaphirON ();
			
			//Check the sapphirs caught by the player
			if (transform.parent == PlayerPosition.Instance.transform) {
				WinningGame.Instance.DelSaphirCaught ();
			}
			
			isDestroyed = true;
			
			//Deactivate the graphics and activate the destroyed sound
			renderer.enabled = false;
			audio.clip = destroyingSaphirClip;
			audio.loop = false;
			audio.Play ();
			
			saphirDestroyFx.GetComponent<ParticleEmitter> ().Emit ();
		}
	}
	
	//To set the boolean to move to the eater
	public void IsEaten (GameObject eater)
	{
		isEaten = true;
		this.eater = eater;
		if (speedWhenEaten == 0) {
			speedWhenEaten = 1.0f;
		}
	}

	//To catch the saphir and activate animation
	void OnTriggerEnter (Collider col)
	{
		//Colliding with player
		if (col.tag == "Player" && !isEaten) { 
			audio.loop = false;
			audio.Play ();
			WinningGame.Instance.AddSaphirCaught ();
			PlayerAnimManager.Instance.IsCaughtSaphirON ();

			//Child of the player to follow it
			transform.parent = col.transform;
			transform.localPosition = new Vector3 (0, 0, 0.01f);

			//Apparition animation
			saphirCatchFx.GetComponent<ParticleEmitter> ().Emit ();

			//Face up at the player rotation
			transform.rotation = Quaternion.Euler (0, 0, col.transform.rotation.eulerAngles.x);
			
			//Speed change of the player
			PlayerPosition.Instance.SpeedRotationDot (rateSpeed);
			if (PlayerPosition.Instance.GetIsFalling ()) {
				PlayerPosition.Instance.SpeedDot (rateSpeed);
			} else {
				PlayerPosition.Instance.SpeedDot (1.0f / rateSpeed);
			}
		}
	}

	//To set the saphir
	public void RePop ()
	{
		//Reactivate the sprite
		isEaten = false;
		this.gameObject.active = true;
		
		StartCoroutine (CollisionableCoroutine ());
	}
	
	//Specific coroutine putting the collider layer
	IEnumerator CollisionableCoroutine ()
	{
		yield return new WaitForSeconds (1);
		
		gameObject.layer = 17;
	}

	//Getter of rate speed
	public float GetRateSpeed()
	{
		return rateSpeed;
	}
}
