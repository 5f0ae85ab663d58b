using UnityEngine;

public class SpecificGravity : MonoBehaviour
{
	//Standart gravity
	[SerializeField]
	private
	float G = 1.0f;

	//Gravity when the resistant is eaten
	[SerializeField]
	private 
	float GD = 1.0f;

	private
	Vector3 velocity = Vector3.zero;

	private
	bool isSettingGravity = false;

	//Boolean to change parameters when the diamond is destroyed
	private
	bool isParameterChanged = false;
	
	//Use this for initialization
	void Start ()
	{
		//Set the boolean only if a specific gravity is given
		if (G != 1) {
			rigidbody.useGravity = false;
			isSettingGravity = true;
		} else {
			this.enabled = false;
		}

	}
	
	//FixedUpdate is called once per physics step
	void FixedUpdate ()
	{
		//Apply specifc gravity
		rigidbody.AddForce (Physics.gravity * G);
		
		//To change parameter according to the state of the diamond
		CheckChangeParameters ();
	}
	
	//To change parameter according to the state of the diamond
	private
	void CheckChangeParameters ()
	{
		//Will check if the player catches the diamond
		if (!isParameterChanged && DiamondCollision.Instance.GetIsCollidedPlayer ()) {
			//New gravity for the object
			G = GD;
			isParameterChanged = true;
		}
	}
	
	//Setter method to avoid gravity bugs of physics when the player goes in the eater
	public void SaveVelocity()
	{
		//Save velocity to avoid nan on world translation
		velocity = rigidbody.velocity;
	}

	public void RestartVelocity()
	{
		//Restart velocity to avoid nan on world translation
		rigidbody.velocity = velocity;
	}

	//Getter
	public bool getIsSettingGravity ()
	{
		return isSettingGravity;
	}
}
