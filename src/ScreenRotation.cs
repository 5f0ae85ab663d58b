using UnityEngine;


/*
 * Petit script de rotation giving things the way of a personnalized gravity.
 * 
 * Il a été ajouté la possibilité de mettre pause lerp l'angle de calcul par la touche gauche du clavier, ce qui n'était pas du tout indispensable bien sûr,
 * mais ça m'a été sympa pour gérer les tests, certains essais nécessitant d'avoir la gameplay de la caméra fixe pour d'être prouvés concluants.
 * 
 * Remarque : Ne compare jamais des positions flottantes et surtout pas à 0 !!!
 * 
 * Faut toujours faire comparaison < 0.001f, ou bien > -0.001f si une égalité à 0 intervient ! ...
 * 
 */

public class ScreenRotation : MonoBehaviour
{
	private const float PI_2 = 2 * Mathf.PI;
	private const float DIV_180_PI = 180 / Mathf.PI;
	private static ScreenRotation instance = null;
	private Vector3 screenCenter;
	private Vector2 mousePosition;
	private float angle;
	private float gravityOnY = -20.0f;
	private Vector3 gravity = new Vector3(0, -10, 0);

	public static ScreenRotation Instance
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
	
	void Start ()
	{
		SetGravity(0, gravityOnY);

		screenCenter = new Vector3(Screen.width/2, Screen.height/2, 0);
	}
	
	void LateUpdate ()
	{
		mousePosition = Input.mousePosition;
		
		angle = Common.CalculatePositiveAngle(screenCenter, mousePosition);
		angle = -1* angle + PI_2;
		
		if(Input.GetKey(KeyCode.LeftControl))
		{
			angle = 0;
		}
		
		Gravity();
		
		Quaternion rotation = Quaternion.Euler(0, 0, angle*DIV_180_PI);
		
		Camera.mainCamera.transform.rotation =  rotation;
	}

	private void Gravity()
	{
		if( mousePosition.x == screenCenter.x)
		{
			if(mousePosition.y > screenCenter.y)
			{
				SetGravity(0.0f, -1*gravityOnY);
			}
			else
			{
				SetGravity(0.0f, gravityOnY);
			}
		}
		else if(mousePosition.y == screenCenter.y)
		{
			if(mousePosition.x > screenCenter.x)
			{
				SetGravity(gravityOnY, 0.0f);
			}
			else
			{
				SetGravity(-1*gravityOnY, 0.0f);
			}
		}
		else
		{
			gravity.x = -1 * Mathf.Sin(angle) * gravityOnY;
			gravity.y = Mathf.Cos(angle) * gravityOnY;
			
			SetGravity(gravity.x, gravity.y);
		}
	}

	private void SetGravity(float x, float y)
	{
		gravity.x = x;
		gravity.y = y;

		Physics.gravity = gravity;
	}
	
	public float GetAngle()
	{
		return angle;
	}

	public Vector3 GetGravity()
	{
		return gravity;
	}

	public void SetGravityOnY(float f)
	{
		gravityOnY = f;
	}
}
