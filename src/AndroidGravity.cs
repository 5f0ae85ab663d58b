/*
 * Drives Physics.gravity each physics step from the device accelerometer on Android and iPhone,
 * scaled by gravityOnY, and falls back to straight down (0, gravityOnY) on any other platform.
 * Each step's result is pushed into a short history that GetGravity and GetAngle average, while
 * allGravities keeps every raw, unscaled reading.
 */
using UnityEngine;
using System.Collections;

public class AndroidGravity : MonoBehaviour
{
	private const float PI_1_50 = Mathf.PI/50;
	private static AndroidGravity instance = null;
	private Vector3 gravity = new Vector3(0, -10, 0);
	private int gravityNumber = 5;
	private ArrayList lastGravities = new ArrayList();
	private ArrayList allGravities = new ArrayList();
	private float gravityOnY = -20.0f;

	public static AndroidGravity Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake() 
	{
		instance = this;
	}

	private void FixedUpdate()
	{
		SetGravity(0, gravityOnY);
		
		CalculateGravity();
		
		Physics.gravity = gravity;
		
		// Trimming before adding caps the history at six samples: with six stored, one is dropped
		// and one is added.
		if( lastGravities.Count > gravityNumber )
		{
			lastGravities.RemoveAt(0);
		}

		lastGravities.Add(gravity);

	}

	private void CalculateGravity()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			{
				// Android swaps axes, so a reading of (0, -1) becomes (-1, 0), which a gravityOnY
				// of -20 then scales to (20, 0).
				gravity = new Vector3(Input.acceleration.y, -1 * Input.acceleration.x, 0);
				break;
			}
		case RuntimePlatform.IPhonePlayer:
			{
				gravity = new Vector3(-1*Input.acceleration.x, -1*Input.acceleration.y, 0);
				break;
			}
		default:
			return;
		}
		
		allGravities.Add(gravity);
		gravity *= gravityOnY;
	}

	private Vector3 AverageLastGravities()
	{
		Vector3 vector = Vector3.zero;

		for( int i = 0; i < lastGravities.Count; i++)
		{
			vector += (Vector3)lastGravities[i];
		}

		return vector/lastGravities.Count;
	}
	
	private bool isEqualGravity(float alpha)
	{
		if ( Mathf.Abs(alpha - GetAngle()) < PI_1_50 )
		{
			return true;
		}
		return false;
	}

	private void SetGravity(float x, float y)
	{
		gravity.x = x;
		gravity.y = y;

		Physics.gravity = gravity;
	}

	public float GetAngle()
	{
		return Common.CalculatePositiveAngle(Vector3.zero, AverageLastGravities());
	}

	public Vector3 GetGravity()
	{
		return AverageLastGravities();
	}

	public void SetGravityOnY(float f)
	{
		gravityOnY = f;
	}

	public ArrayList GetAllGravities()
	{
		return allGravities;
	}
	
	
}
