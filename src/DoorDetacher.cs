/*
 * Watches a rope piece resting on a door and decides each frame when it should let go of the door.
 * It first cuts the rope if the piece is pinched between opposite obstacles. It then finds the
 * nearest pivots before and after the piece that are not on the same door. It detaches once the
 * piece has become dynamic, or lies past the line between those two pivots on the side away from
 * the door; detaching makes the piece dynamic, reactivates it and removes this component.
 */
using UnityEngine;

public class DoorDetacher : MonoBehaviour 
{
	public GameObject lastPivot;
	public GameObject nextPivot;
	
	GameObject door;
	PieceBehaviour pieceBehaviour;

	// Use this for initialization
	void Start () 
	{
		// The door is read once here, so a later change of the piece's door does not update it.
		pieceBehaviour = GetComponent<PieceBehaviour>();
		door = pieceBehaviour.GetCollidedDoor();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (pieceBehaviour.IsCuttingCollision())
		{
			pieceBehaviour.Cut();
		}
		FindLastPivot();
		FindNextPivot();
		if(!rigidbody.isKinematic || GottaDetach())
		{
			Detach();
		}
	}
	
	public void Detach()
	{
		if(Debug.isDebugBuild) Debug.Log("Detach");
		gameObject.rigidbody.isKinematic = false;
		pieceBehaviour.SetIsActive(true);
		pieceBehaviour.enabled = true;
		Destroy (this);
	}
	
	void FindLastPivot()
	{
		lastPivot = null;
		if(PivotsManager.pivots.IndexOf(gameObject)!=-1)
		{
		// Walks back toward the anchor from this piece's own pivot index; if the piece is not a
		// pivot, the search is skipped and the first rope piece is used.
		for (int i=PivotsManager.pivots.IndexOf(gameObject); i > -1; i--)
			{
				if (door != ((GameObject)PivotsManager.pivots[i]).GetComponent<PieceBehaviour>().GetCollidedDoor())
				{
					lastPivot = (GameObject)PivotsManager.pivots[i];
					break;
				}
			}
		}
		if (lastPivot == null) 
		{
			lastPivot = (GameObject)RopeManager.pieces[0];
		}
	}
	
	void FindNextPivot()
	{
		nextPivot = null;
		if(PivotsManager.pivots.IndexOf(gameObject)!=-1)
		{
		for (int i=PivotsManager.pivots.IndexOf(gameObject); i<PivotsManager.pivots.Count; i++)
			{
				if (door != ((GameObject)PivotsManager.pivots[i]).GetComponent<PieceBehaviour>().GetCollidedDoor())
				{
					nextPivot = (GameObject)PivotsManager.pivots[i];
					break;
				}
			}
		}
		if (nextPivot==null)
		{
			nextPivot = PlayerPosition.Instance.gameObject;
		}
	}
	
	bool GottaDetach()
	{
		if(Debug.isDebugBuild) Debug.Log("GottaDetach");
		
		switch(Common.PositionToObject(gameObject.transform.position, door))
		{
		case Common.PositionType.LeftTop:
		case Common.PositionType.LeftBottom:
			// Flipping the test when the next pivot lies left of the last keeps the result
			// independent of which way the rope runs along the line.
			if(nextPivot.transform.position.x>lastPivot.transform.position.x)
			{
				return Common.IsAboveLine(gameObject, lastPivot, nextPivot);
			}
			else
			{
				return !Common.IsAboveLine(gameObject, lastPivot, nextPivot);
			}
		case Common.PositionType.RightTop:
		case Common.PositionType.RightBottom:
			if(nextPivot.transform.position.x>lastPivot.transform.position.x)
			{
				return !Common.IsAboveLine(gameObject, lastPivot, nextPivot);
			}
			else
			{
				return Common.IsAboveLine(gameObject, lastPivot, nextPivot);
			}
		case Common.PositionType.TopLeft:
		case Common.PositionType.TopRight:
				return !Common.IsAboveLine(gameObject, lastPivot, nextPivot);
		case Common.PositionType.BottomRight:
		case Common.PositionType.BottomLeft:
				return Common.IsAboveLine(gameObject, lastPivot, nextPivot);
		}
		return false;
	}
}
