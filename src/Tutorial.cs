/*
 * Shows a one-time hint window whose text and size depend on the current screen, stage and floor,
 * or on a special event. The window closes after a timer runs out or when the screen changes.
 * StartTutorial picks a save key, skips hints already marked seen in Tutorial.es3, and starts two
 * coroutines: the timer StartTutorialIEnumerator and the watcher CheckScreenChange. While a hint
 * is up, m_ienumerator is non-null, and requests that arrive then go into two parallel lists.
 * WaitTutorial replays those requests one by one after EndTutorial clears that field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Tutorial : MonoBehaviour
{
    public enum SpecialTutorialEnum
    {
        Null,
        GetVillagePerson,
        GetItem,
        GetBoxKey,
        GetKey,
        Rebirth
    }

    [SerializeField] TextMeshProUGUI m_text;
    /// <summary>
    /// m_screenList and m_specialList are kept in step, with entries added and removed in pairs, so
    /// index 0 of both lists forms one queued request.
    /// </summary>
    List<GameManager.ScreenEnum> m_screenList = new List<GameManager.ScreenEnum>();
    List<SpecialTutorialEnum> m_specialList = new List<SpecialTutorialEnum>();

    /// <summary>
    /// This is the battle-log jump count taken when a main-game hint starts; the timer compares
    /// later counts against it.
    /// </summary>
    long m_jumpNumInit;

    /// <summary>
    /// チュートリアルの説明文
    /// 選択中の言語に合わせて変わる
    /// </summary>
    [SerializeField] RectTransform m_window;

    /// <summary>
    /// チュートリアル終了待ち
    /// </summary>
    IEnumerator m_ienumerator = null;

    /// <summary>
    /// Staticな自身のインスタンス
    /// </summary>
    static Tutorial m_I;

    /// <summary>
    /// チュートリアル中であるかどうか
    /// </summary>
    public bool isTutorial = false;

    /// <summary>
    /// 開始時の画面
    /// </summary>
    GameManager.ScreenEnum m_screen;

    public static Tutorial I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("Tutorial").GetComponent<Tutorial>();
            }
            return m_I;
        }
    }

    private IEnumerator m_waitTutorialIEnumerator;

    private void Awake()
    {
        m_window.gameObject.SetActive(false);
        m_I = this;
        isTutorial = false;
        m_waitTutorialIEnumerator = null;
    }

    /// <summary>
    /// _timeの秒数チュートリアルを表示
    /// 既にチュートリアルを表示していたら_screenと_specialを保持する
    /// </summary>
    /// <param name="_screen"></param>
    /// <param name="_special"></param>
    public void StartTutorial(GameManager.ScreenEnum _screen, SpecialTutorialEnum _special = SpecialTutorialEnum.Null)
    {
        // A hint is already showing, so this request is queued rather than shown. It is later sent
        // through StartTutorial again, where the seen check still applies.
        if (m_ienumerator != null)
        {
            m_screenList.Add(_screen);
            m_specialList.Add(_special);

            if (m_waitTutorialIEnumerator == null)
            {
                m_waitTutorialIEnumerator = WaitTutorial();
                StartCoroutine(WaitTutorial());
            }
            return;
        }

        string saveStr = "";
        // The display time is in seconds. It is 12 for the main game and other screens, and a
        // special hint keeps the time of its screen.
        float time = 12f;
        m_screen = _screen;
        switch (_screen)
        {
            case GameManager.ScreenEnum.MainMenu:
                saveStr = "TutorialExVillage";
                time = 30.0f;
                break;
            case GameManager.ScreenEnum.StageSelect:
                saveStr = "TutorialExStageSelect";
                time = 10.0f;
                break;
            case GameManager.ScreenEnum.Maingame:
                // In the main game only stage 0, floors 0 to 5, has a key of its own. Other stages
                // and floors get no key here unless a special hint replaces it.
                m_jumpNumInit = Maingame.I.battleLog.jumpNum;
                switch (Maingame.I.stageNum)
                {
                    case 0:
                        switch (Maingame.I.floorNum)
                        {
                            case 0:
                                saveStr = "Tutorial0_0";
                                break;
                            case 1:
                                saveStr = "Tutorial0_1";
                                break;
                            case 2:
                                saveStr = "Tutorial0_2";
                                break;
                            case 3:
                                saveStr = "Tutorial0_3";
                                break;
                            case 4:
                                saveStr = "Tutorial0_4";
                                break;
                            case 5:
                                saveStr = "Tutorial0_5";
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        // A special hint overrides the screen key; for example, GetItem gives TutorialGetItem.
        if (_special != SpecialTutorialEnum.Null)
        {
            saveStr = "Tutorial" + _special;
        }

        // The hint is marked seen as soon as it is chosen, before it is shown, so it does not come
        // again even if it is cut short.
        if (ES3.Load(saveStr, "Tutorial.es3", false))
        {
            saveStr = "";//見た事があるときは非表示にする
        }
        else
        {
            ES3.Save(saveStr, true, "Tutorial.es3");
        }
        if (saveStr == "")
        {
            return;
        }

        Vector2 size = Vector2.zero;
        Vector2 moveVec = Vector2.zero;
        switch (_screen)
        {
            case GameManager.ScreenEnum.MainMenu:
                size = new Vector2(400, 120);
                moveVec = new Vector2(0, 40);
                break;
            case GameManager.ScreenEnum.StageSelect:
                size = new Vector2(410, 68);
                moveVec = new Vector2(0, -68);
                break;
            // Main-game hints use a 300 by 200 window at the anchor with no offset.
            default:
                size = new Vector2(300, 200);
                break;
        }
        m_window.sizeDelta = size;
        m_window.anchoredPosition = moveVec;

        m_window.gameObject.SetActive(true);
        m_text.text = LocalizationManager.I.GetLocalizedString(saveStr);

        m_ienumerator = StartTutorialIEnumerator(time);
        StartCoroutine(m_ienumerator);

        // CheckScreenChange ends the hint early if the player leaves the screen the hint was made
        // for.
        StartCoroutine(CheckScreenChange());
    }

    /// <summary>
    /// チュートリアルを開始時
    /// タップ操作をさせ、チュートリアルを終わらせる
    /// </summary>
    /// <param name="_time"></param>
    /// <returns></returns>
    IEnumerator StartTutorialIEnumerator(float _time)
    {
        isTutorial = true;
        yield return null;

        switch (m_screen)
        {
            case GameManager.ScreenEnum.Maingame:
                {
                    // The hint ends when the remaining time is no more than five seconds per jump
                    // made since it began. With 12 seconds and two jumps, it ends after 2 seconds
                    // have passed. A third jump raises the bar to 15 and ends it at once.
                    while (_time > (Maingame.I.battleLog.jumpNum - m_jumpNumInit) * 5)
                    {
                        _time -= Time.unscaledDeltaTime;
                        if (Maingame.I.state == Maingame.StateEnum.Loading)
                        {
                            _time = -1.0f;//特定条件はここに書いています
                        }
                        yield return null;
                    }
                    break;
                }
            case GameManager.ScreenEnum.MainMenu:
                {
                    MainMenu.I.jumpCount = 0;
                    while (_time > MainMenu.I.jumpCount * 5)
                    {
                        // The menu and default timers use scaled time, so they stop while
                        // Time.timeScale is zero. The main-game timer uses unscaled time.
                        _time -= Time.deltaTime;
                        yield return null;
                    }
                    break;
                }
            default:
                {
                    while (_time > 0.0f)
                    {
                        _time -= Time.deltaTime;
                        yield return null;
                    }
                    break;
                }
        }

        EndTutorial();
    }

    IEnumerator CheckScreenChange()
    {
        // The watcher first waits until the game's screen state reaches the hint's screen, so a
        // hint started before the switch is not cut off at once.
        while (m_screen != GameManager.I.screenState)
        {
            yield return null;
        }
        while (m_ienumerator != null)
        {
            if (m_screen != GameManager.I.screenState)
            {
                // Stopping the timer here keeps it from calling EndTutorial a second time. The
                // waiter stops too, and the hints it held are dropped: none was marked as seen, so
                // each comes again when its screen next asks for it.
                StopCoroutine(m_ienumerator);
                StopAllCoroutines();
                m_waitTutorialIEnumerator = null;
                m_screenList.Clear();
                m_specialList.Clear();
                EndTutorial();
            }
            yield return null;
        }
    }

    /// <summary>
    /// チュートリアルの終了
    /// </summary>
    public void EndTutorial()
    {
        // In the main game, the player gets StartInvince(2.0f, false) as the hint closes.
        switch (m_screen)
        {
            case GameManager.ScreenEnum.Maingame:
                Player.I.StartInvince(2.0f, false);
                break;
            default:
                break;
        }

        m_window.gameObject.SetActive(false);
        // Clearing m_ienumerator lets WaitTutorial send the next queued request and ends the
        // CheckScreenChange loop.
        m_ienumerator = null;
        isTutorial = false;
    }

    IEnumerator WaitTutorial()
    {
        while (m_specialList.Count != 0)
        {
            // The oldest request is taken only while no hint is showing. If StartTutorial finds it
            // already seen, nothing is shown and the next request is tried on the following frame.
            if (m_ienumerator == null)
            {
                GameManager.ScreenEnum screen = m_screenList[0];
                SpecialTutorialEnum special = m_specialList[0];
                m_screenList.RemoveAt(0);
                m_specialList.RemoveAt(0);
                StartTutorial(screen, special);
            }
            yield return null;
        }

        m_waitTutorialIEnumerator = null;
    }
}
