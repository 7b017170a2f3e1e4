/*
 * Backs the settings screen: volume sliders, window scale, full screen, mouse or joystick input,
 * language, and two reset actions. Each change is applied through GameManager, SoundManager or
 * LocalizationManager, and settings are written to Settings.es3. OnEnable reloads every control
 * from those current values. Deleting save data requires both shoulder buttons or both mouse
 * buttons to be held for ten seconds while the confirm window is open; Update tracks this with
 * m_deleteTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class Settings : MonoBehaviour
{
    public static Settings I;
    [SerializeField] private TextMeshProUGUI m_screenResolutionText;
    /// <summary>
    /// Base window size, multiplied by ScreenResolutionScale: a scale of 3 gives 1440x810.
    /// </summary>
    public static Vector2Int SCREEN_RESOLUTION_INIT = new Vector2Int(480, 270);
    [SerializeField] private Slider m_SEvolumeSlider;
    [SerializeField] private Slider m_BGMvolumeSlider;
    [SerializeField] private TextMeshProUGUI m_SEvolumeText;
    [SerializeField] private TextMeshProUGUI m_BGMvolumeText;
    [SerializeField] private Toggle m_fullScreenToggle;
    [SerializeField] private Toggle m_mouseInputToggle;
    [SerializeField] private Toggle m_joyStickInputToggle;
    [SerializeField] private TextMeshProUGUI m_debug;
    [SerializeField] private TMP_Dropdown m_languageDropDown;
    [SerializeField] private TextMeshProUGUI[] m_text;
    public Button setButton;
    public GameObject deleteWindow;
    [SerializeField] private GameObject m_deleteGaugeNull;
    [SerializeField] private Image m_deleteGauge;
    public Button deleteCancelButton;
    /// <summary>
    /// Seconds the delete inputs have been held continuously.
    /// </summary>
    private float m_deleteTimer;
    [SerializeField] private GameObject m_deleteEndObj;
    [SerializeField] private TextMeshProUGUI m_deleteEndText;
    private void Awake()
    {
        I = this;
    }

    /// <summary>
    /// Reapplying the volumes and resolution puts the stored values into effect. The delete window,
    /// gauge and message always start hidden.
    /// </summary>
    private void OnEnable()
    {
        m_BGMvolumeSlider.value = SoundManager.BGM_VOLUME;
        m_SEvolumeSlider.value = SoundManager.SE_VOLUME;
        m_BGMvolumeText.text = Mathf.RoundToInt(m_BGMvolumeSlider.value * 100).ToString("F0") + "/100";
        m_SEvolumeText.text = Mathf.RoundToInt(m_SEvolumeSlider.value * 100).ToString("F0") + "/100";
        ChangeBGMVolume();
        ChangeSEVolume();

        SetResolution();
        UpdateResolutionText();

        m_fullScreenToggle.isOn = GameManager.I.isFullScreen;

        // Exactly one input toggle ends up on, matching GameManager.ISMOUSEINPUT.
        if (GameManager.ISMOUSEINPUT)
        {
            m_joyStickInputToggle.isOn = false;
            m_mouseInputToggle.isOn = true;
        }
        else
        {
            m_mouseInputToggle.isOn = false;
            m_joyStickInputToggle.isOn = true;
        }
        // Dropdown index 0 is English and 1 is Japanese; ChangeLanguage uses the same mapping in
        // reverse.
        switch (GameManager.I.language)
        {
            case GameManager.languageEnum.English:
                m_languageDropDown.value = 0;
                break;
            case GameManager.languageEnum.Japanese:
                m_languageDropDown.value = 1;
                break;
        }

        deleteWindow.SetActive(false);
        m_deleteGaugeNull.SetActive(false);
        m_deleteEndObj.SetActive(false);
    }

    public void UpResolution()
    {
        SetScreenScale(1);
        UpdateResolutionText();
        SoundManager.I.PlaySE(SELabel.push);
    }

    public void DownResolution()
    {
        SetScreenScale(-1);
        UpdateResolutionText();
        SoundManager.I.PlaySE(SELabel.push);
    }

    /// <summary>
    /// Applies GameManager's stored resolution; _isSe adds the button sound when this is called
    /// from a button.
    /// </summary>
    public void SetResolution(bool _isSe = false)
    {
        GameManager.I.SetResolution();

        if (_isSe)
        {
            SoundManager.I.PlaySE(SELabel.push);
        }
    }

    private void UpdateResolutionText()
    {
        // In full screen the scale does not set the size, so a dash is shown instead.
        if (GameManager.I.isFullScreen)
        {
            m_screenResolutionText.text = "-";
            return;
        }
        m_screenResolutionText.text = SCREEN_RESOLUTION_INIT.x * GameManager.I.ScreenResolutionScale + "x" + SCREEN_RESOLUTION_INIT.y * GameManager.I.ScreenResolutionScale;
    }

    /// <summary>
    /// ChangeVolume takes both volumes, so each slider handler passes the other one from
    /// SoundManager's statics. Nothing is saved until ChangeVolumeEnd.
    /// </summary>
    public void ChangeBGMVolume()
    {
        SoundManager.I.ChangeVolume(1, m_BGMvolumeSlider.value, SoundManager.SE_VOLUME);
        m_BGMvolumeText.text = Mathf.RoundToInt(m_BGMvolumeSlider.value * 100).ToString("F0") + "/100";
    }
    public void ChangeSEVolume()
    {
        SoundManager.I.ChangeVolume(1, SoundManager.BGM_VOLUME, m_SEvolumeSlider.value);
        m_SEvolumeText.text = Mathf.RoundToInt(m_SEvolumeSlider.value * 100).ToString("F0") + "/100";
    }
    public void ChangeVolumeEnd()
    {
        ES3.Save("BGMVolume", SoundManager.BGM_VOLUME, "Settings.es3");
        ES3.Save("SEVolume", SoundManager.SE_VOLUME, "Settings.es3");
        SoundManager.I.PlaySE(SELabel.push);
    }

    public void EndSettings()
    {
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.I.ScreenChange(GameManager.ScreenEnum.Title);
    }

    /// <summary>
    /// Before enlarging, the step is refused if the new size would exceed any connected display.
    /// For example, going from scale 4 to 5 on a 1920x1080 display gives 2400x1350 and is refused.
    /// Shrinking has no such check, but the scale is floored at 2 (960x540). The new scale is
    /// passed to the blur material's _Scale and saved to Settings.es3.
    /// </summary>
    public void SetScreenScale(int _scaleChange)
    {
        //解像度の上限値
        if (_scaleChange > 0)
        {
            for (int i = 0; i < Display.displays.Length; i++)
            {
                if ((GameManager.I.ScreenResolutionScale + _scaleChange) * SCREEN_RESOLUTION_INIT.x > Display.displays[i].systemWidth ||
                    (GameManager.I.ScreenResolutionScale + _scaleChange) * SCREEN_RESOLUTION_INIT.y > Display.displays[i].systemHeight)
                {
                    return;
                }
            }
        }
        GameManager.I.ScreenResolutionScale += _scaleChange;
        //最低
        if (GameManager.I.ScreenResolutionScale < 2)
        {
            GameManager.I.ScreenResolutionScale = 2;
        }
        GameManager.I.m_Blur.SetInt("_Scale", GameManager.I.ScreenResolutionScale);
        ES3.Save("ScreenScale", GameManager.I.ScreenResolutionScale, "Settings.es3");
    }

    public void ChangeFullScreen()
    {
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.I.isFullScreen = m_fullScreenToggle.isOn;
        ES3.Save("isFullScreen", GameManager.I.isFullScreen, "Settings.es3");
        GameManager.I.SetResolution();
        UpdateResolutionText();
    }

    public void SetInput()
    {
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.ISMOUSEINPUT = m_mouseInputToggle.isOn;
        ES3.Save("isMouseInput", GameManager.ISMOUSEINPUT, "Settings.es3");
    }

    /// <summary>
    /// The cast to languageEnum depends on the dropdown index matching the enum value. The second
    /// assignment in each case leaves the name without an extension, and that name is what LoadFile
    /// passes on.
    /// </summary>
    public void ChangeLanguage()
    {
        string _filePath = null;
        switch (m_languageDropDown.value)
        {
            case 0:
                _filePath = "localizedText_en.json";
                _filePath = "localizedText_en";
                break;
            case 1:
                _filePath = "localizedText_ja.json";
                _filePath = "localizedText_ja";
                break;
        }
        SoundManager.I.PlaySE(SELabel.push);
        GameManager.I.language = (GameManager.languageEnum)m_languageDropDown.value;
        ES3.Save<int>("language", m_languageDropDown.value, "Settings.es3");
        StartCoroutine(LoadFile(_filePath));
    }

    /// <summary>
    /// Polls GetIsReady once per frame until the text has loaded, then refreshes each listed text
    /// through its LocalizedText component; every entry needs that component.
    /// </summary>
    private IEnumerator LoadFile(string _lang)
    {
        LocalizationManager.I.LoadLocalizedText(_lang);
        while (!LocalizationManager.I.GetIsReady())
        {
            yield return null;
        }
        for (int i = 0; i < m_text.Length; i++)
        {
            m_text[i].GetComponent<LocalizedText>().UpdateText();
        }
    }

    private void Update()
    {
        // While the delete window is open, the first frame of a hold shows the gauge and resets
        // the timer, and every held frame advances it, including that first one. Releasing either
        // input resets the timer and hides the gauge.
        if (deleteWindow.activeSelf)
        {
            //データ削除キー２つ押下中
            if (Input.GetKey("joystick button 4") && Input.GetKey("joystick button 5")
                  ||
                Input.GetMouseButton(0) && Input.GetMouseButton(1))
            {
                // The visible gauge serves as the flag for a hold already in progress.
                if(!m_deleteGaugeNull.activeSelf)
                {
                    I.ProgressDeleteStart();
                }
            }
            //データ削除
            if (Input.GetKey("joystick button 4") && Input.GetKey("joystick button 5")
                  ||
                Input.GetMouseButton(0) && Input.GetMouseButton(1))
            { 
                I.ProgressDelete();
            }
            //キャンセル
            else
            {
                I.ProgressDeleteEnd();
            }
        }
    }

    public void PushDelete()
    {
        StartCoroutine(PushDeleteIEnumerator());
        SoundManager.I.PlaySE(SELabel.push);
    }

    /// <summary>
    /// Opens the confirm window one frame after the press and clears the EventSystem selection.
    /// </summary>
    private IEnumerator PushDeleteIEnumerator()
    {
        yield return null;
        deleteWindow.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        m_deleteTimer = 0;
    }

    public void ProgressDeleteStart()
    {
        m_deleteTimer = 0;
        m_deleteGaugeNull.SetActive(true);
        SoundManager.I.PlaySE(SELabel.push);
    }
    public void ProgressDelete()
    {
        m_deleteTimer += Time.deltaTime;
        // The gauge drains linearly over ten seconds of holding: after 2.5 s it is 0.75, and at 10
        // s it reaches 0 and the data is deleted.
        m_deleteGauge.fillAmount = (10 - m_deleteTimer) / 10;
        if (m_deleteGauge.fillAmount <= 0)
        {
            DeleteComplete();
        }
    }

    /// <summary>
    /// Closes the window, deletes SaveFile.es3 (Settings.es3 is left alone), reloads settings and
    /// shows the completion message for two real-time seconds.
    /// </summary>
    private void DeleteComplete()
    {
        EndDelete();

        ES3.DeleteFile("SaveFile.es3");
        GameManager.I.LoadSettings();

        m_deleteEndText.text = LocalizationManager.I.GetLocalizedString("SettingDeleteSaveDataComplete");
        StartCoroutine(DeleteCompleteIEnumerator());
    }
    private IEnumerator DeleteCompleteIEnumerator()
    {
        m_deleteEndObj.SetActive(true);
        yield return new WaitForSecondsRealtime(2);
        m_deleteEndObj.SetActive(false);
    }

    public void ProgressDeleteEnd()
    {
        m_deleteTimer = 0;
        m_deleteGaugeNull.SetActive(false);
    }

    public void EndDelete()
    {
        deleteWindow.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        SoundManager.I.PlaySE(SELabel.push);
    }

    /// <summary>
    /// Deletes Tutorial.es3 and reuses the same two-second message as data deletion.
    /// </summary>
    public void RestartTutorial()
    {
        ES3.DeleteFile("Tutorial.es3");
        SoundManager.I.PlaySE(SELabel.push);
        m_deleteEndText.text = LocalizationManager.I.GetLocalizedString("SettingRestartTutorialComplete");
        StartCoroutine(DeleteCompleteIEnumerator());
    }
}
