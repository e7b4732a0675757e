/*
 * Keeps an audio on/off switch in PlayerPrefs and applies it to the global listener volume and a
 * button sprite. Start reapplies the saved state, and ToggleAudio flips it, saves it, then
 * reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioToggle : MonoBehaviour {
    
    #region Fields & Properties

    [SerializeField]
    protected Sprite spriteOn;
    [SerializeField]
    protected Sprite spriteOff; 
    [SerializeField]
    protected Image imageAudio;

    protected const string audioKey = "AUDIOTOGGLE";

    #endregion

    #region Unity Events

    private void Start() {
        SetValues();
    }

    private void Update() {

    }

    #endregion

    #region Public Methods

    public void ToggleAudio()
    {
        SoundManager.PlaySoundStatic((int)SoundManager.Sounds.UIButton);
        int audioIndex = GetAudioSetting();
        // Flips 1 to 0; any other stored value, such as 0 or 5, becomes 1.
        audioIndex = audioIndex == 1 ? 0 : 1;
        PlayerPrefs.SetInt(audioKey, audioIndex);
        SetValues();
    }

    #endregion

    #region Private Mehtods

    private int GetAudioSetting()
    {
        // Defaults to 1 (on) when nothing is saved yet, so the first run is audible.
        int audioIndex = 1;
        if (PlayerPrefs.HasKey(audioKey))
        {
            audioIndex = PlayerPrefs.GetInt(audioKey);
        }
        return audioIndex;
    }

    private void SetValues()
    {
        bool isOn = GetAudioSetting() == 1;
        SetAudio(isOn);
        SetImage(isOn);
    }

    private void SetAudio(bool p_on)
    {
        // AudioListener.volume is global, so 0 silences all audio in the scene.
        AudioListener.volume = p_on ? 1f : 0f;
    }

    private void SetImage(bool p_on)
    {
        // The image is optional; without it, only the volume changes.
        if (imageAudio)
        {
            imageAudio.sprite = p_on ? spriteOn : spriteOff;
        }
    }

    #endregion
}
