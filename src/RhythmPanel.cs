using UnityEngine;
using UnityEngine.UI;
using DRARITECFramework;

public class RhythmPanel : MonoBehaviour
{
    public Text speedText;
    public Image backImage;
    AudioSource audiosource;
    public Slider slider;

    #region MonoBehaviour methods

    public void OpenRhythmSpeed()
    {
        backImage.enabled = true;
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        GetComponent<Animator>().SetTrigger("open");
        // The stored speed is twice the shown value, and the slider maps shown values 1 to 5 onto
        // 0 to 1. For example, a stored 6 shows as 3 with the slider at (3-1)/4 = 0.5.
        speedText.text = (Persistent.GameSetting.GetRhythmSpeed() / 2f).ToString("#.#");
        slider.value = (float)(((Persistent.GameSetting.GetRhythmSpeed() * 0.5) - 1) / 4);
    }

    public void CloseRhythmPanel()
    {
        backImage.enabled = false;
        audiosource.PlayOneShot(BgmController.Instance.GetDefaultBgmByName("se20_Button Tap"));
        GetComponent<Animator>().SetTrigger("close");
    }

    public void changeRhythmSpeed()
    {
        // Inverse of the mapping on opening: a slider at 0.5 shows 3 and stores 6.
        float speed = slider.value * 4 + 1;
        speedText.text = speed.ToString("#.#");
        Persistent.GameSetting.SetRhythmSpeed(speed * 2);
    }
    /// <summary>
    /// Start is called on the frame when a script is enabled just before
    /// any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Open and Close play through this source, so they rely on Start having run.
        audiosource = GameObject.FindGameObjectWithTag("GlobalBtnAudio").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {

    }

    #endregion
}
