/*
 * Slides an object along its local x axis between its starting position and a point up to distance
 * away, resting waitingTimeIn or waitingTimeOut seconds at each end. The time countdown gates each
 * leg. MoveOut or MoveIn translates every frame until the end point for the object's z rotation
 * (0, 90, 180 or 270 degrees) is passed, then snaps to it and restarts the countdown. After each
 * move step it checks once whether DiamondCollision reports the diamond caught, then either swaps
 * in the D-suffixed settings or stops for good.
 */
using UnityEngine;

public class BackAndForthMovement : MonoBehaviour
{
	private bool isParameterChanged;
	private bool isMoving;
	
	/// <summary>
	/// Remembers which end the object began at, so the later swap to distanceD updates the same one
	/// of distanceIn/distanceOut that distance went to.
	/// </summary>
	private bool startIn;
	
	private float time;
	private Vector3 pos;
	private float distanceIn;
	private float distanceOut;
	
	[SerializeField]
	private float startTime = 2.0f;
	
	[SerializeField]
	private bool isIn = true;
	
	[SerializeField]
	private bool isActive = true;
	
	[SerializeField]
	private float distance = 3.0f;
	
	[SerializeField]
	private float speed;
	
	[SerializeField]
	private float waitingTimeIn = 2.0f;
	
	[SerializeField]
	private float waitingTimeOut = 3.0f;
	
	[SerializeField]
	private bool isActiveD = true;
	
	[SerializeField]
	private float distanceD = 3.0f;
	
	[SerializeField]
	private float speedD;
	
	[SerializeField]
	private float waitingTimeInD = 2.0f;
	
	[SerializeField]
	private float waitingTimeOutD = 3.0f;
	
	private void Start()
	{
		isMoving = isActive;
		
		pos = transform.position;
		time = startTime;
		startIn = isIn;
		
		// Only the leg leading away from the start gets the distance; the other stays 0, so that
		// leg ends at pos itself. Example: isIn true and distance 3 give distanceOut 3 and
		// distanceIn 0, so at rotation 0 the object moves between pos.x and pos.x + 3.
		if(startIn) distanceOut = distance;
		else distanceIn = distance;
	}
	
	private void Update()
	{
		if(isMoving)
		{
			time -= Time.deltaTime;
			
			// Once time reaches zero, a leg runs every frame; MoveIn/MoveOut set time back to a
			// waiting value only when the end point is reached.
			if(time <= 0f)
			{
				if(isIn)
				{
					MoveOut();
				}
				else
				{
					MoveIn();
				}
				
				// Runs on every moving frame, but isParameterChanged lets the switch happen only
				// once. DiamondCollision.Instance must exist at this point.
				CheckChangeParameters();
			}
		}
	}
	
	private void CheckChangeParameters()
	{
		if(!isParameterChanged && DiamondCollision.Instance.GetIsCollidedPlayer())
		{
			isMoving = isActiveD;
			
			if(isActiveD)
			{
				speed = speedD;
				if(startIn) distanceOut = distanceD;
				else distanceIn = distanceD;
				waitingTimeIn = waitingTimeInD;
				waitingTimeOut = waitingTimeOutD;
			}
			else
			{
				// Disabling the component stops Update entirely; isMoving is already false here.
				enabled = false;
			}
			
			isParameterChanged = true;
		}
	}
	
	private void MoveIn()
	{
		transform.Translate(-1 * speed * Time.deltaTime, 0f, 0f);
			
		// The rotation must be within 1 degree of 0, 90, 180 or 270; at any other angle no end
		// check applies and the translation continues.
		if(transform.rotation.eulerAngles.z < 1f || transform.rotation.eulerAngles.z > 359f)
		{
			if(transform.position.x <= pos.x - distanceIn)
			{
				// Snapping to the exact end point discards the last frame's overshoot, so drift
				// cannot build up over many cycles.
				transform.position = new Vector3(pos.x - distanceIn, transform.position.y, transform.position.z);
				isIn = true;
				time = waitingTimeIn;
			}
		}
		else if(transform.rotation.eulerAngles.z < 181f && transform.rotation.eulerAngles.z > 179f)
		{
			if(transform.position.x >= pos.x + distanceIn)
			{
				transform.position = new Vector3(pos.x + distanceIn, transform.position.y, transform.position.z);
				isIn = true;
				time = waitingTimeIn;
			}
		}
		else if(transform.rotation.eulerAngles.z < 91f && transform.rotation.eulerAngles.z > 89f)
		{
			if(transform.position.y <= pos.y - distanceIn)
			{
				transform.position = new Vector3(transform.position.x, pos.y - distanceIn, transform.position.z);
				isIn = true;
				time = waitingTimeIn;
			}
		}
		else if(transform.rotation.eulerAngles.z < 271f && transform.rotation.eulerAngles.z > 269f)
		{
			if(transform.position.y >= pos.y + distanceIn)
			{
				transform.position = new Vector3(transform.position.x, pos.y + distanceIn, transform.position.z);
				isIn = true;
				time = waitingTimeIn;
			}
		}
	}
	
	private void MoveOut()
	{
		transform.Translate(speed * Time.deltaTime, 0f, 0f);
		
		if(transform.rotation.eulerAngles.z < 1f || transform.rotation.eulerAngles.z > 359f)
		{
			if(transform.position.x >= pos.x + distanceOut)
			{
				transform.position = new Vector3(pos.x + distanceOut, transform.position.y, transform.position.z);
				isIn = false;
				time = waitingTimeOut;
			}
		}
		else if(transform.rotation.eulerAngles.z < 181f && transform.rotation.eulerAngles.z > 179f)
		{
			if(transform.position.x <= pos.x - distanceOut)
			{
				transform.position = new Vector3(pos.x - distanceOut, transform.position.y, transform.position.z);
				isIn = false;
				time = waitingTimeOut;
			}
		}
		else if(transform.rotation.eulerAngles.z < 91f && transform.rotation.eulerAngles.z > 89f)
		{
			if(transform.position.y >= pos.y + distanceOut)
			{
				transform.position = new Vector3(transform.position.x, pos.y + distanceOut, transform.position.z);
				isIn = false;
				time = waitingTimeOut;
			}
		}
		else if(transform.rotation.eulerAngles.z < 271f && transform.rotation.eulerAngles.z > 269f)
		{
			if(transform.position.y <= pos.y - distanceOut)
			{
				transform.position = new Vector3(transform.position.x, pos.y - distanceOut, transform.position.z);
				isIn = false;
				time = waitingTimeOut;
			}
		}
	}
	
	public bool GetIsMoving() { return isMoving; }
}
