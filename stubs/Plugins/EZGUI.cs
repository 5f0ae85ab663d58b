// Stand-in for the EZ GUI plug-in: panels brought in (active) and dismissed (inactive) by a panel
// manager, sprite texts, packed sprites whose numbered animations last their set length, scroll
// lists, and controls that a host-side Tap drives: sound, the control's own action, then the
// method to invoke after its delay. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject
{
	GameObject gameObject { get; }
}

public class SpriteRoot : MonoBehaviour
{
	public float width = 1f, height = 1f;
}

public class SpriteBase : SpriteRoot
{
	/// <summary>Length in seconds of each numbered animation; missing ones last 0.5 s.</summary>
	public float[] animLengths = new float[0];
	/// <summary>Which numbered animations loop: they go on animating until another is played.</summary>
	public bool[] animLoops = new bool[0];
	/// <summary>Whether the default animation plays from the start.</summary>
	public bool playAnimOnStart;
	public int defaultAnim;
	int current;
	float elapsed;
	bool playing, paused;

	public int CurAnimIndex { get { return current; } }
	public bool IsAnimating() { return playing && ((current < animLoops.Length && animLoops[current]) || elapsed < Length(current)); }
	float Length(int index) { return index < animLengths.Length ? animLengths[index] : 0.5f; }

	public void PlayAnim(int index) { current = index; elapsed = 0; playing = true; paused = false; }
	public void DoAnim(int index) { if (current != index || !IsAnimating()) PlayAnim(index); }
	public void PlayAnimInReverse(int index) { PlayAnim(index); }
	public void PauseAnim() { paused = true; }
	public void UnpauseAnim() { paused = false; }

	void Start() { if (playAnimOnStart) PlayAnim(defaultAnim); }
	void Update() { if (playing && !paused) elapsed += Time.deltaTime; }
}

public class PackedSprite : SpriteBase { }

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	public string Text { get { return text; } set { text = value; } }
	public Color Color { get { return color; } set { color = value; } }
}

public static class EZAnimation
{
	// Quadratic ease-out of t in [0, d] from b to b + c.
	public static float quadraticOut(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2) + b;
	}
}

public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	static UIManager current;
	public Camera rayCamera;
	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	bool locked;

	public static UIManager instance
	{
		get
		{
			if (!current)
			{
				UIManager[] found = (UIManager[])FindObjectsOfType(typeof(UIManager));
				current = found.Length > 0 ? found[0] : new GameObject("UIManager").AddComponent<UIManager>();
			}
			return current;
		}
	}

	void Awake() { if (!current) current = this; }
	public void LockInput() { locked = true; }
	public void UnlockInput() { locked = false; }
	public bool IsInputLocked { get { return locked; } }
}

public class UIPanel : MonoBehaviour
{
	/// <summary>The panel's number, by which the panel manager brings it in.</summary>
	public int index;
	public bool IsTransitioning { get { return false; } }
	public void BringIn() { gameObject.SetActiveRecursively(true); }
	public void Dismiss() { gameObject.SetActiveRecursively(false); }
}

public class UIPanelManager : MonoBehaviour
{
	public enum MENU_DIRECTION { Forwards, Backwards, Auto, LEFT, RIGHT }

	/// <summary>Name of the child panel shown at start; the others are dismissed.</summary>
	public string initialPanel = "FirstPanel";
	UIPanel current;

	public UIPanel CurrentPanel { get { return current; } }

	List<UIPanel> Panels()
	{
		List<UIPanel> panels = new List<UIPanel>();
		foreach (Transform child in transform)
		{
			UIPanel panel = child.gameObject.GetComponent<UIPanel>();
			if (panel != null) panels.Add(panel);
		}
		return panels;
	}

	void Start()
	{
		foreach (UIPanel panel in Panels())
			if (panel.name == initialPanel) BringIn(panel);
			else panel.Dismiss();
	}

	public void BringIn(UIPanel panel)
	{
		if (current && current != panel) current.Dismiss();
		current = panel;
		panel.BringIn();
	}
	public void BringIn(UIPanel panel, MENU_DIRECTION direction) { BringIn(panel); }
	public void BringIn(string panelName) { BringIn(Panels().Find(p => p.name == panelName)); }
	public void BringIn(string panelName, MENU_DIRECTION direction) { BringIn(panelName); }
	public void BringInImmediate(string panelName) { BringIn(panelName); }
	public void BringInImmediate(string panelName, MENU_DIRECTION direction) { BringIn(panelName); }
	public void BringInImmediate(int index, MENU_DIRECTION direction) { BringIn(Panels().Find(p => p.index == index)); }
}

public class UIButton : MonoBehaviour
{
	public bool controlIsEnabled = true;
	public AudioSource soundOnClick;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;
	public Camera renderCamera;

	/// <summary>The host's tap: ignored when the control is disabled, hidden or input is locked.</summary>
	public bool Tap()
	{
		if (!controlIsEnabled || !gameObject.active || UIManager.instance.IsInputLocked) return false;
		if (soundOnClick != null) soundOnClick.PlayOneShot(soundOnClick.clip);
		Act();
		if (scriptWithMethodToInvoke != null && methodToInvoke != "") scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		return true;
	}

	protected virtual void Act() { }
}

public class UIActionBtn : UIButton { }

public class UIListButton : UIButton, IUIListObject { }

public class UIBtnChangePanel : UIButton
{
	public string panel = "";

	protected override void Act()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIPanelManager manager = t.gameObject.GetComponent<UIPanelManager>();
			if (manager != null) { manager.BringIn(panel, UIPanelManager.MENU_DIRECTION.Forwards); return; }
		}
	}
}

public class UIBtnLoadScene : UIButton
{
	const float LoadTime = 1f;
	public string scene = "";
	public UIPanel loadingPanel;

	protected override void Act()
	{
		if (loadingPanel) loadingPanel.BringIn();
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		yield return new WaitForSeconds(LoadTime);
		Application.LoadLevel(scene);
	}
}

public class UIStateToggleBtn : UIButton
{
	public int state;
	public int StateNum { get { return state; } }
	public void ToggleState() { state = state == 0 ? 1 : 0; }
	public void SetToggleState(int s) { state = s; }
	protected override void Act() { ToggleState(); }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public void ScanChildren() { }
}

public class UIScrollList : MonoBehaviour
{
	protected bool noTouch;
	IUIListObject snapped;

	/// <summary>The list's items: the children of its "Mover" child, or its own children.</summary>
	List<IUIListObject> Items()
	{
		Transform holder = transform.FindChild("Mover") ?? transform;
		List<IUIListObject> items = new List<IUIListObject>();
		foreach (Transform child in holder)
		{
			IUIListObject item = child.gameObject.GetComponent<IUIListObject>();
			if (item != null) items.Add(item);
		}
		return items;
	}

	public int Count { get { return Items().Count; } }
	public IUIListObject GetItem(int index) { return Items()[index]; }
	public IUIListObject SnappedItem { get { return snapped; } }
	public IUIListObject SelectedItem { get { return snapped; } }
	public void ScrollToItem(int index, float scrollTime) { snapped = GetItem(index); }
	public void ScrollToItem(IUIListObject item, float scrollTime) { snapped = item; }
}
