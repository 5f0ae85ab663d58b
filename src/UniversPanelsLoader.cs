/*
 * Carries a request from a level back to the menu scene. LoadSceneLoader stores which universe and
 * view to show, then asks MenuBehaviour to load the main menu. Update acts on that request once
 * the scene named "Menu" is running and a "Menu Manager" object exists, clearing each flag as it
 * acts so the panels are brought in once. For the level-list view, LoadRightGroupLevel scrolls the
 * current panel's LevelScroller to the button whose scene matches previousLevel, and locks UI
 * input for the scroll time.
 */
using UnityEngine;
using System.Collections;
using System;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
using System.Collections.Generic;

public class UniversPanelsLoader : MonoBehaviour 
{
    public enum UNIVERS_PANEL
    {
        UDP,
        U01,
        U02,
        U03
    }
    /// <summary>
    /// Universe to show; LoadSceneLoader changes it only for "U01", "U02" and "U03", so any other
    /// string keeps the previous value.
    /// </summary>
    public UNIVERS_PANEL panelToLoad;
    /// <summary>
    /// One-shot requests read by Update. When several are set, the demo request wins over the
    /// universe loader, which wins over the universe panel.
    /// </summary>
    public bool gottaLoadUniversPanel;
    public bool gottaLoadUniversLoader;
    public bool gottaLoadDemo;
    public UIPanelManager panelManager;
    /// <summary>
    /// Scene name, set through SetPreviousLevel, that LoadRightGroupLevel matches against each
    /// level button's scene.
    /// </summary>
    public string previousLevel;
    
	/// <summary>
	/// Clears all three requests; panelToLoad and previousLevel are left as they are.
	/// </summary>
	public void Reset()
	{
		gottaLoadDemo = false;
        gottaLoadUniversPanel = false;
        gottaLoadUniversLoader = false;
	}
    
    void Update()
    {
        // Requests wait across frames until the menu's panel manager object exists.
        if (GameObject.Find("Menu Manager") == null)
            return ;
        
        // The cached panel manager is refreshed only in scene index 0, and only when the component
        // found differs from the stored one.
        if (Application.loadedLevel == 0 && panelManager != GameObject.Find("Menu Manager").GetComponent<UIPanelManager>())
        {
            panelManager = GameObject.Find("Menu Manager").GetComponent<UIPanelManager>();
        }
        
        if (Application.loadedLevelName == "Menu")
        {            
            if (gottaLoadDemo)
            {
                // A demo request also clears the other two, so they are dropped rather than
                // handled on a later frame.
                gottaLoadDemo = false;
                gottaLoadUniversLoader = false;
                gottaLoadUniversPanel = false;
                panelManager.BringInImmediate("DemoPanel", UIPanelManager.MENU_DIRECTION.Forwards);
                MenuBehaviour.Instance.BackgroundMenuInImmediate();
            }
            else if (gottaLoadUniversLoader)
            {
                gottaLoadUniversLoader = false;
                gottaLoadUniversPanel = false;
                panelManager.BringInImmediate("Univers", UIPanelManager.MENU_DIRECTION.Forwards);
                GameObject.Find("UniversScroller").SetActiveRecursively(true);
                // Maps the universe to its item in UniversScroller (U01 → 0, U02 → 1, U03 → 2) and
                // scrolls there in zero time; UDP leaves the scroller where it is.
                switch(panelToLoad)
                {
                    case UNIVERS_PANEL.U01:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(0, 0f);
                        break;
                    case UNIVERS_PANEL.U02:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(1, 0f);
                        break;
                    case UNIVERS_PANEL.U03:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(2, 0f);
                        break;
                    default:
                        break;
                }
                MenuBehaviour.Instance.BackgroundMenuInImmediate();
            }
            else if (gottaLoadUniversPanel)
            {
                gottaLoadUniversPanel = false;
                panelManager.BringInImmediate("Univers", UIPanelManager.MENU_DIRECTION.Forwards);
                GameObject.Find("UniversScroller").SetActiveRecursively(true);
                
                switch(panelToLoad)
                {
                    // UDP brings in the UPT panel with the animated BringIn. Each universe opens
                    // its own panel at once, then scrolls that panel's level list with time 0, so
                    // the jump is immediate.
                    case UNIVERS_PANEL.UDP:
                        panelManager.BringIn("UPT", UIPanelManager.MENU_DIRECTION.Forwards);
                        break;
                    case UNIVERS_PANEL.U01:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(0, 0f);
                        panelManager.BringInImmediate("U01", UIPanelManager.MENU_DIRECTION.Forwards);
                        LoadRightGroupLevel(0);
                        break;
                    case UNIVERS_PANEL.U02:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(1, 0f);
                        panelManager.BringInImmediate("U02", UIPanelManager.MENU_DIRECTION.Forwards);
                        LoadRightGroupLevel(0);
                        break;
                    case UNIVERS_PANEL.U03:
                        GameObject.Find("UniversScroller").GetComponent<UIScrollList>().ScrollToItem(2, 0f);
                        panelManager.BringInImmediate("U03", UIPanelManager.MENU_DIRECTION.Forwards);
                        LoadRightGroupLevel(0);
                        break;
                    default:
                        break;
                }
                MenuBehaviour.Instance.BackgroundMenuInImmediate();
            }
        }
    }
    
