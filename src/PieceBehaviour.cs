/*
 * Drives one segment of the rope: it pins itself as a pivot when it hits a surface, releases
 * itself when it leaves one, and can cut the rope when squeezed between opposite obstacles. Pivots
 * are kept in the shared PivotsManager.pivots list and pieces in RopeManager.pieces; pinning
 * deactivates and disables the pieces between the last pivot and this one, and releasing
 * reactivates them. Door contact is tracked on its own: the piece registers on the door's list and
 * gets a DoorDetacher, which later decides when it leaves the door.
 */
using UnityEngine;

public class PieceBehaviour : MonoBehaviour
{
	
	[SerializeField]
	private GameObject text;
	[SerializeField]
	private GameObject cutCircle;
	private int directionWhenStopped;
	/// <summary>
	/// Set by PivotsManager when this piece stops being a pivot; while true, OnCollisionEnter does
	/// not pin it again, and it is cleared when the piece leaves a surface or is released in
	/// Update.
	/// </summary>
	private bool justDetached;
	
	/// <summary>
	/// False while the piece hangs between the last pivot and a newer one; inactive pieces do not
	/// pin or release themselves and only check for a cut.
	/// </summary>
	bool isActive = true;
	
	/// <summary>
	/// Position recorded at the start of this piece's last Update, compared against in
	/// CalculateDirection.
	/// </summary>
	Vector3 lastPos;
	Collider objectCol;

    /// <summary>
    /// Door this piece currently rests on; while set, the piece is listed in that door's rope
    /// pieces.
    /// </summary>
    public GameObject collidedDoor;
	private bool isCut = false;
	private GameObject createdPivot;
	
	// Use this for initialization
	void Start () 
	{
		sphereCollider = GetComponent<SphereCollider>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		lastPos = transform.position;
		
		if(checkIsColliding && Debug.isDebugBuild) Debug.Log("("+rigidbody.isKinematic+" && "+(name!="Piece1")+") "+IsColliding());
		// The anchor named Piece1 stays kinematic; any other kinematic piece missing from the
		// pivot list is made dynamic again and loses its stop direction.
		if (rigidbody.isKinematic && name!="Piece1")
		{
			if (IsColliding() || PivotsManager.pivots.IndexOf(gameObject) == -1)
			{
				// if the last pivot is colliding with something, he is impossible (bug)
				justDetached = false;
				directionWhenStopped = 0;
				rigidbody.isKinematic = false;
				if(PivotsManager.pivots.IndexOf(gameObject)!=-1) {PivotsManager.pivots.Remove(gameObject);}
			}
		}
		else if(!rigidbody.isKinematic && collidedDoor!=null)
		{
			collidedDoor.GetComponent<DoorMovement>().GetRopePieceOnDoor().Remove(gameObject);
			collidedDoor = null;
		}
	}
	
	bool IsColliding()
	{
		return false;
	}
	
		// appelé par une cisaille
	public void Cut()
	{
		// Runs at most once per piece and not at all once the game is lost, so several pieces
		// cutting in the same frame end the level only once.
		if (!isCut && !WinningGame.Instance.GetHasLost())
		{
			if(Debug.isDebugBuild) Debug.Log("rope cut");
			isCut = true;
			WinningGame.Instance.SetHasLost (true);
			RopeManager.Instance.DestroyRope();
			WinningGame.Instance.failedLevelCause = WinningGame.failedCauses.rope;
			MenuBehaviour.Instance.Pause();
			PlayerFall.Instance.enabled=true;
		}
	}
	
