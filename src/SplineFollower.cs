using UnityEngine;

public class SplineFollower : MonoBehaviour
{
	//Speed on spline
	[SerializeField]
	private
	float speed = 1;
	[SerializeField]
	private
	float speedD = 1;
	
	//n Itween component of spline in Unity
	[SerializeField]
	private
	iTweenPath path;
	
	//Following orientation to the spline trace needing
	[SerializeField]
	private
	bool _orientWithSpline = false;
	
	//To change parameters when diamond is destroyed
	private
	bool isParameterChanged = false;
	
	private
	float pathLength;
	//Will transform after the /operator to * gain in algorithmic complexity
	private
	float invPathLength;
	
	//Actual position on path (between 0-1)
	private
	float positionOnPath = 0;
	
	//Path of the spline
	private
	Vector3[] pathVec;

	//Use this for initialization
	void Start ()
	{
		//The gravity has to be null for the platform to follow the spline on the path
		GetComponent<SpecificGravity> ().enabled = false;
		rigidbody.useGravity = false;

		//Kinematic boolean for the gravity
		rigidbody.isKinematic = true;
		
		//initialise path
		pathVec = iTweenPath.GetPath (path.pathName);
		
		//Replace the best way the platform
		pathLength = iTween.PathLength (pathVec);
		invPathLength = 1 / pathLength;
	}
	
	//Update is called once per frame
	void Update ()
	{
		//Check if the parameters of the speed will be changed 
		CheckChangeParameters();

		//Instantaneous speed on path
		float moveAmount = speed * Time.deltaTime * invPathLength;
		//Actual position on path
		positionOnPath = positionOnPath + moveAmount;

		//Speed manage on path : normal to loop the platform
		if (positionOnPath > 1) {
			positionOnPath--;
		}

		//Movement of the platform on the path
		iTween.PutOnPath (gameObject, pathVec, positionOnPath);

		//If the platform has to follow the path tangent
		if (_orientWithSpline) {
			//Intelligent orientation on path, without computing any vector orientation 
			Vector3 lookAtTarget = transform.position;
			lookAtTarget.z -= 0.1f;
			Vector3 lookAt = iTween.PointOnPath (pathVec, positionOnPath + moveAmount) - transform.position;
			transform.LookAt (lookAtTarget, lookAt);
		}
	}

	//Method to check the parameters changed
	private
	void CheckChangeParameters ()
	{
		//Will test it only once
		if (!isParameterChanged && DiamondCollision.Instance.GetIsCollidedPlayer()) {
			speed = speedD;
			isParameterChanged = true;
		}
	}
}
