using UnityEngine;

public class SwitchManager : MonoBehaviour
{
	private GameObject[] switches;
	private GameObject[] switchGroups;
	
	void Start ()
	{
		switches = GameObject.FindGameObjectsWithTag("Switch");
		
		System.Array.Sort(switches, delegate(GameObject s1, GameObject s2) 
		                  { 
			return s1.GetComponent<SwitchCollision>().GetGroupID().CompareTo(s2.GetComponent<SwitchCollision>().GetGroupID()); 
		}
		                  );
		                  
		groupSwitches();
		
		switchGroups = GameObject.FindGameObjectsWithTag("SwitchGroup");
		foreach ( GameObject go in switchGroups)
		{
			go.AddComponent("SwitchGroupManager");
		}
		
		this.enabled = false;
	}

	//Cette methode rassemble les interrupteurs selon le paramètre ID_GROUPE
	//C'est donc grâce à cette méthode que l'on pourra faire en sorte que
	//pour ouvrir une porte on doit appuyer sur tous les interrupteurs et surtout
	//dans l'ordre
	private void groupSwitches()
	{
		
		int groupId = switches[0].GetComponent<SwitchCollision>().GetGroupID();
		GameObject switchesGroup = new GameObject();
		switchesGroup.name = "SwitchGroup"+groupId;
		switchesGroup.tag = "SwitchGroup";
		
		SwitchCollision switchCollision;
		for(int i =0; i < switches.Length; i++)
		{
			switchCollision = switches[i].GetComponent<SwitchCollision>();
			
			if( switchCollision.GetGroupID() != groupId)
			{
				groupId = switchCollision.GetGroupID();
				
				switchesGroup = new GameObject();
				switchesGroup.name = "SwitchGroup"+groupId;
				switchesGroup.tag = "SwitchGroup";
			}
			
			switches[i].transform.parent = switchesGroup.transform;
		}
	}
}