	void SetPositionOnEdgeObject(GameObject obj)
	{
		float dCenter = 0.99f * transform.localScale.x / 2;
		float a = Common.LinearFunction(transform.position, obj.transform.position);
		float positionX = 0f; // in another unit's referential, where (0,0) is obj
		float positionY = 0f; // in another unit's referential, where (0,0) is obj
		float z = obj.transform.position.z;
		Vector3 nouvellePos = Vector3.zero;

		switch (Common.PiecePositionToObject(gameObject, obj))
		{
		case Common.PositionType.Left:
			positionX = obj.collider.bounds.min.x - dCenter ;
			positionY = (a * (positionX - obj.transform.position.x)) + obj.transform.position.y;
			nouvellePos = new Vector3 (positionX, positionY, z);
			break ; 
		case Common.PositionType.Top:
			positionY = obj.collider.bounds.max.y + dCenter ;
			positionX = ((positionY - obj.transform.position.y) / a) + obj.transform.position.x ;
			nouvellePos = new Vector3 (positionX, positionY, z);
			break ;
		case Common.PositionType.Right:
			positionX = obj.collider.bounds.max.x + dCenter ;
			positionY = (a * (positionX - obj.transform.position.x)) + obj.transform.position.y;
			nouvellePos = new Vector3 (positionX, positionY, z);
			break ; 
		case Common.PositionType.Bottom:
			positionY = obj.collider.bounds.min.y - dCenter ;
			positionX = ((positionY - obj.transform.position.y) / a) + obj.transform.position.x ;
			nouvellePos = new Vector3 (positionX, positionY, z);
			break ; 
		case Common.PositionType.LeftTop:
			nouvellePos = Common.CircleLineIntersection(new Vector3(obj.collider.bounds.min.x, obj.collider.bounds.max.y, obj.transform.position.z),
														dCenter, a, -1);
			break ; 
		case Common.PositionType.RightTop:
			nouvellePos = Common.CircleLineIntersection(new Vector3(obj.collider.bounds.max.x, obj.collider.bounds.max.y, obj.transform.position.z),
														dCenter, a, 1);
			break ; 
		case Common.PositionType.RightBottom:
			nouvellePos = Common.CircleLineIntersection(new Vector3(obj.collider.bounds.max.x, obj.collider.bounds.min.y, obj.transform.position.z),
														dCenter, a, 1);
			break ; 
		case Common.PositionType.LeftBottom:
			nouvellePos = Common.CircleLineIntersection(new Vector3(obj.collider.bounds.min.x, obj.collider.bounds.min.y, obj.transform.position.z),
														dCenter, a, -1);
			break ; 
		}
		transform.position = nouvellePos;
	}
	
	public bool IsCuttingCollision()
	{
		// The radius is the sphere collider radius scaled by the piece's x scale. Rope pieces, the
		// player and the listed non-solid tags are ignored, and the result is true only when two
		// remaining colliders sit on opposite sides of the piece, one above and one below or one
		// left and one right. For example, colliders reported TopLeft and BottomRight return true,
		// while TopLeft and TopRight do not.
		Collider[] nearForOverlap = Physics.OverlapSphere(transform.position, transform.localScale.x * sphereCollider.radius);
		if (nearForOverlap.Length > 1) {
			for (int i = 0; i<nearForOverlap.Length; i++)
			{
				switch(nearForOverlap[i].tag)
				{
				case "Piece":
				case "LastRope":
				case "Player":
				case "WaterfallColider":
				case "Eater":
				case "Wind":
				case "Ghost":
					break;
				default:
					for (int j=0; j<nearForOverlap.Length; j++)
					{
						if (i==j) { continue ; }
							switch(nearForOverlap[j].tag)
							{
							case "Piece":
							case "LastRope":
							case "Player":
							case "WaterfallColider":
							case "Eater":
							case "Wind":
							case "Ghost":
								break;
							default:
								Common.PositionType posI = Common.PositionToObject (transform.position, nearForOverlap[i].gameObject) ;
								Common.PositionType posJ = Common.PositionToObject (transform.position, nearForOverlap[j].gameObject);
								if ( ((posI == Common.PositionType.TopLeft || posI == Common.PositionType.TopRight) && (posJ == Common.PositionType.BottomLeft || posJ == Common.PositionType.BottomRight))
									|| ((posI == Common.PositionType.BottomLeft || posI == Common.PositionType.BottomRight) && (posJ == Common.PositionType.TopLeft || posJ == Common.PositionType.TopRight))
									|| ((posI == Common.PositionType.LeftTop || posI == Common.PositionType.LeftBottom) && (posJ == Common.PositionType.RightTop || posJ == Common.PositionType.RightBottom))
									|| ((posI == Common.PositionType.RightTop || posI == Common.PositionType.RightBottom) && (posJ == Common.PositionType.LeftTop || posJ == Common.PositionType.LeftBottom))
									)
								{
									return true;
								}
								break;
						}
					}
					break;
				}
			}
		}
		return false;
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(!justDetached)
		{
		if(col.gameObject.tag == "Object" || col.gameObject.tag == "Wall" || col.gameObject.tag=="Ceiling" || col.gameObject.tag=="Door")
		{
			// An active piece that hits a surface becomes the newest pivot.
			if (isActive)
			{
                objectCol = col.collider; // prendre le point exact
				// Pieces from the current last pivot up to, but not including, this one now hang
				// between two pivots, so they are deactivated and any still dynamic are disabled;
				// this runs before the piece is added to the list, so Count-1 still names the
				// previous pivot.
				for (int i=RopeManager.pieces.IndexOf(PivotsManager.pivots[PivotsManager.pivots.Count-1]); i<RopeManager.pieces.IndexOf(gameObject); i++)
				{
					GameObject piece = (GameObject)RopeManager.pieces[i];
					piece.GetComponent<PieceBehaviour>().SetIsActive(false);
					if(!piece.rigidbody.isKinematic)
					{
						piece.GetComponent<PieceBehaviour>().enabled = false;
					}
				}
				SetIsActive(false);
				rigidbody.isKinematic = true;
				directionWhenStopped = PlayerPosition.Instance.GetDirection(); // recupere la direction tenue par le joueur
				// Guarded so a piece touching several surfaces is listed only once.
				if(PivotsManager.pivots.IndexOf(gameObject)==-1) {PivotsManager.pivots.Add(gameObject);}
				PlayerPosition.Instance.UpdateDistance();
				RopeManager.Instance.PlayRopeSound();
			}
            else if (IsCuttingCollision())
            {
                Cut();
            }
		}
		}
		
		if(col.gameObject.tag == "Door")
		{
			// Only the first door contact registers the piece and attaches a DoorDetacher; later
			// door hits do nothing until the door is cleared.
			if (collidedDoor == null)
			{
				collidedDoor = col.gameObject;
                col.gameObject.GetComponent<DoorMovement>().GetRopePieceOnDoor().Add(gameObject);
				gameObject.AddComponent("DoorDetacher");
			}
		}
		else if(collidedDoor!=null)
		{
            // Any non-door collision while resting on a door ends the door contact.
            objectCol = col.collider;
			GetComponent<DoorDetacher>().Detach();
			// Detach has just set the piece active, so this call must come after it to leave the
			// piece inactive.
			SetIsActive(false);
			directionWhenStopped = PlayerPosition.Instance.GetDirection(); // recupere la direction tenue par le joueur
		}
	}
	
