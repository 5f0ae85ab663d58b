using UnityEngine;

public class HotBallCollision : MonoBehaviour
{
	//Precision to check if the sphere collide the object
	[SerializeField]
	private
	float sensibility = 0.7f;

	//The effect of the hotball destroyed
	[SerializeField]
	private
	GameObject ieDestroyFx;
	private
	GameObject ieDestroyFxInst;

	//Use this for initialization
	void Start ()
	{
		//Initialize the effect
		ieDestroyFxInst = (GameObject)Instantiate (ieDestroyFx, this.transform.position, Quaternion.identity);
		ieDestroyFxInst.transform.parent = this.transform;
		ieDestroyFxInst.SetActiveRecursively (false);
	}
	
	//Update is called once per frame
	void Update ()
	{
		//The hotball is always awake
		if (this.gameObject.rigidbody.IsSleeping ()) {
			this.rigidbody.WakeUp ();
		}
	}

	void Explosion (Collision col)
	{
		switch (col.gameObject.tag) {
		//The golden rope cannot destroy the pieces
		case "Piece":
		case "LastRope":
		case "Player":
		case "WaterfallColider":
		case "Eater":
		case "Wind":
		case "Ghost":
			
			break;

		default:
			//Precise collider is a sphere
			SphereCollider hotBallCollider = GetComponent<SphereCollider> ();
			//Check if each contact of the collision really collides the sphere
			for (int i = 0; i < col.contacts.Length; i++) {
				if ((col.contacts [i].point - transform.position).sqrMagnitude <
					//Sphere's area
				    Mathf.Pow (sensibility * transform.localScale.x * hotBallCollider.radius, 2)) {
					//Regular destruction of the hotball
					this.gameObject.active = false;

					//Active the particle system
					ieDestroyFxInst.SetActiveRecursively (true);
					ParticleEmitter particles = ieDestroyFxInst.GetComponent<ParticleEmitter> ();
					particles.emit = false;
					particles.Emit ();

					//Play sound destruction
					MenuBehaviour.Instance.GetSoundManager ().PlayCrushedObject ();
					break;

				} else if (GetComponent<SuspendedHotBallMovement> ().enabled) {
					//The hotball checks the object colliding only if he is in mid air
					if ((col.gameObject.tag == "Ground" 
						&& GroundMovement.Instance.GetGottaMove ())
						|| (col.gameObject.tag == "Wall" 
						    && col.transform.parent.GetComponent<WallMovement> ().GetGottaMove ())) {
						//Will be destroyed only if the object is going to move
						this.gameObject.active = false;
					
						//Active the particle system
						ieDestroyFxInst.SetActiveRecursively (true);
						ParticleEmitter particles = ieDestroyFxInst.GetComponent<ParticleEmitter> ();
						particles.emit = false;
						particles.Emit ();

						//Play sound destruction
						MenuBehaviour.Instance.GetSoundManager ().PlayCrushedObject ();
						break;
					}
				}
			}
			break;

		}

	}

	void OnCollisionEnter (Collision col)
	{
		switch (col.gameObject.tag) {
		case "Piece":
		case "LastRope":
			//Make the rope fall
			col.gameObject.GetComponent<PieceBehaviour> ().Cut ();

			WinningGame.Instance.SetHasLost (true);
			
			break;
			
		}
	}

	void OnCollisionStay (Collision col)
	{
		Explosion (col);
		
	}
	

	void OnTriggerEnter (Collider col)
	{
		switch (col.tag) {
		//The player will die and the killer will restart
		case "Player":

			PlayerBehaviour.Instance.Die ();
			WinningGame.Instance.SetHasLost (true);
			
			RopeManager.Instance.DestroyRope ();
			break;

		//Destroyed by the hotball
		case "Diamond":
			DiamondCollision.Instance.Destroy ();
			
			WinningGame.Instance.SetHasLost (true);
			break;

		//Only the Saphir of the floor, not yet catched
		case "Saphir":
			col.GetComponent<SaphirCollision> ().Destroy ();
			break;
		}
	
	}
}
