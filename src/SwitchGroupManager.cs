/*
 * Enforces pressing a group of switches in order; the switches are this object's children, sorted
 * by their SwitchCollision order. Each frame it unlocks the next switch once all earlier ones are
 * pushed, and it locks all of them while wrongSwitches is non-empty. When every switch is pushed
 * it opens doors and toggles killers from the merged target list; otherwise it closes and reverses
 * them.
 */
using UnityEngine;
using System.Collections;

public class SwitchGroupManager : MonoBehaviour
{
	private GameObject[] switches;
	private SwitchCollision[] switchesSwitchCollision;
	private bool canTrigger;
	/// <summary>
	/// Filled elsewhere through GetWrongSwitches; any entry here locks every switch in the group on
	/// the next Update.
	/// </summary>
	private ArrayList wrongSwitches = new ArrayList();
	private ArrayList objectsToActivate = new ArrayList();
	/// <summary>
	/// Highest order unlocked so far; it starts at the lowest order and is only raised in Update.
	/// </summary>
	private int switchesToActivate;
	private bool isTryingToActivateWrongSwitch;
	void Start ()
	{
		switches = new GameObject[gameObject.transform.childCount];
		switchesSwitchCollision = new SwitchCollision[gameObject.transform.childCount];
		
		for(int i=0; i < gameObject.transform.childCount; i++)
		{
			switches[i] = gameObject.transform.GetChild(i).gameObject;
			switchesSwitchCollision[i] = switches[i].GetComponent<SwitchCollision>();
		}
		
		// On tri les interrupteurs pas rapports à leur ordre d'activation
		System.Array.Sort(switches, delegate(GameObject s1, GameObject s2) 
		                  { 
			return s1.GetComponent<SwitchCollision>().getOrder().CompareTo(s2.GetComponent<SwitchCollision>().getOrder()); 
		}
		                  );
		
		System.Array.Sort(switchesSwitchCollision, delegate(SwitchCollision s1, SwitchCollision s2) 
		                  { 
			return s1.getOrder().CompareTo(s2.getOrder()); 
		}
		                  );
		
		//		On met les objets à activer contenu dans les interrupteurs du groupe dans une liste unique
		for(int i=0; i < switches.Length; i++)
		{
			foreach(GameObject switche in switches)
			{
				foreach(GameObject go in switche.GetComponent<SwitchCollision>().getObjectsToActivate())
				{
					// IndexOf keeps each target once even when several switches share it.
					if( objectsToActivate.IndexOf(go) == -1 )
					{
						objectsToActivate.Add(go);
					}
				}
			}
		}
		
		// Requires at least one child; only the lowest-order switch starts out pushable.
		switchesToActivate = switchesSwitchCollision[0].getOrder();
		switchesSwitchCollision[0].SetCanBePushed(true);
		isTryingToActivateWrongSwitch = false;
	}
	
	void Update()
	{
		// Recomputed each frame, so SetIsTryingToActivateWrongSwitch lasts only until the next
		// Update.
		if( wrongSwitches.Count > 0 )
			isTryingToActivateWrongSwitch = true;
		else 
			isTryingToActivateWrongSwitch = false;
		
		canTrigger = true;
		
		for(int i=0; i < switches.Length; i++)
		{
			if( !isTryingToActivateWrongSwitch )
			{
				//Si on a déjà activé jusqu'au bout, on peut repousser tous les autres interrupteurs
				if(switchesSwitchCollision[i].getOrder() <= switchesToActivate)
					switchesSwitchCollision[i].SetCanBePushed(true);
				
				//Vu qu'on n'active jamais jusqu'au bout d'un coup, on met à jour le niveau d'activité
				if(canTrigger && switchesSwitchCollision[i].getOrder() > switchesToActivate)
				{
					// Here canTrigger reflects only the earlier switches, so the level rises to a
					// switch once all before it are pushed. With orders 1, 2, 3 and only switch 1
					// pushed, the level becomes 2 this frame and switch 2 becomes pushable on the
					// next frame.
					switchesToActivate = switchesSwitchCollision[i].getOrder();
				}
			}
			else
			{
				switchesSwitchCollision[i].SetCanBePushed(false);
			}
			
			if(!switchesSwitchCollision[i].GetIsPushed())
				canTrigger = false;
		}
		
		if( canTrigger )
		{
			foreach( GameObject go in objectsToActivate )
			{
				switch(go.tag)
				{
				case "Door" :
					go.GetComponent<DoorMovement>().SetGottaOpen( true );
					break;
				case "Killer" :
					Killer killer = go.GetComponent<Killer>();
					// Targets are driven every frame, not just when the state changes: an active
					// killer goes in and an inactive one leaves out.
					if( killer.GetIsActive())
						killer.GoIn();
					else                       
						killer.LeaveOut();
					break;
				default :
					break;
				}
			}
		}
		else
		{
			foreach( GameObject go in objectsToActivate )
			{
				switch(go.tag)
				{
				case "Door" :
					go.GetComponent<DoorMovement>().SetGottaClose( true );
					break;
				case "Killer" :
					Killer killer = go.GetComponent<Killer>();
					if( !killer.GetIsActive() )
						killer.GoIn();
					else                       
						killer.LeaveOut();
					break;
				default :
					break;
				}
			}
		}
	}

	public void SetIsTryingToActivateWrongSwitch(bool b)
	{
		isTryingToActivateWrongSwitch = b;
	}

	public bool GetIsTryingToActivateWrongSwitch()
	{
		return isTryingToActivateWrongSwitch;
	}

	public ArrayList GetWrongSwitches()
	{
		return wrongSwitches;
	}

	public int GetSwitchesToActivate()
	{
		return switchesToActivate;
	}
}
