/*
 * Drives the menu switch that enables the HUD-toggle feature. HUDTOGGLE records whether the
 * feature is on, and ISHUDON records whether the HUD is visible. GameActions reads both: it
 * changes visibility only when CanHUDBeToggled is true. The button image mirrors the HUDTOGGLE
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDToggle : MonoBehaviour {

    public const string _HUDKEYON = "ISHUDON";
    protected const string hudKey = "HUDTOGGLE";

    [SerializeField]
    protected Sprite spriteOn;
    [SerializeField]
    protected Sprite spriteOff;
    [SerializeField]
    protected Image imageHud;
    
    // Use this for initialization
    private void Start () {
        if(!PlayerPrefs.HasKey(HUDToggle._HUDKEYON)) {
            // Makes sure the visibility key exists, defaulting to a visible HUD.
            PlayerPrefs.SetInt(HUDToggle._HUDKEYON, 1);
        }
        this.SetValues();
	}
	
	// Update is called once per frame
    private void Update () {
	
	}

    public static bool CanHUDBeToggled {
        get {
            // A missing key reads as 0, so the feature starts out disabled.
            return GetHUDSetting() == 1;
        }
    }

    public void ToggleHUD() {
        SoundManager.PlaySoundStatic((int)SoundManager.Sounds.UIButton);
        int val = HUDToggle.GetHUDSetting();
        // Any stored value other than 1 is treated as off and becomes 1.
        val = (val == 1) ? 0 : 1;
        PlayerPrefs.SetInt(HUDToggle.hudKey, val);
        SetValues();
        if(val == 1) {
            Messagebox.messagebox.ShowMessagebox("HUD", "YOU CAN NOW TOGGLE THE HUD ON AND OFF BY TAPPING THE SCREEN THREE TIMES.", Messagebox.MessageboxButtons.Ok, null, null);
        }
        else {
            // Reset hud on so gameactions script doesnt turn off hud in level scene after user stops using hudtoggle
            PlayerPrefs.SetInt(_HUDKEYON, 1);
        }
	}

	protected static int GetHUDSetting() {
	    int val = 0;
	    if(PlayerPrefs.HasKey(HUDToggle.hudKey)) {
	        val = PlayerPrefs.GetInt(HUDToggle.hudKey);
        }
	    return val;
	}

    private void SetValues() {
        bool hudon = HUDToggle.GetHUDSetting() == 1;
        this.SetImage(hudon);
	}

    private void SetImage(bool p_on) {
	    if(this.imageHud) {
	        this.imageHud.sprite = p_on ? this.spriteOn : this.spriteOff;
	    }
	}

}
