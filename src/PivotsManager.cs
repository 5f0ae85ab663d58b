/*
 * Keeps the shared, ordered list of pivot pieces from the rope anchor to the newest pivot, and
 * each frame drops the newest pivot when the player's swing would pull the rope away from the
 * surface it rests on. The list is created in Start and RopeManager.Start adds the anchor to it,
 * so this Start must run first; Update also needs the list to hold at least one pivot.
 */
using UnityEngine;
using System.Collections;

public class PivotsManager : MonoBehaviour
{
	private GameObject currentPivot;
	public static ArrayList pivots;
	
	// Use this for initialization
	void Start ()
	{
		pivots = new ArrayList();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(currentPivot!=(GameObject)pivots[pivots.Count-1])
		{
			currentPivot = (GameObject)pivots[pivots.Count-1];
		}
		if(pivots.Count>1)
		{
			CheckCurrentPivot();
		}
	}
	
	private void CheckCurrentPivot()
	{
		float angle = Common.CalculatePositiveAngle(((GameObject)pivots[pivots.Count-2]).transform.position, ((GameObject)pivots[pivots.Count-1]).transform.position);
		if(float.IsNaN(angle))
		{
			if(Debug.isDebugBuild) Debug.Log("CCP : tantative contourner NaN");
			angle = Common.CalculatePositiveAngle( (
				(GameObject)RopeManager.pieces[RopeManager.pieces.IndexOf(pivots[pivots.Count-2])-1] ).transform.position,
				((GameObject)pivots[pivots.Count-1]).transform.position);
		}
		if(isKeepingAway())
		{
			RemoveCurrentPivot();
			PlayerPosition.Instance.SetGottaStopToSwing(true);
		}
	}
	
	private void RemoveCurrentPivot()
	{
		// Reactivates every piece from the previous pivot through the current one, then frees the
		// current pivot and marks it justDetached so its next collision does not pin it straight
		// back.
		for (int i=RopeManager.pieces.IndexOf(pivots[pivots.Count-1]), j=RopeManager.pieces.IndexOf(pivots[pivots.Count-2]); j<=i; j++)
		{
			((GameObject)RopeManager.pieces[j]).GetComponent<PieceBehaviour>().SetIsActive(true);
		}
		currentPivot.rigidbody.isKinematic = false;
		pivots.Remove(currentPivot);
		currentPivot.GetComponent<PieceBehaviour>().SetJustDetached(true);
		PlayerPosition.Instance.UpdateDistance();
	}
	
	private bool isKeepingAway()
	{
		// Projects where the current pivot would be if the rope ran straight from the previous
		// pivot toward the player at the same length: x = r sin θ and y = -r cos θ, so θ = 0
		// points straight down. For example, r = 2 and θ = π/2 put the point 2 units right of the
		// previous pivot.
		float magnitudeP =(currentPivot.transform.position-((GameObject)pivots[pivots.Count-2]).transform.position).magnitude;
		float angleTargeted; //trigo: angle entre verticale (axe des ordonnées) et la droite player-ancien pivot
		Vector3 prospectiveArrival;
		// When the two newest pivots coincide, the one before them serves as the base instead.
		if(magnitudeP==0 && pivots.Count>2)
		{
		if(Debug.isDebugBuild) { 
		Debug.Log("contournement bug distance null entre pivots, nb de pivots : " + pivots.Count );
			for(int j=0; j<pivots.Count; j++) { Debug.Log(pivots[j].ToString()); }
		
		}
			magnitudeP =(currentPivot.transform.position-((GameObject)pivots[pivots.Count-3]).transform.position).magnitude;
		angleTargeted = Common.CalculatePositiveAngle(((GameObject)pivots[pivots.Count-3]).transform.position, PlayerPosition.Instance.transform.position);
		prospectiveArrival = new Vector3 (magnitudeP*Mathf.Sin(angleTargeted),
											-1f*magnitudeP*Mathf.Cos(angleTargeted),
											0)
			+ ((GameObject)pivots[pivots.Count-3]).transform.position;
		}
		else
		{
		angleTargeted = Common.CalculatePositiveAngle(((GameObject)pivots[pivots.Count-2]).transform.position, PlayerPosition.Instance.transform.position);
		prospectiveArrival = new Vector3 (magnitudeP*Mathf.Sin(angleTargeted),
											-1f*magnitudeP*Mathf.Cos(angleTargeted),
											0)
			+ ((GameObject)pivots[pivots.Count-2]).transform.position;
		}
// A pivot with no recorded surface is always dropped.
if(currentPivot.GetComponent<PieceBehaviour>().getObjectCol()==null) { if(Debug.isDebugBuild) Debug.Log("try to debug empty pivot"); return true; }
else
		{
		GameObject objectCol = currentPivot.GetComponent<PieceBehaviour>().getObjectCol().gameObject;
		float actualSqrDistFromObj = (currentPivot.transform.position-objectCol.transform.position).sqrMagnitude;
		float prospectiveSqrDistFromObj = (prospectiveArrival-objectCol.transform.position).sqrMagnitude;
		
		int posActualPivotToObj = Common.IntPositionToObject(currentPivot.transform.position, objectCol);
		int posProspectiveArrivalToObj = Common.IntPositionToObject(prospectiveArrival, objectCol);
		// The rope keeps away only when the projected point lies in the same or a neighbouring
		// sector of the surface, with eight sectors wrapping so sector 0 accepts 7, 0 and 1, and
		// is also farther from the surface object's centre than the pivot.
		if(posActualPivotToObj==posProspectiveArrivalToObj || (posActualPivotToObj+1)%8==posProspectiveArrivalToObj || (posActualPivotToObj+7)%8==posProspectiveArrivalToObj)
		{
		if(prospectiveSqrDistFromObj>actualSqrDistFromObj) { return true;} // KEEPING AWAY FROM LAST PIVOT 
		}
		
		return false;
		}
	}
}
