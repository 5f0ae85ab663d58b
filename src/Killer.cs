using UnityEngine;

public class Killer : MonoBehaviour
{
	//is this killer is currently in
	[SerializeField]
	private
	bool isActive = true;

	//Speed going in the floor
	[SerializeField]
	private
	float speedGoIn = 1;
	[SerializeField]
	private
	float speedLeaveOut = 6;

	//Speed going in the floor when the diamond is destroyed
	[SerializeField]
	private
	float speedGoInD = 1;
	[SerializeField]
	private
	float speedLeaveOutD = 6;

	//text to activate
	[SerializeField]
	private
	GameObject text;

	//is the speed going to change when the diamond is destroyed
	[SerializeField]
	private
	bool changeActivationDiamond = false;

	//is there any problem of the shooters is partially hiden by the floor, they will need to check the hidden on of the shooter's area
	[SerializeField]
	private
	bool checkHidden = false;
	
	public
	bool gottaGoIn = false;
	public
	bool isIn = false;

	public
	bool gottaLeaveOut = false;
	public
	bool isOut = false;

	private
	Vector3 pos;
	private
	Vector3 posIn;
	

	void Start ()
	{
		//Get the position of the killer when it is out of floor
		pos = this.transform.position;
		//Translate to go in
		this.transform.Translate (0, -1, 0);
		//Get the position of the shooter when it is in the floor
		posIn = this.transform.position;

		//Initialisation of the shooters
		if (!isActive) {
			this.gameObject.renderer.enabled = false;
			this.transform.position = posIn;
			isIn = true;
		} else {
			this.transform.position = pos;
			isOut = true;
		}
	}
	
	//Update is called once per frame
	void Update ()
	{
		//The shooters checks if it needs to move into or out of the floor
		if (gottaGoIn) {
			GoIn();
		} else if (gottaLeaveOut) {
			LeaveOut();
		}

		//if the diamond is destroyed 
		if (changeActivationDiamond) {
			ChangeParameters();
		}
	}

	//Speed and action can change if the diamond is destroyed
	void ChangeParameters()
	{
		//Diamond is destroyed
		if (DiamondCollision.Instance.GetIsCollidedPlayer ()) {
			//A shooter will switch the action current according to its state
			if (isIn) {
				gottaLeaveOut = true;
			} else if (isOut) {
				gottaGoIn = true;
			}

			//Give the new speed in the killer
			speedGoIn = speedGoInD;
			speedLeaveOut = speedLeaveOutD;

			//Only once
			changeActivationDiamond = false;
		}
	}

	public void GoIn ()
	{
		//Check because the speed can be settled 0
		if (isOut) {
			
			isOut = false;
		}

		//Will not relaunch th method if it is already in
		if (!isIn) {

			//Move according to the speed
			this.transform.Translate (0, -1 * speedGoIn * Time.deltaTime, 0);
			float angle = this.transform.rotation.eulerAngles.z;


			//Different angle make different axis to check
			if (angle == 0) {
				if (this.transform.position.y <= posIn.y) {
					//Finish the gyration
					this.transform.position = posIn;
					isIn = true;
					gottaGoIn = false;
					this.gameObject.renderer.enabled = false;
				}
			} else if (angle < 181 && angle > 179) {
				if (this.transform.position.y >= posIn.y) {
					this.transform.position = posIn;
					isIn = true;
					gottaGoIn = false;
					this.gameObject.renderer.enabled = false;
				}
			} else if (angle < 91 && angle > 89) {
				if (this.transform.position.x >= posIn.x) {
					this.transform.position = posIn;
					isIn = true;
					gottaGoIn = false;
					this.gameObject.renderer.enabled = false;
				}
			} else if (angle < 271 && angle > 269) {
				if (this.transform.position.x <= posIn.x) {
					this.transform.position = posIn;
					isIn = true;
					gottaGoIn = false;
					this.gameObject.renderer.enabled = false;
				}
			}
		}
	}
	
	public void LeaveOut ()
	{
		//Check because the speed can be settled 0
		if (isIn) {
			//Reactivate he sprite
			gameObject.renderer.enabled = true;	
			isIn = false;
		}

		//Will not relaunch th method if it is already in
		if (!isOut) {

			//Move according to the speed
			this.transform.Translate (0, speedLeaveOut * Time.deltaTime, 0);
			float angle = this.transform.rotation.eulerAngles.z;

			//Different angle make different axis to check
			if (angle == 0) {
				if (this.transform.position.y >= pos.y) {
					isOut = true;
					gottaLeaveOut = false;
					this.transform.position = pos;
				}
			} else if (angle < 181 && angle > 179) {
				if (this.transform.position.y <= pos.y) {
					isOut = true;
					gottaLeaveOut = false;
					this.transform.position = pos;
				}
			} else if (angle < 91 && angle > 89) {
				if (this.transform.position.x <= pos.x) {
					isOut = true;
					gottaLeaveOut = false;
					this.transform.position = pos;
				}
			} else if (angle < 271 && angle > 269) {
				if (this.transform.position.x >= pos.x) {
					isOut = true;
					gottaLeaveOut = false;
					this.transform.position = pos;
				}
			}
		}
	}

	void OnTriggerEnter (Collider col)
	{
		//The killer doesn't kill anything when is not completely out of the floor
		if (this.renderer.enabled) {

			//Check if the collisioned object is entierly out of the floor
			if (checkHidden) {
				Vector3 point = transform.TransformPoint (0, 0.5f, 0); 
				Collider[] hits = Physics.OverlapSphere (point, 0.05f, 1);
				foreach (Collider hit in hits) {
					if (hit != this.collider)
						return;
				}
			}

			switch (col.tag) {
			//kill the player
			case "Player":
				PlayerBehaviour.Instance.Die ();
				break;

			//kill the diamond
			case "Diamond":
				DiamondCollision.Instance.Destroy ();
				break;

			//cut the rope
			case "Piece":
			case "LastRope":
				col.GetComponent<PieceBehaviour> ().Cut ();
				break;

			//kill the saphir
			case "Saphir":
				col.GetComponent<SaphirCollision> ().Destroy ();
				break;
			}
		}
	}

	//Setters 
	public void SetGottaGoIn(bool b)
	{
		gottaGoIn = b;
		gottaLeaveOut = !b;
	}
	
	public void SetGottaLeaveOut(bool b)
	{
		gottaLeaveOut = b;
		gottaGoIn = !b;
	}

	public void SetIsActive(bool b)
	{
		isActive = b;
	}

	//When the escargot trigger the platform	
	public void SetSpeedLeaveOut(float f)
	{
		speedLeaveOut = f;
	}

	public void AddDistanceOnPos(float f)
	{
		pos += new Vector3(0,f,0);
	}

	//Getters
	public bool GetIsIn()
	{
		return isIn;
	}

	public bool GetIsOut()
	{
		return isOut;
	}

	public bool GetIsActive()
	{
		return isActive;
	}
}
