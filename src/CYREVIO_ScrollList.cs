/*
 * Subclasses the EZ GUI scroll list only to expose its noTouch field as a read-only property.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/CYREVIO Scroll List")]
public class CYREVIO_ScrollList : UIScrollList
{
	public bool NoTouch{ get{ return noTouch; } }
}
