using UnityEngine;

public class GhostBehaviour : MonoBehaviour
{
	private const float DIV_180_PI = 180f / Mathf.PI;

	//Speed at which the ghost will rotate to be vertical and its angle
	[SerializeField]
	private
	float speedRotation = 180;
	private
	float gravityAngle;
	private
	float currentAngle;

	[SerializeField]
	private
	float fearDistance = 2;

	//Use this for initialization
	void Start ()
	{	
	
	}
	
	//Update is called once per frame
	void Update ()
	{
		//Calculus of the current angle
		currentAngle = transform.rotation.eulerAngles.z / DIV_180_PI;
		FrightPlayer ();
	}

	//The ghost will frighten the player if he comes too close
	void FrightPlayer()
	{
		if((PlayerPosition.Instance.transform.position - transform.position).sqrMagnitude <= fearDistance * fearDistance)
		{
			PlayerFrightened.Instance.enabled = true;
		}
	}

	//To make the ghost vertical 
	void reachGravityAngle ()
	{
	
		if (Mathf.Abs (currentAngle - gravityAngle) > 0.05f) {
			if (currentAngle < Mathf.PI && gravityAngle > currentAngle + Mathf.PI) {
				transform.Rotate (new Vector3 (0, 0, -speedRotation * Time.deltaTime));
			}
		
			else if (currentAngle > Mathf.PI && gravityAngle < currentAngle - Mathf.PI) {
				transform.Rotate (new Vector3 (0, 0, speedRotation * Time.deltaTime));
			}
		
			else if (currentAngle < gravityAngle) {
				transform.Rotate (new Vector3 (0, 0, speedRotation * Time.deltaTime));
			}
		
			else if (currentAngle > gravityAngle) {
				transform.Rotate (new Vector3 (0, 0, -speedRotation * Time.deltaTime));
			}
		
		}

	}

	public void SetGravityAngle (float f)
	{
		gravityAngle = f;
	}

	public float GetFearDistance()
	{
		return fearDistance;
	}

}
