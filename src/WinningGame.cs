/*
 * Tracks one level's outcome: sapphires caught, the diamond flag, and win or loss, exposed through
 * a static Instance set in Awake. Start loads the Menu_Pause scene additively and spawns three
 * sapphire icons whose names, "0" or "1", record whether each shows as caught. Update declares the
 * win once the diamond flag is set and RopeManager.pieces holds three or fewer entries. It then
 * stores the best count and totals in PreviewLabs PlayerPrefs, reports scores on iPhone, pauses
 * through MenuBehaviour and fills the result text. A loss set through SetHasLost fills a failure
 * text once, chosen by failedLevelCause.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class WinningGame : MonoBehaviour{

    public enum failedCauses
    {
        player = 0,
        diamond = 1,
        rope = 2
    }
    /// <summary>
    /// Chooses both the failure message in Update and the panel name in GetFailedLevelPanel.
    /// </summary>
    public failedCauses failedLevelCause;
    [SerializeField]
    GameObject text;
    [SerializeField]
    GameObject saphir;
    int saphirCaught;
    bool hasWon;
    bool hasLost;
    bool hasDiamond;
    bool hasSaved;
    
    /// <summary>
    /// Slot i is the i-th icon. Icons are marked caught from index 0 upward, so the caught ones
    /// always form a prefix.
    /// </summary>
    GameObject[] saphirs = new GameObject[3];
    PackedSprite[] saphirsPackedSprite = new PackedSprite[3];
    
    /// <summary>
    /// Result messages indexed by saphirCaught, which AddSaphirCaught and DelSaphirCaught keep
    /// within 0..3.
    /// </summary>
    Localization.Id[] _saphirsTexts = {Localization.Id.NoSaphir, Localization.Id.OneSaphir, Localization.Id.TwoSaphirs, Localization.Id.ThreeSaphirs};
    
    static WinningGame instance = null;
    public static WinningGame Instance{
        get { return instance; }
    }
    /// <summary>
    /// Each Awake replaces the static instance, so Instance returns the most recently awoken
    /// WinningGame. The fade is snapped to amount 1 at once, then CameraFadeFrom runs with amount
    /// 0.75 over 2 seconds.
    /// </summary>
    void Awake(){
        instance = this;
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 1f, "time", 0f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.CameraFadeFrom(iTween.Hash("amount", 0.75f, "time", 2f, "easetype", iTween.EaseType.easeInOutSine));
    }
    void Start(){
        Application.LoadLevelAdditive("Menu_Pause");
        // Icons sit one unit apart starting at x 3.5 and start uncaught, with SaphirCollision
        // disabled on these display copies.
        for (int i = 0; i < 3; i++) {
            saphirs[i] = (GameObject) Instantiate(saphir);
            saphirs[i].transform.position = new Vector3(3.5f + i, 19.5f, -0.5f);
            saphirs[i].name = "0";
            saphirsPackedSprite[i] = saphirs[i].GetComponent<PackedSprite>();
            saphirsPackedSprite[i].DoAnim(0);
            saphirs[i].GetComponent<SaphirCollision>().enabled = false;
            saphirs[i].layer = 9;
        }
    }
    void Update(){
    
        // Setting hasWon limits this block to a single run.
        if (!hasWon  && hasDiamond &&  RopeManager.pieces.Count <= 3){
            hasWon = true;
            // Each total swaps this level's stored best for the current catch. Example: universe
            // total 10, stored best 1 and 3 caught give 12. The totals are written back only when
            // the catch beats the stored best.
            int totalSaphirsLvlCount   = PlayerPrefs.GetInt(Application.loadedLevelName.Substring(0,3) + "_TotalSaphirs") - PlayerPrefs.GetInt(Application.loadedLevelName + "_Saphirs") + saphirCaught;
            int totalSaphirsGameCount  = PlayerPrefs.GetInt("Univers_TotalSaphirs") - PlayerPrefs.GetInt(Application.loadedLevelName + "_Saphirs") + saphirCaught;
            // The Giftiz mission fires only on a win that takes the stored universe total from
            // below 90 to 90 or more.
            if (totalSaphirsGameCount >= 90 && PlayerPrefs.GetInt("Univers_TotalSaphirs") < 90)
            {
                GiftizBinding.missionComplete();
            }
            // The win flag is stored even when the sapphire record is not improved; Flush then
            // writes every change together.
            PlayerPrefs.SetBool(Application.loadedLevelName + "_IsWon", true);
            if (saphirCaught > PlayerPrefs.GetInt(Application.loadedLevelName + "_Saphirs"))
            {
                PlayerPrefs.SetInt(Application.loadedLevelName + "_Saphirs", saphirCaught);
                PlayerPrefs.SetInt(Application.loadedLevelName.Substring(0,3) + "_TotalSaphirs", totalSaphirsLvlCount);
                PlayerPrefs.SetInt("Univers_TotalSaphirs", totalSaphirsGameCount);
            }
            PlayerPrefs.Flush();

            // Scores are reported only on iPhone, outside demo mode, and with an authenticated
            // Game Center player.
            if (Application.platform == RuntimePlatform.IPhonePlayer && !Common.ModeDemo && GameCenterBinding.isPlayerAuthenticated())
            {
                GameCenterBinding.reportScore(totalSaphirsGameCount, "SaphirsTotal");
                GameCenterBinding.reportScore(totalSaphirsLvlCount, "Saphirs" + Application.loadedLevelName.Substring(0,3));
            }
            
            // Saphir1–3 and SaphirNumberText are found by name only after Pause has run.
            MenuBehaviour.Instance.Pause();
            
            // Because caught icons form a prefix, the nesting animates exactly the uncaught slots.
            // Example: with one sapphire caught, Saphir3 and Saphir2 animate and Saphir1 does not.
            if (saphirs[2].name == "0")
            {
                GameObject.Find("Saphir3").GetComponent<PackedSprite>().DoAnim(0);
                if (saphirs[1].name == "0")
                {
                    GameObject.Find("Saphir2").GetComponent<PackedSprite>().DoAnim(0);
                    if (saphirs[0].name == "0")
                    {
                        GameObject.Find("Saphir1").GetComponent<PackedSprite>().DoAnim(0);                        
                    }
                }
            }
            
            SetSaphirNumberMessage(Localization.Text(_saphirsTexts[saphirCaught]));

            GameObject.Find("");
            
        }
        if (hasLost){
            // hasSaved makes the failure text be set only on the first frame of the loss.
            if (!hasSaved)
            {
                hasSaved = true;
                switch(failedLevelCause)
                {
                    case failedCauses.player:
                        SetFailedLevelText(Localization.Text(Localization.Id.DeadPlayer));
                        break;
                    case failedCauses.diamond:
                        SetFailedLevelText(Localization.Text(Localization.Id.DestroyedDiamond));
                        break;
                    case failedCauses.rope:
                        SetFailedLevelText(Localization.Text(Localization.Id.CutRope));
                        break;
                    default :
                        break;
                }
            }
            // While the loss holds and the diamond flag is set, any HurryUp object is deactivated
            // every frame.
            if (hasDiamond)
            if (GameObject.Find("HurryUp") != null)
            {
                GameObject.Find("HurryUp").active = false;
            }
        }
    }
    /// <summary>
    /// Syncs the icons with saphirCaught. Slots below it switch to "1" and play their animation in
    /// reverse, and the rest switch back to "0" and play it forward. The name check keeps icons
    /// already in the right state from replaying.
    /// </summary>
    void UpdateTopSaphir(){
        for (int i = 0; i < saphirCaught; i++) {
            if (saphirs[i].name == "0") {
                saphirs[i].name = "1";
                saphirsPackedSprite[i].PlayAnimInReverse(0);
            }
        }
        for (int i = saphirCaught; i < 3; i++) {
            if (saphirs[i].name == "1") {
                saphirs[i].name = "0";
                saphirsPackedSprite[i].DoAnim(0);
            }
        }
    }

    //Texts
    void SetSaphirNumberMessage(string s){
        GameObject obj = GameObject.Find("SaphirNumberText");
        obj.GetComponent<SpriteText>().Text = s;
        obj.transform.parent = obj.transform.parent;
        obj.transform.position = obj.transform.position;
    }
    public void SetFailedLevelText(string s){
        GameObject obj = GameObject.Find("FailedLevelText");
        obj.GetComponent<SpriteText>().Text = s;
        obj.transform.parent = obj.transform.parent;
        obj.transform.position = obj.transform.position;
    }
    
    //Getters
    public bool GetHasWon(){ return hasWon; }
    public bool GetHasLost(){ return hasLost; }
    public bool GetHasSaved() { return hasSaved; }
    public int GetSaphirCaught(){ return saphirCaught; }
    public string GetFailedLevelCause()
    {
        return failedLevelCause.ToString();
    }
    //Setters
    public void SetHasDiamond(bool b){ hasDiamond = b; }
    public void SetHasLost(bool b)
    {
        hasLost = b;
    }
    /// <summary>
    /// Caps the count at three, matching the three icons, then refreshes them.
    /// </summary>
    public void AddSaphirCaught(){
        if (saphirCaught < 3) saphirCaught++;
        UpdateTopSaphir();
    }
    /// <summary>
    /// Stops at zero, then refreshes the icons.
    /// </summary>
    public void DelSaphirCaught(){
        if (saphirCaught > 0) saphirCaught--;
        UpdateTopSaphir();
    }
    /// <summary>
    /// Player and rope failures share the FailedLevelRope panel; only the diamond cause has its own
    /// panel.
    /// </summary>
    public string GetFailedLevelPanel()
    {
        switch(failedLevelCause)
        {
            case failedCauses.diamond:
                return "FailedLevelDiamond";
            case failedCauses.player:
            case failedCauses.rope:
            default:
                return "FailedLevelRope";
        }
    }
}
