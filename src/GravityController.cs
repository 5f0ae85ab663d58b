using UnityEngine;


/*
 * Cette classe sert à centraliser le calcul de la gravité.
 * 
 * Si l'application est sur android : utilisation de l'accéléromètre
 * Sinon, sur désktop : Utilisation des coordonnées du curseur souris
 * La gravité change donc en fonction de l'inclinaison de l'iphone/android ou du cirseur de la souris
 * 
 * Chacun de ces deux contrôleurs sont à laisser activés/inactivés selon la platforme d'utilisation
 * 
 * S'il y a des objets soufflés par le vent, on doit aussi modifier la gravité en conséquence
 */

public class GravityController : MonoBehaviour
{
	private GameObject timer;
	private bool upwindPlayer;
	private static GravityController instance = null;
	[SerializeField]
	private float gravityOnY = -20.0f;

	private Vector3 gravity = Vector3.zero;

	public static GravityController Instance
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
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
			{
				AndroidGravity.Instance.enabled = true;
				AndroidGravity.Instance.SetGravityOnY(gravityOnY);
                ScreenRotation.Instance.enabled = false;
				break;
			}
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			{
				AndroidGravity.Instance.enabled = false;
				ScreenRotation.Instance.enabled = true;
				ScreenRotation.Instance.SetGravityOnY(gravityOnY);
				break;
			}
		}
	}
	
	void Update()
	{
		if(Time.timeScale > 1e-5f)
		{
			UpwindChecking();
			UpdateGravity();
			
			float gr = Common.CalculatePositiveAngle(Vector3.zero, gravity);
			
			SetGhostsGravityAngle(gr);
			
			if (timer != null)
			{
				SetTimerGravityAngle(gr);
			}
		
			SetPlayerGravityAngle();
		}
	}
	
	private void UpwindChecking()
	{
		if (PlayerPosition.Instance.GetWindWB() != null)
		{
			upwindPlayer = true;
		}
		else
		{
			upwindPlayer = false;
		}
	}

	private void UpdateGravity()
	{
		if (AndroidGravity.Instance.enabled)
		{
			gravity = AndroidGravity.Instance.GetGravity();
		}
		else
		{
			gravity = ScreenRotation.Instance.GetGravity();
		}
	}
	
	private void SetGhostsGravityAngle(float gr)
	{
		GameObject[] ghosts = GameObject.FindGameObjectsWithTag("Ghost");
		
		//On applique le changement uniquement s'il y a des Ghosts
		if(ghosts.Length > 0)
		{
			foreach(GameObject ghost in ghosts)
			{
				ghost.GetComponent<GhostBehaviour>().SetGravityAngle(gr);
			}
		}
	}

	private void SetPlayerGravityAngle()
	{
		if (upwindPlayer)
		{
			gravity += PlayerPosition.Instance.GetWindWB().getWindForce();
		}

		PlayerPosition.Instance.SetGravityAngle(Common.CalculatePositiveAngle(Vector3.zero, gravity));
	}
	
	private void SetTimerGravityAngle(float gr)
	{
		TimerManager.Instance.SetGravityAngle(gr);
	}
	
	public void SetTimer(GameObject g)
	{
		timer = g;
	}
	
	
}
