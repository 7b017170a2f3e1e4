/*
 * Runs game-wide state as a scene singleton: it loads display and input settings, drives screen
 * transitions and sets the look of the backdrop. ScreenChange starts a coroutine that covers the
 * screen with the loading animation, destroys the current screen object, creates the prefab for
 * the new ScreenEnum and calls Maingame.Init for game modes. isChangeScreen blocks a second
 * request until that coroutine ends. ChangeSkybox, ChangePostEffect, Silhouette and
 * ChangeParticleFogSetting set the skybox, post-process profile, shared material colours and paper
 * and fog particles. Update turns the skybox and hides an idle mouse cursor when mouse input is
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using TMPro;

public class GameManager : MonoBehaviour
{

    public static bool ISJUMPWAIT = true;//フレームスキップするか否か
    /// <summary>
    /// Awake sets this to 1, replacing the initializer value.
    /// </summary>
    public static int MAXSTAGE = 7;//ゲームで実装されている最大ステージ数 :ChangeScreen()

    /// <summary>
    /// Holds ScreenChange while a transition coroutine runs, then the screen it switched to.
    /// </summary>
    public ScreenEnum screenState;//現在の画面
    /// <summary>
    /// Written only when a transition finishes, so during one it still names the screen being left.
    /// </summary>
    public ScreenEnum screenStateOld;//変更前の画面

    /// <summary>
    /// WaitScreenChange casts these values to an index into m_screenObjOriginal, so that prefab
    /// array must follow this order.
    /// </summary>
    public enum ScreenEnum//画面の種類
    {
        Title,
        MainMenu,
        Maingame,
        MaingameContinue,
        DebugMaingame,
        TutorialMaingame,
        Event,
        Settings,
        BattleLog,
        EnemyInfinity,
        RiseInfinity,
        SideInfinity,
        DownInfinity,
        StageSelect,
        ScreenChange,
        Null,
    }


    public enum languageEnum
    {
        English,
        Japanese,
        Null,
    }

    // Index into m_postProcessProfile for ChangePostEffect: 0 plain, 1 the jump-charge slow time,
    // 2 the hit-stop silhouette, 3 the rebirth look.
    public enum PostEffectMode
    {
        Normal,
        Time,
        HItStopShilette,
        Rebirth,
    }

    //メインコンポーネントにアクセスするシングルトン
    private static GameManager m_I;
    /// <summary>
    /// Looks the component up by the object name "GameManager" only when no instance is cached yet.
    /// </summary>
    public static GameManager I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("GameManager").GetComponent<GameManager>();
            }
            return m_I;
        }
    }

    public Animator m_nowloadingAnimator;//nowLoading用animator
    public RectTransform screenImage;
    /// <summary>
    /// Awake creates thirty slots set to zero. For a Maingame transition, WaitScreenChange passes
    /// slots 0 and 1 as the first two Maingame.Init arguments.
    /// </summary>
    public float[] passNum;//ゲーム各シーンでの入力パラメーター
    public bool isDieStart;//死亡時のゲームリスタートを許可

    [SerializeField]
    private GameObject[] m_screenObjOriginal;//画面全体の元となるオブジェクト
    /// <summary>
    /// Instance of the current screen prefab, destroyed and replaced on every transition.
    /// </summary>
    private GameObject m_screenObj;//画面全体のオブジェクト
    public bool isChangeScreen;//画面遷移中か否か
    public float timeScale;//時間速度
    [SerializeField]
    private Material[] m_skyboxMaterial;//天空スフィアにつけるマテリアル
    private int m_skyboxRotationId;
    public float m_skyBoxSpeed;//天空スフィアの回転速度
    [SerializeField]
    private GameObject m_moon;//月のオブジェクト
    [SerializeField]
    private ParticleSystem m_paperParticle;//紙のパーティクル
    [SerializeField]
    private ParticleSystem m_paperFrontParticle;//前面の紙のパーティクル
    public ParticleSystem m_fogParticle;//霧のパーティクル
    [SerializeField]
    private GameObject m_paperFlame;//紙の炎のオブジェクト
    [SerializeField]
    private GameObject m_firefly;//ホタルのオブジェクト
    [SerializeField]
    private GameObject m_rain;//雨
    [SerializeField]
    private GameObject m_snow;//雪
    public Player.CharaEnum useChara;//選択キャラ/:ゲーム前はステータスから判定,ゲーム中はプレイヤーから判定
    public int ScreenResolutionScale;//画面解像度スケール
    public bool isFullScreen;
    public static bool ISMOUSEINPUT;
    public bool isDebug;//デバッグメニュー
    public bool isWeponDebug;//武器を最初から装備
    public bool isBossDebug;//ボスを最初から登場
    public int lvDebug;//デバッグ時のプレイヤーレベル
    public bool isActive;
    bool isActiveOld;
    public int minimapSize;//ミニマップとだけ描画

    [SerializeField]
    private PostProcessProfile[] m_postProcessProfile;
    [SerializeField]
    private PostProcessVolume m_postProcessVolume;

    /// <summary>
    /// Silhouette colours these five in order: player, enemy, wall, background and far objects.
    /// </summary>
    [SerializeField]
    private Material[] m_objMaterial;

    public languageEnum language;//設定中の言語

    public Material m_Blur;//起動時はブラーなし,途中からブラーあり

    public float resetTimer;//リセットボタンを押し続ける時間

    public const float LOAD1FTIME = 0.1f;

    public const long MAXMONEY = 999999999999L;
    public const int MAXDAMAGE = 99999999;

    /// <summary>
    /// Seconds of unscaled time the mouse has stayed still, used by Update to hide the cursor.
    /// </summary>
    private float m_cursorVisibleTimer;
    private Vector3 m_cursorPosOld;

    private void Awake()//最初に一度だけ呼び出される
    {
        m_I = this;

        // Must exist before EracePassNum walks it.
        passNum = new float[30];//シーンごとのパラメーター
        isChangeScreen = false;//シーン遷移中
        timeScale = 1;
        m_skyboxRotationId = Shader.PropertyToID("_Rotation");//回転用プロパティID

        EracePassNum();

        isDebug = false;
        isWeponDebug = false;
        isBossDebug = false;

        isActive = false;
        isActiveOld = false;

        resetTimer = 0;

        MAXSTAGE = 1;

        // Runs last because SetResolution needs m_Blur and the cached instance.
        LoadSettings();
    }

    private void Start()
    {
        // The first transition starts already black and has no delay.
        ScreenChange(ScreenEnum.Title, true, 0);
        ChangeSkybox(1);

        for (int i = 0; i < ItemDataBase.data.Count; i++)
        {
            Debug.Log(ItemDataBase.data[i].itemKey + ":" + ItemDataBase.data[i].id);
        }

        Cursor.visible = true;
    }

    public void LoadSettings()
    {
        // Read once and used both for the first-launch default and for the check that a controller
        // is still connected.
        string[] controllerNames = Input.GetJoystickNames();

        // The default of -1 means no scale has been saved, which only happens on first launch.
        ScreenResolutionScale = ES3.Load<int>("ScreenScale", "Settings.es3", -1);

        if (ScreenResolutionScale == -1)//起動時に一度だけ解像度設定
        {
            //解像度設定
            int scaleX = Mathf.FloorToInt(Display.main.systemWidth / Settings.SCREEN_RESOLUTION_INIT.x);
            // The scale is the smaller of the two whole-number ratios between the display and the
            // base resolution, so the window fits both ways; any result under 2 is raised to 2.
            int scaleY = Mathf.FloorToInt(Display.main.systemHeight / Settings.SCREEN_RESOLUTION_INIT.y);

            ScreenResolutionScale = Mathf.Min(scaleX, scaleY);

            if(ScreenResolutionScale <= 2)
            {
                ScreenResolutionScale = 2;
            }

            ES3.Save<int>("ScreenScale",ScreenResolutionScale,"Settings.es3");

            // A controller present at first launch makes controller input the saved default.
            if (controllerNames.Length > 0)
            {
                ES3.Save<bool>("isMouseInput", false, "Settings.es3");
            }
        }

        isFullScreen = ES3.Load<bool>("isFullScreen", "Settings.es3", false);

        ISMOUSEINPUT = ES3.Load<bool>("isMouseInput", "Settings.es3", true);

        // If controller input is saved but none is connected, mouse input is restored and saved so
        // the game stays usable.
        if(ISMOUSEINPUT == false && controllerNames.Length == 0)
        {
            ES3.Save<bool>("isMouseInput", true, "Settings.es3");

            ISMOUSEINPUT = true;
        }

        // Stays languageEnum.Null until a language has been saved.
        language = (languageEnum)ES3.Load<int>("language", "Settings.es3", (int)languageEnum.Null);

        //ゲーム中はPlayer準拠なので、df役職はNinja。ゲーム前はここが役職となる
        useChara = ES3.Load<Player.CharaEnum>("useChara", Player.CharaEnum.Ninja);

        if (ES3.Load<int>("isUseChara", 0) == 0)
        {
            ES3.Save<int>("isUseChara", 1);
        }

        // Defaults to 0 when nothing is saved.
        minimapSize = ES3.Load<int>("minimapSize", 0);

        SetResolution();
    }

    public void SetResolution()
    {
        //解像度設定
        if (isFullScreen)
        {
            // Full screen ignores the saved scale: it takes the largest whole scale that fits the
            // display, then widens one side to match the display's aspect ratio.
            float aspect = Display.main.systemWidth / (float)Display.main.systemHeight;
            int scaleX = Mathf.FloorToInt(Display.main.systemWidth / Settings.SCREEN_RESOLUTION_INIT.x);
            int scaleY = Mathf.FloorToInt(Display.main.systemHeight / Settings.SCREEN_RESOLUTION_INIT.y);

            int lastScale = Mathf.Min(scaleX, scaleY);

            // On a display wider than 16:9 the height stays base height times the scale and the
            // width becomes that height times the aspect, rounded. On a narrower display the width
            // is fixed and the height is derived.
            if(aspect > 16f / 9f)
            {
                Screen.SetResolution(Mathf.RoundToInt(Settings.SCREEN_RESOLUTION_INIT.y * lastScale * aspect), Settings.SCREEN_RESOLUTION_INIT.y * lastScale, isFullScreen);
            }
            else
            {
                Screen.SetResolution(Settings.SCREEN_RESOLUTION_INIT.x * lastScale, Mathf.RoundToInt(Settings.SCREEN_RESOLUTION_INIT.x * lastScale / aspect), isFullScreen);
            }
        }
        else
        {
            // Windowed mode uses the saved scale exactly, at 60 Hz.
            Screen.SetResolution(Settings.SCREEN_RESOLUTION_INIT.x * ScreenResolutionScale, Settings.SCREEN_RESOLUTION_INIT.y * ScreenResolutionScale, isFullScreen, 60);
        }

        //解像度や解像度変換によってブラーのかかり方が異なるので調整
        I.m_Blur.SetInt("_Scale", ScreenResolutionScale * 4);
    }

    /// <summary>
    /// Material index n pairs with wall type n - 1, so Start's index 1 selects wall type value 0,
    /// and index 0 matches no case and leaves every effect off. _isFall keeps fireflies and snow
    /// off.
    /// </summary>
    public void ChangeSkybox(int _skyboxNum, bool _isFall = false)
    {
        // Every optional effect is switched off first, so only the ones the switch turns back on
        // show.
        RenderSettings.skybox = m_skyboxMaterial[_skyboxNum];

        //存在しない可能性があるので、常時表示オブジェクトのみ初期化

        //天空スフィアの回転速度初期化
        m_skyBoxSpeed = 2;

        //月オブジェクトを消す
        m_moon.SetActive(false);

        //紙パーティクル初期化
        m_paperParticle.gameObject.SetActive(false);
        m_paperFrontParticle.gameObject.SetActive(false);

        //霧パーティクル初期化
        m_fogParticle.gameObject.SetActive(false);
        
        //加寒ごとの初期化
        m_paperFlame.SetActive(false);
        m_firefly.SetActive(false);
        m_rain.SetActive(false);
        m_snow.SetActive(false);

        switch ((Wall.TypeEnum)(_skyboxNum - 1))
        {
            case Wall.TypeEnum.BaseNight:
            case Wall.TypeEnum.CastleNight:
                m_moon.SetActive(true);
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                if (_isFall == false)
                {
                    m_firefly.SetActive(true);
                }
                break;

            case Wall.TypeEnum.BaseSunset:
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                break;

            case Wall.TypeEnum.BaseRain:
            case Wall.TypeEnum.CastleRain:
                m_rain.SetActive(true);
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                break;

            case Wall.TypeEnum.CastleSunset:
                m_paperFlame.SetActive(true);
                break;

            case Wall.TypeEnum.BaseSnow:
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                if (_isFall == false)
                {
                    m_snow.SetActive(true);
                }
                break;

            case Wall.TypeEnum.Cave:
            case Wall.TypeEnum.Well:
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                if (_isFall == false)
                {
                    m_firefly.SetActive(true);
                }
                break;

            case Wall.TypeEnum.Wind:
            case Wall.TypeEnum.Mist:
                m_paperParticle.gameObject.SetActive(true);
                m_paperFrontParticle.gameObject.SetActive(true);
                break;

            case Wall.TypeEnum.Water:
                if (_isFall == false)
                {
                    m_firefly.SetActive(true);
                }
                break;
        }

        // Restores the default paper and fog particle settings after each skybox change.
        ChangeParticleFogSetting();
    }

    /// <summary>
    /// Time.time is scaled time, so the skybox stops turning while Time.timeScale is 0.
    /// </summary>
    private void Update()//毎フレーム1回呼び出される
    {
        //天空スフィアの背景の回転
        RenderSettings.skybox.SetFloat(m_skyboxRotationId, Time.time * m_skyBoxSpeed);

        // The cursor is only auto-hidden in controller mode; in mouse mode it is left as it is.
        if (ISMOUSEINPUT == false)
        {
            if (Cursor.visible == true)
            {
                if (m_cursorPosOld == Input.mousePosition)
                {
                    // Unscaled time keeps the timer running while the game is paused.
                    m_cursorVisibleTimer += Time.unscaledDeltaTime;
                }
                else
                {
                    m_cursorVisibleTimer = 0;
                    m_cursorPosOld = Input.mousePosition;
                }

                // After five still seconds the cursor hides, and the current position becomes the
                // reference for detecting the next move.
                if (m_cursorVisibleTimer > 5)
                {
                    Cursor.visible = false;
                    m_cursorVisibleTimer = 0;
                    m_cursorPosOld = Input.mousePosition;
                }
            }
            else
            {
                // Any movement from the stored position shows the cursor again.
                if (m_cursorPosOld != Input.mousePosition)
                {
                    Cursor.visible = true;
                    m_cursorVisibleTimer = 0;
                }
            }
        }
    }

    /// <summary>
    /// Stage numbers 0 to 7 and the infinity codes 99996, 99998 and 99999 have their own wall type;
    /// any other number, including 99997, gets BaseNight.
    /// </summary>
    public Wall.TypeEnum StageNumToWallType(int _stageNum)//ステージナンバーからステージごとの画像プレファブ切り替えに使うウォールタイプを返す
    {
        switch (_stageNum)
        {
            case 0: return Wall.TypeEnum.BaseNight;
            case 1: return Wall.TypeEnum.Mist;
            case 2: return Wall.TypeEnum.BaseSnow;
            case 3: return Wall.TypeEnum.Cave;
            case 4: return Wall.TypeEnum.Wind;
            case 5: return Wall.TypeEnum.CastleNight;
            case 6: return Wall.TypeEnum.CastleSunset;
            case 7: return Wall.TypeEnum.Water;
            case 99996: return Wall.TypeEnum.Well;
            case 99998: return Wall.TypeEnum.BaseSunset;
            case 99999: return Wall.TypeEnum.CastleRain;
            default: return Wall.TypeEnum.BaseNight;
        }
    }

    /// <summary>
    /// Ignored while a transition runs. The flag is cleared only at the end of WaitScreenChange, so
    /// requests made during the loading animation are dropped, not queued.
    /// </summary>
    public void ScreenChange(ScreenEnum _screen,bool _isStartBlack = false, float _waitTime = 0)//画面遷移
    {
        if (isChangeScreen)//画面遷移中には遷移できない。
        {
            return;
        }

        isChangeScreen = true;

        // Any transition ends tutorial mode; TutorialMaingame sets it again through Maingame.Init.
        Tutorial.I.isTutorial = false;

        StartCoroutine(WaitScreenChange(_screen, _isStartBlack, _waitTime));
    }
    private IEnumerator WaitScreenChange(ScreenEnum _screen, bool _isStartBlack, float _waitTime)
    {
        // Real time so the wait also ends when the game is paused.
        yield return new WaitForSecondsRealtime(_waitTime);
        // Restores normal speed so slow motion or a pause does not carry into the next screen.
        Time.timeScale = 1;

        if (_isStartBlack)//黒から始まるならスキップ
        {
            // Starting on black skips the fade-in and holds the covered state at once.
            m_nowloadingAnimator.Play("nowLoadingWait", 0, 0);
        }
        else
        {
            //nowLoadinganimator開始
            m_nowloadingAnimator.Play("nowLoadingStart", 0, 0);
        }

        //黒が始まるまで1フレームかかるパターンがあるので、強制更新
        m_nowloadingAnimator.Update(0);

        //シーン切り替え中に呼び出されない処理などを記述
        screenState = ScreenEnum.ScreenChange;

        //ガベージを回収
        System.GC.Collect();

        //画面状態がメインゲームなら、BGMを替えない。
        if (_screen != ScreenEnum.Maingame)
        {
            // A Maingame transition keeps the current music. The Maingame branch of SetBGM is
            // therefore only reached from other callers.
            SetBGM(_screen);
        }

        AnimatorStateInfo stateInfo = m_nowloadingAnimator.GetCurrentAnimatorStateInfo(0);

        //nowLoadinganimatorが終了するまで待機
        while (stateInfo.IsName("Base Layer.nowLoadingStart"))
        {
            stateInfo = m_nowloadingAnimator.GetCurrentAnimatorStateInfo(0);//nowLoadingAnimeの状態取得
            yield return null;
        }

        yield return null;//1フレーム待機(黒画面を確実にす)

        // Clears messages, hides the in-game UI and re-centres the camera while the screen is
        // covered.
        Message.I.EndAllMessage();
        Inventory.I.mainGameUI.SetActive(false);
        CameraController.I.Move(Vector2.zero, 0);

        // Destroy takes effect at the end of the frame, so the yields after it let the old screen
        // go before collection.
        Destroy(m_screenObj);

        yield return null;
        System.GC.Collect();
        yield return null;

        // Resets to the Normal profile and neutral grey colours so effects from the last screen do
        // not carry over.
        ChangePostEffect(0);

        Silhouette(new Color(0.5f, 0.5f, 0.5f, 1.0f), new Color(0.5f, 0.5f, 0.5f, 1.0f), new Color(0.5f, 0.5f, 0.5f, 1.0f), new Color(0.5f, 0.5f, 0.5f, 1.0f), new Color(0.5f, 0.5f, 0.5f, 1.0f));

        // The enum value picks the prefab, so every screen passed here needs an entry at that
        // index.
        m_screenObj = Instantiate(m_screenObjOriginal[(int)_screen]);
        m_screenObj.transform.parent = gameObject.transform;

        // Gives the new screen's objects a frame to start before Init is called on them.
        yield return null;

        screenState = _screen;

        //titleならここでSE音量を保存
        if (screenStateOld == ScreenEnum.Title)
        {
            // screenStateOld still names the screen being left here, so this saves the SE volume
            // when leaving the title.
            ES3.Save<float>("SEVolume", SoundManager.SE_VOLUME, "Settings.es3");
        }

        switch (screenState)
        {
            case ScreenEnum.Maingame:
                Maingame.I.Init((int)passNum[0], (int)passNum[1], isDebug);
                break;
            case ScreenEnum.MaingameContinue:
                Maingame.I.Init(0, 0, false, false, true);
                // Continue becomes plain Maingame, so after this frame the continue mode is no
                // longer visible in screenState or screenStateOld.
                screenState = ScreenEnum.Maingame;
                break;
            case ScreenEnum.DebugMaingame:
                Maingame.I.Init(0, 0, true);
                break;
            case ScreenEnum.TutorialMaingame:
                Maingame.I.Init(0, 0, isDebug, true);
                break;
            case ScreenEnum.EnemyInfinity:
                // Infinity modes pass fixed stage codes; StageNumToWallType maps 99996, 99998 and
                // 99999, while 99997 falls to its default.
                Maingame.I.Init(99997, 0, isDebug);
                break;
            case ScreenEnum.RiseInfinity:
                Maingame.I.Init(99999, 0, isDebug);
                break;
            case ScreenEnum.SideInfinity:
                Maingame.I.Init(99998, 0, isDebug);
                break;
            case ScreenEnum.DownInfinity:
                Maingame.I.Init(99996, 0, isDebug);
                break;
        }

        yield return null;
        System.GC.Collect();
        yield return null;
        // The cover fades out only after Init has run.
        m_nowloadingAnimator.Play("nowLoadingEnd", 0, 0);

        isChangeScreen = false;

        screenStateOld = screenState;
    }

    /// <summary>
    /// Sets every passNum slot to 0.
    /// </summary>
    public void EracePassNum()//シーン間で保存する変数を初期化
    {
        for (int i = 0; i < passNum.Length; i++)
        {
            passNum[i] = 0;
        }
    }


    //重みづけランダム
    public int  GetRandomIndex(params int[] weightTable)
    {
        //合計
        int totalWeight = 0;
        // For weights {3, 1, 2} the total is 6 and a roll from 1 to 6 is drawn; a roll of 4 fails
        // the first weight (3 < 4), drops to 1 and hits index 1.
        for (int i = 0; i < weightTable.Length; i++)
        {
            totalWeight += weightTable[i];
        }

        //合計からランダムに合計
        int randomValue = Random.Range(1, totalWeight + 1);

        //　どの重みに当たったか走査
        int randomIndex = -1;
        // Each weight is tested against what is left of the roll and then subtracted. An empty
        // table skips this loop and returns -1.
        for (int i = 0; i < weightTable.Length; i++)
        {
            if (weightTable[i] >= randomValue)
            {
                randomIndex = i;
                break;
            }
            randomValue -= weightTable[i];
        }
        return randomIndex;
    }

    /// <summary>
    /// Event is not counted as main game here, although DebugEffect treats it as one.
    /// </summary>
    public bool CheckMainGame()//メインゲームならtrue
    {
        ScreenEnum screen = screenState;
        if (screen == ScreenEnum.Maingame ||
                screen == ScreenEnum.MaingameContinue ||
                screen == ScreenEnum.DebugMaingame ||
                 screen == ScreenEnum.TutorialMaingame ||
                 screen == ScreenEnum.EnemyInfinity ||
                 screen == ScreenEnum.RiseInfinity ||
                 screen == ScreenEnum.SideInfinity ||
                 screen == ScreenEnum.DownInfinity)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The number indexes m_postProcessProfile in PostEffectMode order.
    /// </summary>
    public void ChangePostEffect(int _effectNum)
    {
        m_postProcessVolume.profile = m_postProcessProfile[_effectNum];

        if (_effectNum == 1)
        {
            float val = 0.5f;
            
            // In slow time the skybox tint is 1.0 on CastleSunset, CastleRain and Water stages and
            // 0.5 elsewhere. Every other mode resets it to 0.5.
            if (CheckMainGame())
            {
                Wall.TypeEnum wallType = StageNumToWallType(Maingame.I.stageNum);
                if (wallType == Wall.TypeEnum.CastleSunset || wallType == Wall.TypeEnum.CastleRain || wallType == Wall.TypeEnum.Water)
                {
                    val = 1.0f;
                }
            }

            RenderSettings.skybox.SetColor("_Tint", new Color(val, val, val, 1f));

        }
        else
        {
            RenderSettings.skybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f, 1f));
        }
    }

    /// <summary>
    /// Needs at least five materials in m_objMaterial.
    /// </summary>
    public void Silhouette(Color _playerColor,Color _enemyColor,Color _wallColor, Color _bgObjColor, Color _farObjColor)
    {
        m_objMaterial[0].color = _playerColor;
        m_objMaterial[1].color = _enemyColor;
        m_objMaterial[2].color = _wallColor;
        m_objMaterial[3].color = _bgObjColor;
        m_objMaterial[4].color = _farObjColor;
    }

    /// <summary>
    /// Screens without a case pass BGMLabel.None to PlayBGM.
    /// </summary>
    public void SetBGM(ScreenEnum _screenEnum)
    {
        BGMLabel bgm = BGMLabel.None;

        switch (_screenEnum)
        {
            case ScreenEnum.Title:
            case ScreenEnum.Settings:
                bgm = BGMLabel.kamigaminoyadorubasho_title;
                break;

            case ScreenEnum.MainMenu:
                bgm = BGMLabel.yowanotsuki_yomichi_mainmenu;
                break;

            case ScreenEnum.StageSelect:
                bgm = BGMLabel.uchiagehanabi_stageSelect;
                break;

            case ScreenEnum.Maingame:
                bgm = SetMainGameBGM();
                break;

        }

        SoundManager.I.PlayBGM(bgm);
    }

    /// <summary>
    /// Stages 0 to 2 have their own track, any other stage keeps the stage 1 track, and a boss
    /// stage overrides both.
    /// </summary>
    private BGMLabel SetMainGameBGM()
    {
        BGMLabel bgm = BGMLabel.heiannoyoi_stage1;
        switch (Maingame.I.stageNum)
        {
            case 0:
                bgm = BGMLabel.heiannoyoi_stage1;
                break;

            case 1:
                bgm = BGMLabel.yowanotsukli_koujou_stage2;
                break;

            case 2:
                bgm = BGMLabel.bakumatsubukyoku_ikusa_stage3;
                break;
        }
        if (Maingame.I.m_isBossStage)
        {
            bgm = BGMLabel.ryunomai_boss;
        }

        return bgm;
    }

    /// <summary>
    /// Focus and pause share isActiveOld, so ChangeActive runs only when the combined active state
    /// actually flips.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)//ウィンドウ表示のオンオフ
    {
        isActive = hasFocus;

        if(isActive != isActiveOld)
        {
            isActiveOld = isActive;
            ChangeActive();
        }
    }

    private void OnApplicationPause(bool pauseStatus)//アプリケーションのオンオフ
    {
        isActive = !pauseStatus;

        if (isActive != isActiveOld)
        {
            isActiveOld = isActive;
            ChangeActive();
        }
    }

    private void ChangeActive()
    {
        
    }

    /// <summary>
    /// 紙のパーティクル設定
    /// </summary>
    /// <param name="_velocity">紙の落ちてく軌道</param>
    /// <param name="_size">大きさ　塔の中なら5前後、野外なら15前後がおすすめ</param>
    /// <param name="_amount">発生量</param>
    public void ChangeParticleFogSetting(Vector2? _velocity = null, float _size = 10, float _amount = 10)
    {
        //_velocityがnullの場合は(20, 20)とする
        Vector2 velocity = (_velocity != null) ? _velocity.GetValueOrDefault() : new Vector2(20f, 20f);

        // With the default velocity (20, 20) the magnitude is about 28.3.
        ParticleSystem.ForceOverLifetimeModule forceOverLifetime;

        // Forces are scaled by a curve from 0.5 to 1.0, so they grow to full strength over each
        // particle's life.
        var myCurve = new AnimationCurve();
        myCurve.AddKey(0.0f, 0.5f);
        myCurve.AddKey(1.0f, 1.0f);

        forceOverLifetime = m_paperParticle.forceOverLifetime;
        forceOverLifetime.x = new ParticleSystem.MinMaxCurve(velocity.x, myCurve);
        forceOverLifetime.y = new ParticleSystem.MinMaxCurve(velocity.y, myCurve);

        // Front paper gets five times the force of the back layer.
        forceOverLifetime = m_paperFrontParticle.forceOverLifetime;
        forceOverLifetime.x = new ParticleSystem.MinMaxCurve(velocity.x * 5f, myCurve);
        forceOverLifetime.y = new ParticleSystem.MinMaxCurve(velocity.y * 5f, myCurve);

        m_fogParticle.gameObject.SetActive(false);
        // Fog particles appear only for strong wind, above a magnitude of 100, and then replace
        // FarObjManager's second fog object.
        if (velocity.magnitude > 100f)
        {
            m_fogParticle.gameObject.SetActive(true);
            FarObjManager.I.m_fog[1].gameObject.SetActive(false);
        }

        forceOverLifetime = m_fogParticle.forceOverLifetime;
        forceOverLifetime.x = new ParticleSystem.MinMaxCurve(velocity.x * 5f, myCurve);
        forceOverLifetime.y = new ParticleSystem.MinMaxCurve(velocity.y * 5f, myCurve);

        myCurve = new AnimationCurve();
        myCurve.AddKey(0.0f, 0.3f);
        myCurve.AddKey(1.0f, 1.0f);

        // Lifetime is 20 / magnitude * 15 + 5, so the default (20, 20) gives about 15.6 seconds
        // and faster wind gives shorter lives.
        var main = m_paperParticle.main;
        main.startSize = new ParticleSystem.MinMaxCurve(_size, myCurve);
        main.startLifetime = new ParticleSystem.MinMaxCurve(20f / velocity.magnitude * 15f + 5f,myCurve);

        main = m_paperFrontParticle.main;
        // Front paper is three times the size and, below, emits at half the rate of the back
        // layer.
        main.startSize = new ParticleSystem.MinMaxCurve(_size * 3f, myCurve);
        main.startLifetime = new ParticleSystem.MinMaxCurve(20f / velocity.magnitude * 15f + 5f, myCurve);

        ParticleSystem.EmissionModule emission;

        emission = m_paperParticle.emission;
        myCurve = new AnimationCurve();
        myCurve.AddKey(0.0f, 0.3f);
        myCurve.AddKey(1.0f, 1.0f);
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(_amount, myCurve);

        emission = m_paperFrontParticle.emission;
        emission.rateOverTime = new ParticleSystem.MinMaxCurve(_amount/2f, myCurve);
    }

    /// <summary>
    /// In menus it toggles the debug panel; in any game mode it toggles player invincibility.
    /// </summary>
    void DebugEffect()
    {
        switch (screenState)
        {
            case ScreenEnum.MainMenu:
                MainMenu.I.debugObj.SetActive(!MainMenu.I.debugObj.activeSelf);
                break;
            case ScreenEnum.StageSelect:
                StageSelect.I.debugObj.SetActive(!StageSelect.I.debugObj.activeSelf);
                break;
            case ScreenEnum.Maingame:
            case ScreenEnum.MaingameContinue:
            case ScreenEnum.DebugMaingame:
            case ScreenEnum.TutorialMaingame:
            case ScreenEnum.Event:
            case ScreenEnum.EnemyInfinity:
            case ScreenEnum.RiseInfinity:
            case ScreenEnum.SideInfinity:
            case ScreenEnum.DownInfinity:
                Player.I.ChangeInvincible();
                break;
        }
    }
}