	void OnCollisionExit(Collision col)
	{
		// Only active pieces release themselves; leaving a tagged surface makes this piece dynamic
		// and reactivates and re-enables every piece from the last pivot through this one.
		if (isActive)
		{
		if(col.gameObject.tag == "Object" || col.gameObject.tag == "Wall" || col.gameObject.tag=="Ceiling" || col.gameObject.tag=="Door")
		{
			justDetached = false;
			directionWhenStopped = 0;
            objectCol = col.collider; // prendre le point exact
			rigidbody.isKinematic = false;
			for (int i=RopeManager.pieces.IndexOf(PivotsManager.pivots[PivotsManager.pivots.Count-1]); i<RopeManager.pieces.IndexOf(gameObject)+1; i++)
			{
				((GameObject)RopeManager.pieces[i]).GetComponent<PieceBehaviour>().SetIsActive(true);
				((GameObject)RopeManager.pieces[i]).GetComponent<PieceBehaviour>().enabled = true;
			}
			RopeManager.Instance.PlayRopeSound();
			
			// Door bookkeeping is cleared even when the surface left is not a door.
			if (collidedDoor != null)
				collidedDoor.GetComponent<DoorMovement>().GetRopePieceOnDoor().Remove(gameObject);
			collidedDoor = null;
			
			if (col.gameObject.tag == "Door")
			{
				col.gameObject.GetComponent<DoorMovement>().GetRopePieceOnDoor().Remove(gameObject);
				Destroy(gameObject.GetComponent<DoorDetacher>());
			}
		}
		}
	}
	
	/// <summary>
	/// Gives the swing direction as 1 or -1 from horizontal motion since lastPos, reversed when the
	/// piece is above the last pivot. For example, a piece below the pivot moving from x 2.0 to 2.3
	/// gives 1, and the same move above the pivot gives -1.
	/// </summary>
	public int CalculateDirection()
	{
		//no raycast
		if (transform.position.y <= ((GameObject)PivotsManager.pivots[PivotsManager.pivots.Count-1]).transform.position.y)
		{
			if (transform.position.x >= lastPos.x)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if (transform.position.x >= lastPos.x)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}
	
	
		// Accesseurs
		
	public void SetIsActive (bool b) { isActive = b ; }
	public void SetDirectionWhenStopped (int i) { directionWhenStopped = i ; }
	public void SetJustDetached(bool b) { justDetached = b; }
	public int GetDirectionWhenStopped() { return directionWhenStopped; }
	/// <summary>
	/// Collider of the surface last touched, read by PivotsManager to judge whether the pivot is
	/// kept.
	/// </summary>
	public Collider getObjectCol() { return objectCol; }
	public GameObject GetCollidedDoor() { return collidedDoor; }
	
	SphereCollider sphereCollider;
    bool checkIsColliding = false;
}
