/*
 * Runs the title screen: it registers itself as Title.I, shows the continue button only when a
 * saved floor number greater than zero exists, and binds the SE volume slider and debug toggles to
 * SoundManager and GameManager. Button handlers play a push sound, then either ask for
 * confirmation, change screens, close the confirm window, quit or set debug flags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Title : MonoBehaviour {

    public static Title I;

    [SerializeField] GameObject m_continueButton;
    public GameObject m_confumeWindow;
    [SerializeField] Slider m_SEvolumeSlider;
    [SerializeField] TextMeshProUGUI m_SEvolumeText;
    public Button m_startButton, m_confumeNoButton;
    [SerializeField] Toggle m_debugToggle, m_weponDebugToggle;
    [SerializeField] GameObject m_demoDeleteObj;

    private void OnEnable() {
        m_weponDebugToggle.isOn = GameManager.I.isWeponDebug;
    }
    private void Awake() {
        I = this;
        GameManager.I.ChangeSkybox(1, false);
        m_demoDeleteObj.SetActive(false);
    }
    private void Start() {
        // ES3 returns -1 when no "floorNum" key is saved, which hides the continue button.
        int floorNum = ES3.Load<int>("floorNum", -1);
        if(floorNum <= 0) {
            m_continueButton.SetActive(false);
        }
        else {
            m_continueButton.SetActive(true);
        }
        m_confumeWindow.SetActive(false);
        m_SEvolumeSlider.value = SoundManager.SE_VOLUME;
        ChangeSEVolume();
        // Without mouse input, focus starts on the start button so a controller can navigate.
        if (!GameManager.ISMOUSEINPUT) {
            EventSystem.current.SetSelectedGameObject(null);
            m_startButton.Select();
        }
        GameManager.I.isDieStart = false;
    }

    /// <summary>
    /// Keeps the BGM volume as is and sets the SE volume from the slider. For example, 0.75 shows
    /// "75/100".
    /// </summary>
    public void ChangeSEVolume() {
        SoundManager.I.ChangeVolume(1, SoundManager.BGM_VOLUME, m_SEvolumeSlider.value);
        m_SEvolumeText.text = Mathf.RoundToInt(m_SEvolumeSlider.value * 100.0f).ToString("F0") + "/100";
    }
    public void ChangeSEVolumeEnd() {
        SoundManager.I.PlaySE(SELabel.push);
    }

    /// <summary>
    /// If a saved run exists, the confirm window opens instead of going straight to the main menu.
    /// </summary>
    public void PushStart() {
        SoundManager.I.PlaySE(SELabel.push);
        if (ES3.Load<int>("floorNum", -1) > 0) {
            m_confumeWindow.SetActive(true);
        }
        else {
            GameManager.I.ScreenChange(GameManager.ScreenEnum.MainMenu);
        }
    }
    public void PushNo() {
        SoundManager.I.PlaySE(SELabel.push);
        m_confumeWindow.SetActive(false);
    }
    public void PushEnd() {
        SoundManager.I.PlaySE(SELabel.push);
        Application.Quit();
    }
    public void PushDebug() {
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.I.isDebug = m_debugToggle.isOn;
    }
    public void PushWeponDebug() {
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.I.isWeponDebug = m_weponDebugToggle.isOn;
    }
}