    /// <summary>
    /// Requests a return to the main menu. loader_ chooses between the universe loader view and the
    /// universe panel view, so exactly one of those two flags ends up set. demo_ is stored
    /// alongside them and takes priority in Update. Example: ("U02", false, false) sets panelToLoad
    /// to U02 and the panel request, so Update opens panel U02 and scrolls its level list.
    /// </summary>
    public void LoadSceneLoader(string universe_, bool loader_, bool demo_)
    {
         switch(universe_)
            {
                case "U01":
                    this.panelToLoad = UNIVERS_PANEL.U01;
                    break;
                case "U02":
                    this.panelToLoad = UNIVERS_PANEL.U02;
                    break;
                case "U03":
                    this.panelToLoad = UNIVERS_PANEL.U03;
                    break;
                default:
                    break;
            }
            
        this.gottaLoadUniversLoader = loader_;
        this.gottaLoadUniversPanel = !loader_;
        this.gottaLoadDemo = demo_;
        
        MenuBehaviour.Instance.LoadMainMenu();
    }
    
    public void SetPreviousLevel(string previousLevel_)
    {
        this.previousLevel = previousLevel_;
    }
    
    /// <summary>
    /// Finds the LevelScroller under the current panel's Content by path, activates it, and checks
    /// the UIBtnLoadScene buttons in every item. Each item holding a button whose scene equals
    /// previousLevel is scrolled to over time_ seconds. Input is then locked for the same time
    /// through LockUiFor.
    /// </summary>
    public void LoadRightGroupLevel(float time_)
    {
        UIScrollList list = GameObject.Find(panelManager.CurrentPanel.name + "/Content/LevelScroller").GetComponent<UIScrollList>();
        
        if (Debug.isDebugBuild)
            Debug.Log(previousLevel + " - " + time_);

        list.gameObject.SetActiveRecursively(true);
        
        for (int i = 0; i < list.Count; i++)
        {
            UIBtnLoadScene[] btns = list.GetItem(i).gameObject.GetComponentsInChildren<UIBtnLoadScene>();
            foreach(UIBtnLoadScene bt_ in btns)
            {
                if (bt_.scene == previousLevel)
                {
                    list.ScrollToItem(i, time_);
                }
            }
        }

        StartCoroutine(LockUiFor(time_));
    }

    /// <summary>
    /// Coroutine that locks UIManager input, waits time_ seconds, then unlocks it.
    /// </summary>
    private IEnumerator LockUiFor(float time_)
    {
        UIManager.instance.LockInput();
        yield return new WaitForSeconds(time_);
        UIManager.instance.UnlockInput();
    }
    
    /// <summary>
    /// Builds the next universe's key from the scene name: the first two characters, plus the third
    /// character read as a number and incremented. Example: a name starting "U01" gives "U02".
    /// Returns true only when that universe is not yet unlocked and the stored universe-wide
    /// sapphire total reaches its unlock count. Int32.Parse throws when the third character is not
    /// a digit.
    /// </summary>
    private bool GottaUnlockNextUnivers()
    {
        if (!PlayerPrefs.GetBool(Application.loadedLevelName.Substring(0,2) + (Int32.Parse(Application.loadedLevelName.Substring(2,1))+1) + "_IsUnlocked"))
            if (PlayerPrefs.GetInt("Univers_TotalSaphirs") >= PlayerPrefs.GetInt(Application.loadedLevelName.Substring(0,2) + (Int32.Parse(Application.loadedLevelName.Substring(2,1))+1) + "_SaphirsCountToUnlock"))
                return true;
        return false;
    }
    
    /// <summary>
    /// Reads the two characters at index 5 and 6 of the scene name as an integer; a shorter name or
    /// non-digits make Substring or Int32.Parse throw.
    /// </summary>
    private int GetGroupContainer()
    {
        return Int32.Parse(Application.loadedLevelName.Substring(5,2));
    }
}
