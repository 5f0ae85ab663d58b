using UnityEngine;
using System.Collections;

public class SwitchCollision : MonoBehaviour
{
	[SerializeField]
	private int groupID;
	//Place of the switch in the activation order of its group
	[SerializeField]
	private int order;
	//Doors and killers moved when the whole group is pushed
	[SerializeField]
	private GameObject[] objectsToActivate = new GameObject[0];
	private ArrayList objectCollisions = new ArrayList();
	private bool canBePushed = false;
	private bool isPushed = false;

	void Update()
	{
		for (int i = objectCollisions.Count - 1; i >= 0; i--)
		{
			if (!(Collider)objectCollisions[i] || !((Collider)objectCollisions[i]).gameObject.active)
				objectCollisions.RemoveAt(i);
		}

		SwitchGroupManager group = transform.parent.GetComponent<SwitchGroupManager>();
		ArrayList wrongSwitches = group.GetWrongSwitches();
		if (objectCollisions.Count > 0)
		{
			if (canBePushed)
				isPushed = true;
			//A switch whose turn has come is not wrong: the group lets it be pushed on its next update
			else if (!isPushed && order > group.GetSwitchesToActivate() && wrongSwitches.IndexOf(this) == -1)
				wrongSwitches.Add(this);
		}
		else
		{
			isPushed = false;
			wrongSwitches.Remove(this);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if ((col.tag == "Piece" || col.tag == "LastRope" || col.tag == "Player") && objectCollisions.IndexOf(col) == -1)
			objectCollisions.Add(col);
	}

	void OnTriggerExit(Collider col)
	{
		objectCollisions.Remove(col);
	}

	public int GetGroupID()
	{
		return groupID;
	}

	public int getOrder()
	{
		return order;
	}

	public GameObject[] getObjectsToActivate()
	{
		return objectsToActivate;
	}

	public ArrayList getObjectCollisions()
	{
		return objectCollisions;
	}

	public void SetCanBePushed(bool b)
	{
		canBePushed = b;
	}

	public bool GetIsPushed()
	{
		return isPushed;
	}
}
