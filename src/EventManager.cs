/*
 * Plays scripted dialogue from text assets. A script is split into pages, and a coroutine types
 * each page one character at a time, running inline commands marked with ● as it reaches them.
 * These commands shake the screen, flash colours, fade the background, swap windows and
 * characters, pause, or set the typing sound. Click and the gamepad buttons either skip the page
 * being typed or move to the next page. After the last page they change screen, fade the
 * background out and, for stage events, return Maingame to play. The page index and the character
 * cursor are shared by the typing loop and every command reader.
 */
using TMPro;

public class EventManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Cached singleton, filled by Awake or by the lookup in I.
    /// </summary>
    static EventManager m_I;
    [UnityEngine.SerializeField] TextMeshProUGUI m_serifText;

    string loadText1;
    string[] splitText1;
    /// <summary>
    /// Index of the page being shown in splitText1.
    /// </summary>
    int m_page;
    /// <summary>
    /// Cursor into the current page, moved by the typing loop and by each command reader past its
    /// arguments.
    /// </summary>
    int m_textNum;
    int m_endTextNum;

    /// <summary>
    /// Non-null while the typing coroutine runs for the current page; Click reads this to choose
    /// between skipping and turning the page.
    /// </summary>
    private System.Collections.IEnumerator m_textIEnumerator = null;
    /// <summary>
    /// Delay per typed character in real seconds. A value of 0 is skip mode, in which typing, voice
    /// sounds, window pauses and wait commands all stop waiting.
    /// </summary>
    float m_textWaitTime = 0f;

    public GameManager.ScreenEnum nextScreen;
    [UnityEngine.SerializeField] UnityEngine.GameObject m_nextIcon;
    [UnityEngine.SerializeField] UnityEngine.GameObject m_endIcon;
    [UnityEngine.SerializeField] UnityEngine.GameObject m_serif;
    [UnityEngine.SerializeField] UnityEngine.GameObject m_serifWindowNull;
    /// <summary>
    /// Index 0 is the default window, 1 is chosen by 左 and 2 by 右 in window commands, so at least
    /// three entries are needed.
    /// </summary>
    [UnityEngine.SerializeField] UnityEngine.GameObject[] m_serifWindow;
    [UnityEngine.SerializeField] UnityEngine.UI.Image m_flash;
    [UnityEngine.SerializeField] UnityEngine.UI.Image m_bg;
    [UnityEngine.SerializeField] UnityEngine.GameObject m_touchObj;

    /// <summary>
    /// Slots 0, 1 and 2 match the side read by character commands.
    /// </summary>
    [UnityEngine.SerializeField] UnityEngine.Animator[] m_charaAnimator;
    /// <summary>
    /// Indexed by the two digit number in a character command; entry 0 is never assigned, because
    /// that number hides the slot.
    /// </summary>
    [UnityEngine.SerializeField] UnityEngine.RuntimeAnimatorController[] charaAnimation;

    public bool m_isRunEvent;
    bool m_isStageEvent = false;

    VoiceType m_voiceType = VoiceType.Null;

    public static EventManager I
    {
        get
        {
            // Unity's overloaded bool test also treats a destroyed component as missing, so the
            // lookup by object name runs again then.
            if (!m_I)
            {
                m_I = UnityEngine.GameObject.Find("EventManager").GetComponent<EventManager>();
            }
            return m_I;
        }
    }

    void Awake()
    {
        // Only the first instance to wake registers, and a later one keeps the existing reference.
        if (!m_I)
        {
            m_I = this;
        }
    }

    void Start()
    {
        // The background starts fully transparent and all dialogue parts start hidden.
        m_bg.color=new UnityEngine.Color(0,0,0,0);
        AllErace();
    }

    /// <summary>
    /// Returns true only after it has switched Maingame to the Event state and started a script;
    /// otherwise both run flags stay cleared and nothing else changes.
    /// </summary>
    public bool CheckStartEvent()
    {

        m_isRunEvent = false;
        m_isStageEvent = false;
        string _eventName = "";

        if (_eventName != "")
        {
            Maingame.I.ChangeState(Maingame.StateEnum.Event);
            StartEvent(_eventName);
            m_isRunEvent = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckStageEvent()
    {
        m_isStageEvent = false;
        m_isRunEvent = false;
        string _eventName = "";

        // Floor 0 selects the stage's start script and the floor one below ClearFloorNum selects
        // its boss script; if both match, the later check wins.
        switch (Maingame.I.stageNum)
        {
            case 0:
                if (Maingame.I.floorNum == 0)
                {
                    _eventName = "stage0_start";
                }
                if (Maingame.I.floorNum == Maingame.I.ClearFloorNum - 1)
                {
                    _eventName = "stage0_boss";
                }
                break;
            case 1:
                if (Maingame.I.floorNum == 0)
                {
                    _eventName = "stage1_start";
                }
                if (Maingame.I.floorNum == Maingame.I.ClearFloorNum - 1)
                {
                    _eventName = "stage1_boss";
                }
                break;
            case 2:
                if (Maingame.I.floorNum == 0)
                {
                    _eventName = "stage2_start";
                }
                if (Maingame.I.floorNum == Maingame.I.ClearFloorNum - 1)
                {
                    _eventName = "stage2_boss";
                }
                break;

            default:
                break;
        }
        _eventName = "";
        if (_eventName != "")
        {
            Maingame.I.ChangeState(Maingame.StateEnum.Event);
            StartEvent(_eventName);
            // Marks a stage event, so Click returns Maingame to the Game state when its last page
            // ends.
            m_isStageEvent = true;
            m_isRunEvent = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Always runs a closing script. The stage number picks it, unknown stages fall back to stage
    /// 0, and tutorials use the "999" script and go to Title instead of MainMenu. m_isStageEvent is
    /// cleared so that the end of this script does not return Maingame to play.
    /// </summary>
    public void CheckEndEvent()
    {
        m_isStageEvent = false;
        Maingame.I.ChangeState(Maingame.StateEnum.Event);
        string _eventName = "";
        GameManager.ScreenEnum _nextScreen = GameManager.ScreenEnum.MainMenu;

        switch (Maingame.I.stageNum)
        {
            case 0:
                _eventName = "stage0_end";
                break;
            case 1:
                _eventName = "stage1_end";
                break;
            case 2:
                _eventName = "stage2_end";
                break;

            default:
                _eventName = "stage0_end";
                break;
        }

        if (Maingame.I.isTutorial)
        {
            _eventName = "999";
            _nextScreen = GameManager.ScreenEnum.Title;
        }
        StartEvent(_eventName, _nextScreen);
    }

    /// <summary>
    /// Loads the named script, resets the display and starts typing its first page. If nextScreen
    /// is not Null, that screen is shown after the last page, and an empty name returns at once.
    /// </summary>
    public void StartEvent(string _eventName, GameManager.ScreenEnum _nextScreen = GameManager.ScreenEnum.Null)
    {
        if (_eventName == "")
        {
            return;
        }
        AllErace();
        m_serifWindow[0].SetActive(true);
        m_bg.color=new UnityEngine.Color(0,0,0,0);
        m_voiceType = VoiceType.Null;

        nextScreen = _nextScreen;
        // For English the asset name gets an "e" suffix; for other languages the suffix stays
        // null, which string concatenation drops. For example, "stage1_end" in English loads
        // "serif/stage1_ende".
        string _japan = null;

        switch (GameManager.I.language)
        {
            case GameManager.languageEnum.English:
                _japan = "e";
                break;
        }

        // The text asset must exist under Resources, because a failed load leaves null and reading
        // its text then throws.
        loadText1 = (UnityEngine.Resources.Load("serif/" + _eventName + _japan, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset).text;
        // Each ★ ends a page, and trimming removes the line breaks and spaces around it so typing
        // does not start with blanks.
        splitText1 = loadText1.Split(new char[] { '★' });
        for (int i = 0; i < splitText1.Length; i++)
        {
            splitText1[i] = splitText1[i].Trim();
        }

        m_page = 0;
        m_textNum = 0;
        m_textWaitTime = 0.05f;
        m_textIEnumerator = UpdateText();
        m_serif.gameObject.SetActive(true);
        m_touchObj.SetActive(true);
        StartCoroutine(m_textIEnumerator);
    }

    /// <summary>
    /// Gamepad buttons 0 and 1 act like a click, but only while Maingame is in the Event state.
    /// </summary>
    void Update()
    {
        if (Maingame.I.state == Maingame.StateEnum.Event)
        {
            if (UnityEngine.Input.GetKeyDown("joystick button 1"))
            {
                Click();
            }
            if (UnityEngine.Input.GetKeyDown("joystick button 0"))
            {
                Click();
            }
        }
    }

    /// <summary>
    /// While a page is still typing, a click only switches to skip mode. Once typing has finished,
    /// a click types the next page or, after the last page, closes the event.
    /// </summary>
    public void Click()
    {
        if (m_textIEnumerator == null)
        {
            m_page++;
            // Each new page goes back to normal typing speed after a skip.
            m_textWaitTime = 0.05f;
            if (m_page < splitText1.Length)
            {
                m_textIEnumerator = UpdateText();
                StartCoroutine(m_textIEnumerator);
            }
            else
            {
                // Closing the event changes screen if one was given, fades the background out,
                // hides the dialogue and clears the run flag.
                if (nextScreen != GameManager.ScreenEnum.Null)
                {
                    GameManager.I.ScreenChange(nextScreen);
                }
                StartCoroutine(EraceBG());
                AllErace();
                m_isRunEvent = false;
                // Only stage events return to play, and they then show the stage's clear terms
                // message and the in-game tutorial.
                if (m_isStageEvent)
                {
                    Maingame.I.ChangeState(Maingame.StateEnum.Game);
                    Message.I.StartMessage(Maingame.I.ClearTermsText()
                              ,true,false,false
                              );

                    Tutorial.I.StartTutorial(GameManager.ScreenEnum.Maingame, Tutorial.SpecialTutorialEnum.Null);

                }
                m_isStageEvent = false;

            }
        }
        else
        {
            // UpdateText reads this on each character, so the rest of the page appears without
            // delay or voice sounds.
            m_textWaitTime = 0f;
        }
    }

    /// <summary>
    /// Holds the background for half a real second, then fades its alpha to 0 over one second of
    /// unscaled time, so it still runs when the time scale is 0. Halfway through, the lerp factor
    /// is 1 - 0.5 / 1 = 0.5.
    /// </summary>
    System.Collections.IEnumerator EraceBG()
    {
        float _endTime = 1f;
        float _timer = _endTime;
        UnityEngine.Color _initColor = m_bg.color;
        UnityEngine.Color _endColor = _initColor;
        _endColor.a = 0;

        yield return new UnityEngine.WaitForSecondsRealtime(0.5f);

        while (_timer > 0f)
        {
            m_bg.color = UnityEngine.Color.Lerp(_initColor, _endColor, 1 - _timer / _endTime);
            _timer -= UnityEngine.Time.unscaledDeltaTime;
            yield return null;
        }
        m_bg.color = _endColor;
    }

    /// <summary>
    /// Types the current page, appending one character per m_textWaitTime. When the page ends, it
    /// shows the end icon on the last page or the next icon otherwise. It then clears
    /// m_textIEnumerator to tell Click that the page is done.
    /// </summary>
    System.Collections.IEnumerator UpdateText()
    {

        m_nextIcon.SetActive(false);
        m_endIcon.SetActive(false);
        m_endTextNum = splitText1[m_page].Length;
        m_serifText.text = "";
        m_textNum = 0;

        while (m_textNum < m_endTextNum)
        {
            string _str = splitText1[m_page].Substring(m_textNum, 1);
            // ● starts an inline command. The cursor moves past it, and SpecialEffect reads the
            // command character and its arguments before typing continues.
            if (_str == "●")
            {
                m_textNum++;
                yield return StartCoroutine(SpecialEffect());
            }
            else
            {
                m_serifText.text += splitText1[m_page].Substring(m_textNum, 1);
                m_textNum++;
                if (m_textWaitTime != 0f)
                {

                    // The voice sound plays once per typed character, and not in skip mode.
                    switch (m_voiceType)
                    {
                        case VoiceType.Voice0:
                            SoundManager.I.PlaySE(SELabel.voice0, 1f, 0);
                            break;
                        case VoiceType.Voice1:
                            SoundManager.I.PlaySE(SELabel.voice1, 1f, 0);
                            break;
                        case VoiceType.Voice2:
                            SoundManager.I.PlaySE(SELabel.voice2, 1f, 0);
                            break;
                    }

                    yield return new UnityEngine.WaitForSecondsRealtime(m_textWaitTime);
                }
            }
        }
        if (m_page >= splitText1.Length - 1)
        {
            m_endIcon.SetActive(true);
        }
        else
        {
            m_nextIcon.SetActive(true);
        }
        m_textIEnumerator = null;
    }

    /// <summary>
    /// Hides the dialogue, the touch area, the flash, all characters, all windows and both icons;
    /// the background colour is left alone.
    /// </summary>
    void AllErace()
    {
        m_serif.gameObject.SetActive(false);
        m_touchObj.SetActive(false);
        m_flash.color = new UnityEngine.Color(0, 0, 0, 0);
        for (int i = 0; i < m_charaAnimator.Length; i++)
        {
            m_charaAnimator[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_serifWindow.Length; i++)
        {
            m_serifWindow[i].SetActive(false);
        }

        m_nextIcon.SetActive(false);
        m_endIcon.SetActive(false);
    }

    /// <summary>
    /// Reads the command character just after ● and moves past it. Effects that take time are
    /// waited for, while the others start and typing goes on at once. An unknown character only
    /// consumes itself.
    /// </summary>
    System.Collections.IEnumerator SpecialEffect()
    {
        m_textNum++;

        switch (splitText1[m_page].Substring(m_textNum - 1, 1))
        {
            case "振":
                Shake();
                break;
            case "光":
                Flash();
                break;
            case "背":
                ChangeBG();
                break;
            case "人":
                ChangeChara();
                break;
            case "窓":
                yield return StartCoroutine(ChangeWindow());
                break;
            case "待":
                yield return StartCoroutine(WaitText());
                break;
            case "声":
                ChangeVoice();
                break;
        }
    }

    System.Collections.IEnumerator m_shakeIEnumerator;

    void Shake()
    {
        // Two digits in tenths of a second, so "●振15" shakes for 1.5 seconds; a new shake stops
        // one that is still running.
        float _timer = int.Parse(splitText1[m_page].Substring(m_textNum, 2)) / 10f;
        m_textNum += 2;
        if (m_shakeIEnumerator != null)
        {
            StopCoroutine(m_shakeIEnumerator);
        }
        m_shakeIEnumerator = ShakeIEnumerator(_timer);
        StartCoroutine(m_shakeIEnumerator);
    }

    /// <summary>
    /// Shakes the camera with strength 20 and jitters the window container by whole units from -5
    /// to 5 on each axis, since the int Random.Range excludes its upper bound. Afterwards it puts
    /// the container back at the origin.
    /// </summary>
    System.Collections.IEnumerator ShakeIEnumerator(float _timer)
    {
        CameraController.I.Shake(20f, _timer);
        UnityEngine.Vector2 _initPos = new UnityEngine.Vector2(0f, 0);
        while (_timer > 0f)
        {
            _timer -= UnityEngine.Time.unscaledDeltaTime;
            m_serifWindowNull.transform.localPosition = _initPos + new UnityEngine.Vector2(UnityEngine.Random.Range(-5, +6), UnityEngine.Random.Range(-5, +6));
            yield return null;
        }
        m_serifWindowNull.transform.localPosition = _initPos;
        m_shakeIEnumerator = null;
    }

    private System.Collections.IEnumerator m_flashIEnumerator;

    /// <summary>
    /// Reads a colour character, then two digits in tenths of a second. The flash shows the colour
    /// at full alpha at once and fades to clear, and an unknown colour character gives a clear
    /// flash. For example, "●光白10" shows white and fades it over one second.
    /// </summary>
    public void Flash()
    {

        string _color = splitText1[m_page].Substring(m_textNum, 1);
        UnityEngine.Color _endColor = new UnityEngine.Color(0, 0, 0, 0);
        switch (_color)
        {
            case "赤":
                _endColor = new UnityEngine.Color(1, 0, 0, 1);
                break;
            case "白":
                _endColor = new UnityEngine.Color(1, 1, 1, 1);
                break;
            case "黒":
                _endColor = new UnityEngine.Color(0, 0, 0, 1);
                break;
            case "黄":
                _endColor = new UnityEngine.Color(1, 1, 0, 1);
                break;
            case "青":
                _endColor = new UnityEngine.Color(0, 0, 1, 1);
                break;
            case "紫":
                _endColor = new UnityEngine.Color(1, 0, 1, 1);
                break;
            case "緑":
                _endColor = new UnityEngine.Color(0, 1, 0, 1);
                break;
        }
        m_flash.color = _endColor;

        m_textNum++;
        float _timer = int.Parse(splitText1[m_page].Substring(m_textNum, 2)) / 10f;
        m_textNum += 2;

        if (m_flashIEnumerator != null)
        {
            StopCoroutine(m_flashIEnumerator);
        }
        m_flashIEnumerator = FlashIEnumerator(_timer);
        StartCoroutine(m_flashIEnumerator);
    }

    System.Collections.IEnumerator FlashIEnumerator(float _timer)
    {
        float _endTime = _timer;
        UnityEngine.Color _initColor = m_flash.color;
        UnityEngine.Color _endColor = m_flash.color;
        _endColor.a = 0;
        while (_timer > 0f)
        {
            // Only alpha changes, from 1 to 0. With "00" the loop is skipped and the flash clears
            // at once, so 0 is never used as a divisor.
            m_flash.color = UnityEngine.Color.Lerp(_initColor, _endColor, 1 - _timer / _endTime);
            _timer -= UnityEngine.Time.unscaledDeltaTime;
            yield return null;
        }
        m_flash.color = new UnityEngine.Color(0, 0, 0, 0);
        m_flashIEnumerator = null;
    }

    System.Collections.IEnumerator m_changeBGIEnumerator;

    /// <summary>
    /// Uses the same format as Flash, with 透 added to fade the background out; the fade runs in
    /// ChangeBGIEnumerator.
    /// </summary>
    void ChangeBG()
    {

        string _color = splitText1[m_page].Substring(m_textNum, 1);
        UnityEngine.Color _endColor = new UnityEngine.Color(0, 0, 0, 0);
        switch (_color)
        {
            case "赤":
                _endColor = new UnityEngine.Color(1, 0, 0, 1);
                break;
            case "白":
                _endColor = new UnityEngine.Color(1, 1, 1, 1);
                break;
            case "黒":
                _endColor = new UnityEngine.Color(0, 0, 0, 1);
                break;
            case "黄":
                _endColor = new UnityEngine.Color(1, 1, 0, 1);
                break;
            case "青":
                _endColor = new UnityEngine.Color(0, 0, 1, 1);
                break;
            case "紫":
                _endColor = new UnityEngine.Color(1, 0, 1, 1);
                break;
            case "緑":
                _endColor = new UnityEngine.Color(0, 1, 0, 1);
                break;
            case "透":
                _endColor = new UnityEngine.Color(0, 0, 0, 0);
                break;
        }

        m_textNum++;
        float _timer = int.Parse(splitText1[m_page].Substring(m_textNum, 2)) / 10f;
        m_textNum += 2;

        if (m_changeBGIEnumerator != null)
        {
            StopCoroutine(m_changeBGIEnumerator);
        }
        m_changeBGIEnumerator = ChangeBGIEnumerator(_timer, _endColor);
        StartCoroutine(m_changeBGIEnumerator);
    }

    System.Collections.IEnumerator ChangeBGIEnumerator(float _timer, UnityEngine.Color _endColor)
    {
        float _endTime = _timer;
        UnityEngine.Color _initColor = m_bg.color;
        // From an invisible background, the fade starts at the target colour with alpha 0, so it
        // fades in instead of blending through the old colour. Fading to 透 keeps the current
        // colour and lowers only alpha. For example, going from clear to 赤 runs from (1,0,0,0) to
        // (1,0,0,1).
        if (m_bg.color.a == 0)
        {
            _initColor = _endColor;
            _initColor.a = 0;
        }
        if (_endColor.a == 0)
        {
            _endColor = _initColor;
            _endColor.a = 0;
        }
        while (_timer > 0f)
        {
            m_bg.color = UnityEngine.Color.Lerp(_initColor, _endColor, 1 - _timer / _endTime);
            _timer -= UnityEngine.Time.unscaledDeltaTime;
            yield return null;
        }
        m_bg.color = _endColor;
        m_changeBGIEnumerator = null;
    }

    /// <summary>
    /// Hides every window and the dialogue and waits 0.2 real seconds unless skipping. It then
    /// shows the window chosen by the next character: 左 gives window 1, 右 window 2, and anything
    /// else window 0.
    /// </summary>
    System.Collections.IEnumerator ChangeWindow()
    {
        for (int i = 0; i < m_serifWindow.Length; i++)
        {
            m_serifWindow[i].SetActive(false);
        }
        m_serif.gameObject.SetActive(false);
        if (m_textWaitTime != 0f)
        {
            yield return new UnityEngine.WaitForSecondsRealtime(0.2f);
        }
        m_serif.gameObject.SetActive(true);


        switch (splitText1[m_page].Substring(m_textNum, 1))
        {
            case "左":
                m_serifWindow[1].SetActive(true);
                break;
            case "右":
                m_serifWindow[2].SetActive(true);
                break;
            default:
                m_serifWindow[0].SetActive(true);
                break;
        }
        m_textNum++;
    }

    /// <summary>
    /// Reads a side character (左 is slot 1, 右 slot 2, anything else slot 0), then two digits
    /// choosing the controller in charaAnimation, then two characters naming the animator state to
    /// play. Number 00 hides the slot, but Play is still called on it.
    /// </summary>
    void ChangeChara()
    {
        int _LR = 0;
        switch (splitText1[m_page].Substring(m_textNum, 1))
        {
            case "左":
                _LR = 1;
                break;
            case "右":
                _LR = 2;
                break;
        }
        m_textNum++;
        int _ch = 0;

        _ch = int.Parse(splitText1[m_page].Substring(m_textNum, 2));
        m_textNum += 2;
        string _animeName = splitText1[m_page].Substring(m_textNum, 2);
        m_textNum += 2;

        if (_ch == 0)
        {
            m_charaAnimator[_LR].gameObject.SetActive(false);
        }
        else
        {
            m_charaAnimator[_LR].gameObject.SetActive(true);
            m_charaAnimator[_LR].runtimeAnimatorController = charaAnimation[_ch];
        }
        m_charaAnimator[_LR].Play(_animeName);

    }

    /// <summary>
    /// Pauses typing for two digits in tenths of a second, so "20" waits two seconds; in skip mode
    /// it only consumes the digits.
    /// </summary>
    System.Collections.IEnumerator WaitText()
    {
        float _timer = int.Parse(splitText1[m_page].Substring(m_textNum, 2)) / 10f;
        m_textNum += 2;
        if (m_textWaitTime != 0f)
        {
            yield return new UnityEngine.WaitForSecondsRealtime(_timer);
        }
    }

    /// <summary>
    /// Two digits choose the typing sound: 00 to 02 select a voice, and any other number silences
    /// it. The choice lasts until the next voice command or the next StartEvent.
    /// </summary>
    void ChangeVoice()
    {
        int _voiceType = int.Parse(splitText1[m_page].Substring(m_textNum, 2));
        m_textNum += 2;
        switch (_voiceType)
        {
            case 0:
                m_voiceType = VoiceType.Voice0;
                break;
            case 1:
                m_voiceType = VoiceType.Voice1;
                break;
            case 2:
                m_voiceType = VoiceType.Voice2;
                break;
            default:
                m_voiceType = VoiceType.Null;
                break;
        }

    }

    /// <summary>
    /// Null means typing plays no sound.
    /// </summary>
    enum VoiceType
    {
        Null,
        Voice0,
        Voice1,
        Voice2,
    }
}
