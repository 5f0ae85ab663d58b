/*
 * Eases a scroll list onto the item it snapped to, once per change, unless that item is the
 * selected one.
 */
using UnityEngine;

public class TimeScroller : MonoBehaviour {
	private IUIListObject lastSnappedItem;
	private UIScrollList scrollList;
	[SerializeField] private float snapDuration = 0.5f;
	
	void Start () {
		scrollList = gameObject.GetComponent<UIScrollList>();
	}
	
	void Update () {
		if(scrollList.SnappedItem != lastSnappedItem && scrollList.SnappedItem != scrollList.SelectedItem) {
			scrollList.ScrollToItem(scrollList.SnappedItem, snapDuration);
			lastSnappedItem = scrollList.SnappedItem;
		}
	}
}
