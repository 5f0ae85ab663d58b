/*
 * Each frame the hot ball is moved along a circle of fixed radius around the pivot toward the
 * current gravity direction, which is read from AndroidGravity when that is enabled and from
 * ScreenRotation otherwise. Move first builds a candidate point in newPos, either by the
 * pendulum-like SwingAroundPivot or by the steady MoveAroundPivot, and then commits it only if no
 * blocking collider overlaps it. currentAngle is measured after the move, so the next frame's
 * direction and gap calculations use the angle the ball ended at. Start must run first: it freezes
 * the rigidbody and turns off SpecificGravity, so only this script positions the ball.
 */
using UnityEngine;

public class SuspendedHotBallMovement : MonoBehaviour 
{
	/// <summary>
	/// Radians-to-degrees factor, 360/2π = 180/π ≈ 57.3.
	/// </summary>
	private const float DIV_180_PI = 360.0f / (2.0f * Mathf.PI);
	private const float PI_2 = 2.0f * Mathf.PI;
	private const float PI_1_2 = Mathf.PI / 2.0f;
	private const float PI_3_2 = 3.0f * Mathf.PI / 2.0f;
	private const float PI_1_8 = Mathf.PI / 8.0f;
	private const float PI_1_16 = Mathf.PI / 16.0f;

	[SerializeField]
	private GameObject pivot;
	[SerializeField]
	private float maxSpeedRotation = 5.0f;
	[SerializeField]
	private float maxSpeedRotationD = 5.0f;
	[SerializeField]
	private float width = 0.2f;
	[SerializeField]
	private Material material;

	private bool isParameterChanged;
	/// <summary>
	/// Angular gap in radians between the ball and the gravity direction. It acts as the swing
	/// amplitude and caps the speed in SwingAroundPivot.
	/// </summary>
	private float hotBallGravityAngle = 0.01f;
	private float speed;
	private float speedRotation;
	private float speedRotationBeforeDecreasing;
	private float increasingSpeedRate;
	private float decreasingSpeedRate;
	private float resettingTime;
	private float ropeLenghtFromPivot = 2.0f;
	private float accAngle;
	private bool gottaStopToSwing;
	private bool isDecreasingSpeed;
	private int directionToReachPosition;
	private float currentAngle;
	private float distance;
	private float maxDistance;
	private float gravityAngle;
	private bool canSwing = true;
	/// <summary>
	/// Both rope ends are shifted 0.01 along z so the line is drawn off the ball's plane.
	/// </summary>
	private Vector3 offset = new Vector3(0, 0, 0.01f);
	private Vector3 newPos;
	private Collider[] cols;
	private bool isStopped;
	private LineRenderer lineRenderer;
	private SphereCollider sphereCollider;

	void Start()
	{
		// Rope radius. All moves keep the ball on a circle of this radius until UpdateDistance
		// recomputes it.
		distance = (pivot.transform.position - transform.position).magnitude;

		lineRenderer = (LineRenderer)gameObject.AddComponent("LineRenderer");
		lineRenderer.material = material;
		lineRenderer.SetWidth(width, width);

		GetComponent<SpecificGravity>().enabled = false;

		rigidbody.useGravity = false;
		rigidbody.constraints =
			RigidbodyConstraints.FreezeRotationZ
			| RigidbodyConstraints.FreezePositionX
			| RigidbodyConstraints.FreezePositionY
			| RigidbodyConstraints.FreezePositionZ
			| RigidbodyConstraints.FreezeRotationY
			| RigidbodyConstraints.FreezeRotationX;

		newPos = transform.position;

		lineRenderer.SetPosition(0, pivot.transform.position + offset);
		lineRenderer.SetPosition(1, transform.position + offset);

		sphereCollider = GetComponent<SphereCollider>();

		GetComponent<HotBallCollision>().enabled = true;
	}
	
	void Update()
	{
		CheckChangeParameters();

		if (AndroidGravity.Instance.enabled)
		{
			gravityAngle = AndroidGravity.Instance.GetAngle();
		}
		else
		{
			gravityAngle = ScreenRotation.Instance.GetAngle();
		}

		newPos = transform.position;

		Move();

		lineRenderer.SetPosition(1, transform.position + offset);

		// The comparisons with PI_1_2, PI_3_2 and PI_2 elsewhere treat this value as lying in
		// 0..2π radians.
		currentAngle = Common.CalculatePositiveAngle(pivot.transform.position, transform.position);

		transform.rotation = Quaternion.Euler(0, 0, currentAngle * DIV_180_PI);
	}
	
	private void CheckChangeParameters()
	{
		// When the player first touches the diamond, the top speed switches once to
		// maxSpeedRotationD.
		if (!isParameterChanged && DiamondCollision.Instance.GetIsCollidedPlayer())
		{
			maxSpeedRotation = maxSpeedRotationD;
			isParameterChanged = true;
		}
	}

