using UnityEngine;

public class PlayerFall : MonoBehaviour {
	private static PlayerFall instance = null;
	public static PlayerFall Instance { get { return instance; } }
	
	#region Member variables
	// Distance vector used to test the player's proximity to ground
	Vector3 dist = Vector3.zero;
	Vector3 pos = new Vector3(0f, 10f, -0.1f);

	// EndPoint positions
	private Vector3 deadPos;
	private Vector3 centerPoint = new Vector3(0f, 10f, -0.1f);
	private Vector3 controlPoint;

	// Timings
	private float deadTime;
	private float timeToDeath = 1.0f;

	// Scales
	private Vector3 initialScale;
	private float endScale = 2.0f;
	private float scaleFactor;
	#endregion
	
	#region MonoBehaviour
	void Awake() {
		instance = this;
	}
	
	void Start() {
		deadTime = Time.timeSinceLevelLoad;
		deadPos = new Vector3(transform.position.x, transform.position.y, -0.1f);
        controlPoint = Common.CalculateThirdPoint(centerPoint,	// startPoint
												  deadPos);		// endPoint

		Disconnect();
		dist = (transform.position - pos);
		
		// When the player collide the ground, isDead is ON and isGrounded is OFF
		PlayerAnimManager.Instance.IsDeadON ();
		
		// Disable the collider of the IceCream and all diamonds
		DiamondCollision.Instance.GetComponent<Collider>().enabled = false;
		foreach(GameObject saphir in GameObject.FindGameObjectsWithTag("Saphir"))
			saphir.GetComponent<Collider>().enabled = false;

		initialScale = transform.localScale;
		scaleFactor = (endScale - 1) / timeToDeath;
	}

	void Update () {
		if(dist == Vector3.zero)
			dist = (transform.position - pos);

		if((transform.position - pos).sqrMagnitude > 0.010000001f) {
			MoveToCenter();
			Rotate ();
		}
		else
		{
			// When the player arives to the center, isCrashed is ON, isGrounded is OFF and isDead is OFF
			PlayerAnimManager.Instance.IsCrashedON();
			
			this.enabled = false;
		}
	}
	#endregion
	
	#region Class' functions
	private void MoveToCenter() {
		float timeSinceDeath = (Time.timeSinceLevelLoad - deadTime);

		if(timeSinceDeath > timeToDeath)
		{
			if(transform.position != centerPoint)
				transform.position = centerPoint;
		}
		else
		{
			float t = timeSinceDeath / timeToDeath;
			
			// Moving to center along a quadratic Bezier curve with cubic easing
			transform.position = Common.QuadraticBezierCurve(deadPos,
															 controlPoint,
															 centerPoint,
															 t * t * t );
		}

		transform.localScale = initialScale * (1f + timeSinceDeath * scaleFactor);
	}

	private void Rotate() {
		transform.Rotate(Vector3.forward, 120f * Time.deltaTime);
	}
	
	private void Disconnect() {
		
		// Disconnect the ropes to the player
		PlayerPosition.Instance.enabled = false;
		Destroy(GetComponent<CharacterJoint>());
		
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).tag == "LastRope") {
				transform.GetChild(i).rigidbody.isKinematic = true;
				
				// The last rope is no longer the player's child, it becomes the RopeManager's child
				transform.GetChild(i).parent = RopeManager.Instance.transform;
			}
		}
		
		RopeManager.Instance.enabled = false;
	}
	#endregion
}