	private void Move()
	{
		if (canSwing)
		{
			SwingAroundPivot();
		}
		else
		{
			MoveAroundPivot();
		}

		// Overlap test at the candidate point, with the collider radius scaled by localScale.x.
		// Any non-trigger collider other than its own and not tagged "Piece" blocks the move, and
		// the ball then stays where it is for this frame.
		cols = Physics.OverlapSphere(newPos, transform.localScale.x * sphereCollider.radius);

		isStopped = false;
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i] != collider && !cols[i].collider.isTrigger && cols[i].tag != "Piece")
			{
				isStopped = true;
				break;
			}
		}
		if (!isStopped)
		{
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}
	}

	private void MoveAroundPivot()
	{
		// Nothing moves when the rope is shorter than one frame's step. For example, a speed of 5
		// at deltaTime 0.02 gives a 0.1 step, so distance must be at least 0.1.
		if (distance >= speedRotation * Time.deltaTime)
		{
			// Resting point under gravity: gravityAngle 0 puts it distance straight below the
			// pivot, and π/2 puts it distance to the +x side.
			Vector3 restPos = new Vector3(distance * Mathf.Sin(gravityAngle), -1.0f * distance * Mathf.Cos(gravityAngle), transform.position.z);
			restPos += pivot.transform.position;

			if (speedRotation != maxSpeedRotation)
				speedRotation = maxSpeedRotation;

			if (newPos != restPos)
			{
				// If the target is within one step, the ball snaps to it instead of overshooting.
				if ((newPos - restPos).sqrMagnitude < (speedRotation * Time.deltaTime) * (speedRotation * Time.deltaTime))
				{
					CalculateDirectionToReachPosition();
					newPos = restPos;
				}
				else
				{
					CalculateDirectionToReachPosition();
					int direction = directionToReachPosition;
					// The sign passed to CirclesIntersection is inverted when the ball is above
					// the pivot, or level with it and on its left. SwingAroundPivot uses the same
					// rule.
					if (transform.position.y > pivot.transform.position.y || (transform.position.y == pivot.transform.position.y && transform.position.x < pivot.transform.position.x))
						direction *= -1;

					// Picks the next point where the rope circle meets a circle of radius one step
					// around the current point. The sign selects one of the two crossings.
					newPos = Common.CirclesIntersection(pivot.transform.position, distance, newPos, speedRotation * Time.deltaTime, direction);
				}
			}
		}

	}

	private void SwingAroundPivot()
	{
		if (distance >= speedRotation * Time.deltaTime)
		{
			Vector3 restPos = new Vector3(distance * Mathf.Sin(gravityAngle), -1.0f * distance * Mathf.Cos(gravityAngle), transform.position.z);
			restPos += pivot.transform.position;

			// Keeps the larger of the old and new gap, so the amplitude never shrinks here. It is
			// only recomputed when a slowing phase ends.
			float currentGravityAngle = hotBallGravityAngle;
			HotBallGravityAngle();
			if (currentGravityAngle < hotBallGravityAngle)
				HotBallGravityAngle();
			else
				hotBallGravityAngle = currentGravityAngle;

			// A near-zero speed is raised to 0.1 so the multiplying rates can grow it. A speed
			// between 0.01 and 0.1 marks a turning point, where slowing ends and the timer
			// restarts.
			if (speedRotation < 0.01f)
			{
				speedRotation = 0.1f;
			}
			else if (speedRotation < 0.1f)
			{
				bool wasDecreasingSpeed = isDecreasingSpeed;
				isDecreasingSpeed = false;

				if (gottaStopToSwing)
				{
					gottaStopToSwing = false;
				}

				if (wasDecreasingSpeed)
				{
					HotBallGravityAngle();
				}

				resettingTime = Time.time;

				// The restart speed follows the amplitude. For example, a gap of π/4 gives
				// (π/4)/(π/16) = 4.
				speedRotation = hotBallGravityAngle / PI_1_16;
			}

			if (newPos != restPos)
			{
				int previousDirection  = directionToReachPosition;

				CalculateDirectionToReachPosition();

				// A flipped direction means the ball crossed the gravity line. The first flip
				// starts slowing and saves the speed, and the next flip ends slowing.
				if(previousDirection != directionToReachPosition)
				{
					resettingTime = Time.time;

					if(isDecreasingSpeed)
					{
						isDecreasingSpeed = false;
					}
					else
					{
						isDecreasingSpeed = true;
						speedRotationBeforeDecreasing = speedRotation;
					}
				}

				// Seconds since the last reset, used as the phase of the cosine rates below.
				float sinceReset = Time.time - resettingTime;

				// With ropeLenghtFromPivot at 2 this is 0.125. Then 2/0.125² = 128 at t=0, which
				// is clamped to 1.25, and the branch avoids cos(4t) near and past zero.
				float ratio = ropeLenghtFromPivot / 16.0f;
				
				if (ratio > 1.0f)
					ratio = 1.0f;

				//increase amount
				if(sinceReset >= PI_1_8)
				{
					increasingSpeedRate = 1.25f;
				}
				else
				{
					increasingSpeedRate = 2.0f / Mathf.Pow(ratio, 2.0f)/ Mathf.Cos(4.0f * sinceReset) ;
				}

				if (increasingSpeedRate > 1.25f)
				{
					increasingSpeedRate = 1.25f;
				}

				if (speedRotationBeforeDecreasing < 1.0f)
				{
					speedRotationBeforeDecreasing = 1.0f;
				}

				//decrease amount
				decreasingSpeedRate = Mathf.Cos(3.5f * sinceReset) - Mathf.Pow(0.025f * speedRotationBeforeDecreasing + (1.0f - Mathf.Pow(ratio, 0.35f)), 1.0f);

				if(decreasingSpeedRate < 0.1f)
				{
					decreasingSpeedRate = 0.1f;
				}

				int direction = directionToReachPosition;
				if (transform.position.y > pivot.transform.position.y || (transform.position.y == pivot.transform.position.y && transform.position.x < pivot.transform.position.x))
					direction *= -1;

				if (!isDecreasingSpeed)
				{
					speedRotation *= increasingSpeedRate;
					// Capped both by maxSpeedRotation and by 3×max×amplitude. For example, max 5
					// with amplitude 0.2 gives a cap of 3.
					if(speedRotation > maxSpeedRotation)
					{
						speedRotation = maxSpeedRotation;		
					}
					else if(speedRotation > maxSpeedRotation * hotBallGravityAngle * 3.0f)
						speedRotation = maxSpeedRotation * hotBallGravityAngle * 3.0f;

					newPos = Common.CirclesIntersection(pivot.transform.position, distance, newPos, speedRotation * Time.deltaTime, direction);
				}
				else
				{
					speedRotation *= decreasingSpeedRate;

					// The direction is negated while slowing, so the ball keeps heading past the
					// gravity line instead of turning back at once.
					newPos = Common.CirclesIntersection(pivot.transform.position, distance, newPos, speedRotation * Time.deltaTime, -1 * direction);
				}
			}

		}

	}

	/// <summary>
	/// Unsigned gap between currentAngle and gravityAngle with wrap at 2π. For example, gravity 0.1
	/// and current 6.2 give 0.1 + (2π − 6.2) ≈ 0.183.
	/// </summary>
	private void HotBallGravityAngle()
	{
		if (gravityAngle < PI_1_2 && currentAngle > PI_3_2)
		{
			hotBallGravityAngle = gravityAngle + (PI_2 - currentAngle);
		}
		else if (currentAngle < PI_1_2 && gravityAngle > PI_3_2)
		{
			hotBallGravityAngle = currentAngle + (PI_2 - gravityAngle);
		}
		else if (currentAngle > gravityAngle)
		{
			hotBallGravityAngle = currentAngle - gravityAngle;
		}
		else if (currentAngle < gravityAngle)
		{
			hotBallGravityAngle = gravityAngle - currentAngle;
		}
		else
		{
			hotBallGravityAngle = 0;
		}
	}

	/// <summary>
	/// Gives 1 when gravityAngle leads currentAngle by 0..π, including the wrapped range, and −1
	/// the other way. A difference of exactly 0 or ±π leaves the previous value.
	/// </summary>
	private void CalculateDirectionToReachPosition()
	{
		if ((0 < gravityAngle - currentAngle && gravityAngle - currentAngle < Mathf.PI) || (-PI_2 < gravityAngle - currentAngle && gravityAngle - currentAngle < -Mathf.PI))
		{
			directionToReachPosition = 1;
		}
		else if ((-Mathf.PI < gravityAngle - currentAngle && gravityAngle - currentAngle < 0) || (Mathf.PI < gravityAngle - currentAngle && gravityAngle - currentAngle < PI_2))
		{
			directionToReachPosition = -1;
		}
	}

	public int GetDirection()
	{
		return directionToReachPosition;
	}

	/// <summary>
	/// Resets the rope radius to the ball's current distance from the pivot.
	/// </summary>
	public void UpdateDistance()
	{
		distance = (transform.position - pivot.transform.position).magnitude;
	}

	public void SetCanSwing(bool b)
	{
		// false routes Move to MoveAroundPivot at full speed instead of swinging.
		canSwing = b;
	}

	public void SetGottaStopToSwing(bool b)
	{
		// SwingAroundPivot clears this flag at each turning point.
		gottaStopToSwing = b;
	}
}
