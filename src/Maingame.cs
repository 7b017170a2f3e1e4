/*
 * Runs one in-game session: Init loads a saved run or starts a fresh one, sets how many floors
 * make up the stage and starts ChangeFloor. ChangeFloor and ChangeFloorNext empty the previous
 * floor's managers and rooms, choose a floor type and win condition, activate one room generator
 * and wait for it to set m_isEndChangeFloor before handing control back to the player. Each frame,
 * Update moves the camera with a dead zone and one-way scrolling, and starts the StartTame charge
 * jump from mouse input. ChangeState sets Time.timeScale for each state and forces GameOver
 * whenever the player is dead. Stage end, mission abort and game over each write money, items and
 * records to ES3 keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using TMPro;

public class Maingame : MonoBehaviour
{
    /// <summary>
    /// シングルトンのインスタンスを取得するプロパティ
    /// </summary>
    public static Maingame I
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed instance as missing, so the cached
            // reference is looked up again after the object is replaced. The lookup only finds an
            // object named "Maingame(Clone)", the name Unity gives an instantiated prefab; if no
            // such object exists, Find returns null and the GetComponent call throws a
            // NullReferenceException.
            if (!m_I)
            {
                m_I = GameObject.Find("Maingame(Clone)").GetComponent<Maingame>();
            }
            return m_I;
        }
    }

    /// <summary>
    /// シングルトンのインスタンス
    /// </summary>
    static Maingame m_I = null;
    /// <summary>
    /// Window size in pixels, captured once in Awake. Jump and sub-weapon aiming divide
    /// WorldToScreenPoint results by 480 and 270 and multiply them by this size, so the camera
    /// output is treated as a 480x270 image stretched to the window. A resize after Awake is not
    /// picked up.
    /// </summary>
    Vector2 m_screenSize;
    public static float gravity = 800;
    public static float WINDPOWER = 400;
    /// <summary>
    /// Half-size of the camera dead zone in world units. It is static and mutable: Update sets it
    /// to 128x72 on every frame where the player's cameraMoveVector is zero, and to 188x92 while
    /// free-following on a floor with no scroll speed, so any other writer is overwritten on a
    /// following frame.
    /// </summary>
    public static Vector2 CAMERA_THRETHOLD = new Vector2(128, 72);

    /// <summary>
    /// Win condition of the current floor. ChangeFloorNext assigns it for every floor type except
    /// Fixd. It selects the text in ClearTermsText and UpdateTargetText and, on Fixd floors, the
    /// scroll direction Update applies to the camera.
    /// </summary>
    public enum ClearTypeEnum          //クリア条件分け
    {
        Exit,
        KeyExit,
        DestroyExit,
        Destroy,
        EnemyAppear,
        Vertical,               //垂直スクロール部屋【ここから】
        Horizontal,             //水平スクロール部屋
        VerticalInfinity,       //垂直スクロールInfinity
        HorizontalInfinity,     //水平スクロールInfinity
        EnemyInfinity,          //敵Infinity
        FixedUp,                //固定部屋スクロール【ここから】
        FixedDown,
        FixedLeft,
        FixedRight,
        BossShooter,           //ボス射的専用
    }
    public ClearTypeEnum clearType;

    /// <summary>
    /// Per-slot values that SetJunge stores in isJudge. A new JudgeEnum array holds Judge in every
    /// slot, because Judge is the first member.
    /// </summary>
    public enum JudgeEnum
    {
        Judge,
        UnJudge,
        Random,
    }
    /// <summary>
    /// Layout of the current floor, chosen by StageNumToFloorType on each floor load. It decides
    /// which room object ChangeFloorNext activates, which header text ChangeFloor shows, where
    /// Update reads the camera scroll speed and which high-score key GameOver writes.
    /// </summary>
    public enum FloorType
    {
        Up,                //垂直スクロールRise
        Down,              //垂直スクロールRise
        Right,             //水平スクロールSide
        Left,              //水平スクロールSide
        Fixd,              //決まった部屋
        RandomRoom,        //ランダム部屋
        EnemyInfinity,     //敵しかいないInfinity
        UpInfinity,        //垂直スクロールInfinity
        DownInfinity,      //垂直スクロール(逆)Infinity
        RightInfinity,     //水平スクロールInfinity
        LeftInfinity,      //水平スクロール(逆)Infinity
        BossShooter,       //ボスラッシュ専用
    }

    public FloorType floorType;
    /// <summary>
    /// Zero-based floor index; the header shows floorNum + 1. StageClear moves it forward by one or
    /// to changeFloorNum. A value equal to ClearFloorNum ends the stage instead of loading another
    /// floor.
    /// </summary>
    public int floorNum;
    /// <summary>
    /// Number of floors in the stage, set by Init: 7 for BaseNight, 16 for Mist and 10 otherwise, 7
    /// + stageNum on any rebirth run, and 7 in the tutorial. Floor ClearFloorNum - 1 is the last
    /// one, and StageNumToFloorType turns it into a Fixd or BossShooter floor.
    /// </summary>
    public int ClearFloorNum;
    public int stageNum;
    /// <summary>
    /// A value above zero gives RandomRoom layouts on the normal floors, changes ClearFloorNum,
    /// selects the clear-time key and raises GetEnemyLV.
    /// </summary>
    public int rebirthNum;

    /// <summary>
    /// Reset to Vector2.zero at the start of every floor load and handed to m_exitGuide once the
    /// room reports it is ready. The room setup therefore has to store the floor's exit here before
    /// that point.
    /// </summary>
    public Vector2 m_exitPos;
    public ExitGuide m_exitGuide;

    //スクロールの定義
    [SerializeField]
    private GameObject[] m_fixedFloor;
    private GameObject m_floorObj;
    public Vector2 wind;
    [SerializeField]
    private GameObject m_pauseButton;

    public Animator m_floorNumAnimator;
    public GameObject m_floorNumNull;
    public Button m_floorNumNextButton;
    public Text m_floorNumTextScreenEffect;
    [SerializeField]
    private TextMeshProUGUI m_floorNumTextUI;

    [SerializeField]
    private GameObject m_nextFloorWindow;
    public Button m_nextFloorWindowNoButton;

    [SerializeField]
    private GameObject m_targetTextObj;
    public TextMeshProUGUI m_targetText;

    public GameObject m_gameOverEffect;
    [SerializeField]
    private Text m_gameOverScore;
    [SerializeField]
    private Text m_recordScore;
    [SerializeField]
    private GameObject m_newScore;

    public GameObject UI;
    public GameObject minimapObj;
    /// <summary>
    /// Next-floor and save buttons shown between floors. Index 0 and index 1 are both used
    /// directly, so the array needs at least two entries.
    /// </summary>
    public GameObject[] m_NextFloorButton;
    public Button m_gameoverEndButton;
    public Button m_gameoverRetryButton;
    public Dark m_dark;
    public GameObject wallBase;
    public GameObject wallBaseBlack;
    public Wall WallOriginal;

    [SerializeField]
    private GameObject m_pauseObj;
    [SerializeField]
    private TextMeshProUGUI m_pauseClearTermText;
    public GameObject m_pauseEndConfumeWindow;
    public Button m_pauseResumeButton;
    public Button m_pauseConfirmNoButton;

    public enum StateEnum       //ステートマシン
    {
        Game,                   //ゲーム中
        Pause,                  //ポーズ中
        Inventory,              //インベントリ中
        ConfirmNextFloor,       //次の床に進むか確認中
        GameOver,               //ゲームオーバー中
        Loading,                //読み込み中【階段演出】
        Event,                  //イベント中
        JumpWait,               //ジャンプ準備中
    }
    /// <summary>
    /// Current mode of the game. Change it through ChangeState so that Time.timeScale, the pause
    /// button and the post effect stay in step with it. Update, Pause, touch and ConfirmNextFloor
    /// all gate input on this value.
    /// </summary>
    public StateEnum state;

    // Physics layer numbers, as the code uses them: walls and floors cast against 10, Attack puts
    // enemy attacks on 12.
    public enum LayerEnum
    {
        GroundBlock = 10,
        EnemyBullet = 12,
    }
    /// <summary>
    /// Set when the floor's goal is met. While it is true, Update stops moving the camera and
    /// copies the real camera position into cameraOldPos. ChangeFloor clears it for each new floor.
    /// </summary>
    public bool isTargetClear;
    /// <summary>
    /// ChangeFloorNext waits on this flag after starting a room's Init. This class only ever sets
    /// it to false, so the room setup must set it to true or the loading screen stays up.
    /// </summary>
    public bool m_isEndChangeFloor;

    public RandomRoom m_randomRoom;
    public FixedStage m_fixedStage;
    [SerializeField]
    private RiseRoom m_riseRoom;
    [SerializeField]
    private RiseRoomInfinity m_riseRoomInfinity;
    [SerializeField]
    private SideRoom m_sideRoom;
    [SerializeField]
    private SideRoomInfinity m_sideRoomInfinity;
    [SerializeField]
    private EnemyInfinity m_enemyInfinity;
    public BossShooter bossShooter;

    [SerializeField]
    private EventManager m_enventManager;
    [SerializeField]
    private CheckScreenTouch m_checkScreenTouch;

    /// <summary>
    /// Fifteen-slot tables that SetJunge fills for the run, together with isCurse below. In the
    /// fixed tables the first eight slots are cursed and UnJudge (Random on stage 1), and the last
    /// seven are Judge and not cursed.
    /// </summary>
    public JudgeEnum[] isJudge;
    public bool[] isCurse;

    public bool isDebug;
    public bool isTutorial;
    public bool m_isBossStage;
    /// <summary>
    /// Enemies that make up the boss. UpdateBossHP sums HP over the non-null entries, and the boss
    /// bar takes its name from entry 0 only, so entry 0 must be set whenever m_isBossStage is true.
    /// </summary>
    public Enemy[] m_boss;
    [SerializeField]
    private GameObject m_bossHpObj;
    [SerializeField]
    private TextMeshProUGUI m_bossHpName;
    [SerializeField]
    private Image m_bossHpBar;
    [SerializeField]
    private Image m_bossHpBarRed;

    public BattleLog battleLog;

    /// <summary>
    /// Scroll speed of the active room. Update copies it each frame from the room component that
    /// matches floorType; zero means the camera only follows the player.
    /// </summary>
    public float cameraScrollSpeed;
    /// <summary>
    /// Camera position chosen on the previous frame. The scrolling cases in Update clamp against
    /// it, so the camera never moves back along the scroll axis.
    /// </summary>
    public Vector2 cameraOldPos;   //カメラを固定する用の変数

    //定数
    public const int BLOCKSIZE = 60;
    /// <summary>
    /// Depth constants for sprites and effects. UpdateTargetText divides world positions by 60, the
    /// same value as BLOCKSIZE, so each unit it shows is one block.
    /// </summary>
    public const int BLOCKZPOS = -100;
    public const int EXITZPOS = 2;
    public const int DARKZPOS = -500;
    public const int ENEMYHPBARZPOS = -501;
    public const int JUMPTRACKZPOS = -950;

    /// <summary>
    /// Returns a new random depth between 1 and 2 on every read, so enemies placed with it rarely
    /// share the same z value. ITEMZPOS and BULLETZPOS below do the same near -100 and near -200.
    /// </summary>
    public static float ENEMYZPOS {
        get
        {
            return Random.Range(1f, 2f);
        }
    }
    public static float ITEMZPOS {
        get
        {
            return Random.Range(-100f, -101f);
        }
    }
    public static float BULLETZPOS
    {
        get
        {
            return Random.Range(-200f, -199f);
        }
    }

    [SerializeField]
    private TimeAttack m_timeAttack;

    /// <summary>
    /// Target floor for the next StageClear. A value of -1 means advance by one; any value of 0 or
    /// more moves floorNum straight to it. ChangeFloor resets it to -1 once the new floor starts
    /// loading, so a jump set during a floor applies only to that floor's exit.
    /// </summary>
    public int changeFloorNum;       //マップサイズ変更用変数

    /// <summary>
    /// インスタンスを初期化。
    /// </summary>
    private void Awake()
    {
        if (!m_I)
        {
            m_I = this;
        }
        m_screenSize = new Vector2(Screen.width, Screen.height);
        // ChangeState reads Player.I, so the player singleton must already exist when this object
        // wakes. The Loading state sets Time.timeScale to 1 until the first floor is ready.
        ChangeState(StateEnum.Loading);
        m_gameOverEffect.SetActive(false);
    }

    /// <summary>
    /// ゲーム開始前初期化
    /// </summary>
    public void Init(int _stageNum, int _rebirthNum = 0, bool _isDebug = false, bool _isTutorial = false, bool _isLoad = false)
    {
        // Elapsed time-attack value handed to m_timeAttack. It is zero for a fresh run and the
        // saved value when resuming.
        float _timeAttackTime = 0f;
        if (_isLoad)
        {
            isDebug = _isDebug;
            isTutorial = _isTutorial;

            // Resume path: each value comes from the key ChangeFloorSaveButton writes, with 0 as
            // the fallback. The _stageNum and _rebirthNum arguments are ignored on this path.
            floorNum = ES3.Load<int>("floorNum", 0);
            stageNum = ES3.Load<int>("stageNum", 0);
            rebirthNum = ES3.Load<int>("rebirthNum", 0);
            _timeAttackTime = ES3.Load<float>("timeAttackTime", 0f);

            int _comboNum = ES3.Load<int>("gameComboNum", 0);
            // The combo is restored, together with its saved end time and timer, only when the
            // saved combo count is positive.
            if (_comboNum > 0)
                Combo.I.LoadCombo(_comboNum, ES3.Load<float>("gameEndTime", 0), ES3.Load<float>("gameTimer", 0));
        }
        else
        {
            isDebug = _isDebug;
            isTutorial = _isTutorial;
            floorNum = 0;
            stageNum = _stageNum;
            rebirthNum = _rebirthNum;
        }
        
        TimeAttack.TimeAttackTypeEnum _timeAttackType = TimeAttack.TimeAttackTypeEnum.None;
        // Time attack turns on only for a stage at or below the highest stage ever cleared.
        // ClearStageNum defaults to -1, so before any clear even stage 0 gives None; after stage 2
        // is cleared, stages 0 to 2 use TimeAttack.
        if(stageNum <= ES3.Load<int>("ClearStageNum", -1))
            _timeAttackType = TimeAttack.TimeAttackTypeEnum.TimeAttack;
        m_timeAttack.Init(_timeAttackType, _timeAttackTime);


        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);

        // The floor count starts from the stage's wall type, and the later overrides run in a
        // fixed order. Rebirth replaces it with 7 + stageNum (stage 3 gives 10), the boss debug
        // shortcut then reads that value, and only after that does the tutorial force 7.
        switch (GameManager.I.StageNumToWallType(stageNum))
        {
            case Wall.TypeEnum.BaseNight:
                ClearFloorNum = 7;
                break;

            case Wall.TypeEnum.Mist:
                ClearFloorNum = 16;
                break;

            default:
                ClearFloorNum = 10;
                break;
        }
        if (rebirthNum > 0) ClearFloorNum = 7 + stageNum;

        // One-shot boss debug: the flag is cleared and the run starts on the last floor, for
        // example floorNum 9 when ClearFloorNum is 10.
        if (GameManager.I.isBossDebug)
        {
            GameManager.I.isBossDebug = false;
            floorNum = ClearFloorNum - 1;
        }

        if (isTutorial) ClearFloorNum = 7;
        // Must run after stageNum and rebirthNum are set, because SetJunge reads both.
        SetJunge(_isDebug);

        Inventory.I.InitUnknownItemName(_isLoad);
        Player.I.Init(GameManager.I.useChara, _isLoad);
        m_dark.Init();

        if (!_isTutorial)
        {
            // Any suspended floor number is overwritten with -1 as soon as a non-tutorial run
            // starts, including a resumed one. Within this class, only ChangeFloorSaveButton
            // writes a real value back.
            ES3.Save<int>("floorNum", -1);
        }

        battleLog.Init();

        // battleNum counts only fresh normal runs; resumed, debug and tutorial runs leave it
        // unchanged.
        if (!_isTutorial && !_isDebug && !_isLoad)
        {
            battleLog.battleNum++;
        }

        m_enventManager.CheckStartEvent();

        // First floor load. _isSaveButton false lets loading continue without the between-floor
        // buttons, and _isStartBlack true starts the loading animation in its waiting state.
        StartCoroutine(ChangeFloor(false, true));
    }

    /// <summary>
    /// Handle of the running StartTame coroutine, or null when no charge is in progress. Update
    /// reads it to get out of a stuck JumpWait state, and StartTame clears it when the charge
    /// finishes or is cut short.
    /// </summary>
    public System.Collections.IEnumerator startTameIEnumerator;

    /// <summary>
    /// 次の床へ移動
    /// </summary>
    private IEnumerator ChangeFloor(bool _isSaveButton, bool _isStartBlack = false)
    {
        // A running event blocks floor loading. The coroutine checks once per frame until the
        // event manager reports that the event has finished.
        while (m_enventManager.m_isRunEvent)
            yield return null;
            
        ChangeState(StateEnum.Loading);
        m_NextFloorButton[0].SetActive(false);
        m_NextFloorButton[1].SetActive(false);

        // Advancing past the last floor ends the stage here instead of loading a floor. For
        // example, with ClearFloorNum 10, StageClear on floor 9 sets floorNum to 10 and this
        // branch calls EndStage.
        if (floorNum >= ClearFloorNum)
        {
            EndStage();
            yield break;
        }

        m_pauseObj.SetActive(false);

        // Per-floor flags are cleared before the room is rebuilt, so no clear, boss or floor-jump
        // state from the previous floor carries over.
        m_isEndChangeFloor = false;
        isTargetClear = false;
        m_isBossStage = false;
        changeFloorNum = -1;

        yield return null;           //1f遅延

        // The first floor and floors reached during an event go straight to the "nowLoadingWait"
        // state; other floors replay "nowLoadingStart" from time 0. Update(0f) evaluates the
        // animator at once, so the new state applies before the one-frame yield.
        if (_isStartBlack)      //フロアイベント中or最初のみ
        {
            m_floorNumAnimator.Play("nowLoadingWait");
        }
        else
        {
            m_floorNumAnimator.Play("nowLoadingStart", 0, 0f);
        }
        m_floorNumAnimator.Update(0f);

        // Computed after floorNum has been advanced, so the last-floor check in
        // StageNumToFloorType sees the floor being loaded. The tutorial then overrides the result
        // to Fixd.
        floorType = StageNumToFloorType();

        if (isTutorial)
        {
            floorType = FloorType.Fixd;
        }

        // The localization key is "Stage" followed by the wall type's enum name. The default case
        // fills its placeholder with floorNum + 1, in full-width digits for the HUD text and plain
        // digits for the screen effect; floorNum 2 shows 3 in both.
        string _name = "Stage" + GameManager.I.StageNumToWallType(stageNum).ToString();
        switch (floorType)
        {
            case FloorType.EnemyInfinity:
                m_floorNumTextScreenEffect.text = LocalizationManager.I.GetLocalizedString("MugenEnemy");
                m_floorNumTextUI.text = LocalizationManager.I.GetLocalizedString("MugenEnemy");
                break;
            case FloorType.RightInfinity:
            case FloorType.LeftInfinity:
                m_floorNumTextScreenEffect.text = LocalizationManager.I.GetLocalizedString("MugenSide");
                m_floorNumTextUI.text = LocalizationManager.I.GetLocalizedString("MugenSide");
                break;
            case FloorType.UpInfinity:
                m_floorNumTextScreenEffect.text = LocalizationManager.I.GetLocalizedString("MugenRise");
                m_floorNumTextUI.text = LocalizationManager.I.GetLocalizedString("MugenRise");
                break;
            case FloorType.DownInfinity:
                m_floorNumTextScreenEffect.text = LocalizationManager.I.GetLocalizedString("MugenDown");
                m_floorNumTextUI.text = LocalizationManager.I.GetLocalizedString("MugenDown");
                break;
            default:
                m_floorNumTextUI.text = string.Format(LocalizationManager.I.GetLocalizedString(_name), StringWidthConverter.ConvertToFullWidth((floorNum + 1).ToString()));
                m_floorNumTextScreenEffect.text = string.Format(LocalizationManager.I.GetLocalizedString(_name), (floorNum + 1).ToString());
                break;
        }

        // On the first floor or during an event, loading continues at once. After StageClear
        // (_isSaveButton true), this coroutine instead shows the next-floor and save buttons and
        // ends; ChangeFloorNextButton or ChangeFloorSaveButton then takes over.
        if (!_isSaveButton)
        {
            StartCoroutine(ChangeFloorNext());
        }

        yield return null;           //1f遅延

        if (_isSaveButton)
        {
            m_NextFloorButton[0].SetActive(true);
            m_NextFloorButton[1].SetActive(true);
            m_NextFloorButton[0].GetComponent<Button>().interactable = true;
            m_NextFloorButton[1].GetComponent<Button>().interactable = true;
            // For controller or keyboard input, the selection is cleared one frame later and the
            // next-floor button is selected, so a pad can press it without a pointer.
            if (!GameManager.ISMOUSEINPUT)
            {
                yield return null;
                EventSystem.current.SetSelectedGameObject(null);
                m_floorNumNextButton.Select();
            }
        }
    }

    /// <summary>
    /// 切り替え切り替え
    /// </summary>
    public void ChangeFloorNextButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        StartCoroutine(ChangeFloorNext());
    }

    /// <summary>
    /// Tears down the previous floor and builds the next one. It waits for the loading cover,
    /// empties every manager and room root one step per frame, activates the room for floorType and
    /// waits for the room to report ready. It then plays the reveal and returns control to the
    /// player in StateEnum.Game.
    /// </summary>
    private IEnumerator ChangeFloorNext()
    {
        m_NextFloorButton[0].GetComponent<Button>().interactable = false;
        m_NextFloorButton[1].SetActive(false);
        m_NextFloorButton[1].GetComponent<Button>().interactable = false;
        //新しい階への階段を初期化
        AnimatorStateInfo _stateInfo = m_floorNumAnimator.GetCurrentAnimatorStateInfo(0);
        // Clearing waits until the animator has left "nowLoadingStart", so objects disappear only
        // after the loading cover is up.
        while (_stateInfo.IsName("Base Layer.nowLoadingStart"))
        {
            _stateInfo = m_floorNumAnimator.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }

        FarObjManager.I.gameObject.SetActive(true);
        UI.SetActive(true);
        
        // The skybox index is the wall type's enum value plus one.
        GameManager.I.ChangeSkybox((int)GameManager.I.StageNumToWallType(stageNum) + 1, false);

        // Set again because this coroutine is also entered from ChangeFloorNextButton, after the
        // state may have changed.
        ChangeState(StateEnum.Loading);

        m_exitPos = Vector2.zero;

        m_nextFloorWindow.SetActive(false);

        // The player and soul are hidden during the rebuild. This coroutine enables them again at
        // its end, after the reveal effects.
        Player.I.gameObject.SetActive(false);
        SoulManager.I.gameObject.SetActive(false);
        m_bossHpObj.SetActive(false);

        ItemManager.I.EraceAllItem();
        EnemyManager.I.EraceAllEnemy();

        // Manager calls are separated by one-frame yields, which spreads the work over several
        // frames. Every Reserve call runs before any EraceAll call.
        yield return null;

        BGObjManager.I.ReserveObj();

        yield return null;

        TrapManager.I.ReserveTrap();

        yield return null;

        BulletManager.I.ReserveBullet();

        yield return null;

        SpecialObjManager.I.ReserveObj();

        yield return null;

        BGObjManager.I.EraceAllObj();
        FarObjManager.I.EraceAllObj();
        SpecialObjManager.I.EraceAllObj();

        yield return null;

        TrapManager.I.EraceAllTrap();
        BulletManager.I.EraceAllBullet();

        yield return null;

        m_riseRoom.GetComponent<RiseRoom>().EraceAllObj();
        m_sideRoom.GetComponent<SideRoom>().EraceAllObj();

        RiseRoomInfinity.I.EraceAllObj();

        yield return null;

        // The children of each room root are destroyed. Destroy takes effect at the end of the
        // frame, so the transform can be enumerated while destroying, and the yields that follow
        // let the destruction finish before GC.Collect.
        foreach (Transform _t in m_fixedStage.transform)
        {
            Destroy(_t.gameObject);
        }
        foreach (Transform _t in m_randomRoom.transform)
        {
            Destroy(_t.gameObject);
        }
        foreach (Transform _t in m_riseRoom.transform)
        {
            Destroy(_t.gameObject);
        }
        foreach (Transform _t in m_sideRoom.transform)
        {
            Destroy(_t.gameObject);
        }
        foreach (Transform _t in bossShooter.transform)
        {
            Destroy(_t.gameObject);
        }

        // Every room root is switched off here, so after the switch below exactly one of them is
        // active for the new floor.
        m_randomRoom.gameObject.SetActive(false);
        m_fixedStage.gameObject.SetActive(false);
        m_riseRoom.gameObject.SetActive(false);
        m_riseRoomInfinity.gameObject.SetActive(false);
        m_sideRoom.gameObject.SetActive(false);
        m_sideRoomInfinity.gameObject.SetActive(false);
        m_enemyInfinity.gameObject.SetActive(false);
        bossShooter.gameObject.SetActive(false);

        Inventory.I.m_moneyWindow.SetActive(false);

        // Car mode and wind are per-floor settings. Both start off, and the room setup may set
        // them again.
        Player.I.isCar = false;
        wind = Vector2.zero;
        yield return null;
        
        // A garbage collection is forced after the destroyed objects are gone, followed by another
        // one-frame yield.
        System.GC.Collect();
        yield return null;

        // Up and Down share m_riseRoom with clearType Vertical, and Right and Left share
        // m_sideRoom with Horizontal. The two infinity pairs share their infinity rooms. The
        // room's own Init does the rest of the setup.
        switch (floorType)
        {
            case FloorType.Up:
                m_riseRoom.gameObject.SetActive(true);
                clearType = ClearTypeEnum.Vertical;
                m_riseRoom.Init();
                break;
            case FloorType.Down:
                m_riseRoom.gameObject.SetActive(true);
                clearType = ClearTypeEnum.Vertical;
                m_riseRoom.Init();
                break;
            case FloorType.Right:
                m_sideRoom.gameObject.SetActive(true);
                clearType = ClearTypeEnum.Horizontal;
                m_sideRoom.Init();
                break;
            case FloorType.Left:
                m_sideRoom.gameObject.SetActive(true);
                clearType = ClearTypeEnum.Horizontal;
                m_sideRoom.Init();
                break;
            // The Fixd case does not set clearType. The layout name comes from
            // StageNumToFixdStageNum.
            case FloorType.Fixd:
                m_fixedStage.gameObject.SetActive(true);
                m_fixedStage.Init(StageNumToFixdStageNum());
                break;
            // Random rooms pick Exit or KeyExit at 50% each. When the room size is 1 or less, a
            // second coin flip replaces that choice with DestroyExit, so small rooms end up 25%
            // Exit, 25% KeyExit and 50% DestroyExit. Stage 0, floor 3 gives size 0 and takes the
            // small-room path.
            case FloorType.RandomRoom:
                if (Random.Range(0, 2) == 0)
                    clearType = ClearTypeEnum.Exit;
                else
                    clearType = ClearTypeEnum.KeyExit;
                m_randomRoom.gameObject.SetActive(true);
                int _roomSize = StageNumToRoomSize(stageNum);
                if (_roomSize <= 1)
                    if (Random.Range(0, 2) == 0)
                        clearType = ClearTypeEnum.DestroyExit;
                m_randomRoom.Init(_roomSize);
                break;
            case FloorType.UpInfinity:

                m_riseRoomInfinity.gameObject.SetActive(true);
                clearType = ClearTypeEnum.VerticalInfinity;
                m_riseRoomInfinity.Init();
                break;
            case FloorType.DownInfinity:

                m_riseRoomInfinity.gameObject.SetActive(true);
                clearType = ClearTypeEnum.VerticalInfinity;
                m_riseRoomInfinity.Init();
                break;
            case FloorType.RightInfinity:

                m_sideRoomInfinity.gameObject.SetActive(true);
                clearType = ClearTypeEnum.HorizontalInfinity;
                m_sideRoomInfinity.Init();
                break;
            case FloorType.LeftInfinity:

                m_sideRoomInfinity.gameObject.SetActive(true);
                clearType = ClearTypeEnum.HorizontalInfinity;
                m_sideRoomInfinity.Init();
                break;
            case FloorType.EnemyInfinity:

                m_enemyInfinity.gameObject.SetActive(true);
                clearType = ClearTypeEnum.EnemyInfinity;
                m_enemyInfinity.Init();
                break;
            case FloorType.BossShooter:

                clearType = ClearTypeEnum.BossShooter;
                bossShooter.gameObject.SetActive(true);
                bossShooter.Init();
                break;
        }

        // Called after clearType is set, so the HUD goal text matches the new floor. It passes
        // _iskey as false, so KeyExit floors start with the find-key text.
        I.UpdateTargetText();

        // After a short real-time wait, the coroutine checks once per frame until the room sets
        // m_isEndChangeFloor.
        yield return new WaitForSecondsRealtime(0.1f);

        while (!m_isEndChangeFloor)
        {
            yield return null;
        }

        GameManager.I.SetBGM(GameManager.ScreenEnum.Maingame);
        m_exitGuide.Init(m_exitPos, false);

        // The boss bar is shown full, with the name of m_boss[0]. UpdateBossHP adjusts it later.
        if (m_isBossStage)
        {
            m_bossHpObj.SetActive(true);
            m_bossHpName.text = LocalizationManager.I.GetLocalizedString(m_boss[0].status.enemyName);
            m_bossHpBar.fillAmount = 1f;
        }
        EnemyManager.I.CheckDestroy();
        m_dark.SetPos();
        Player.I.UpdateSpecialGauge();

        // The "nowLoadingEnd" reveal plays until its normalized time reaches 0.9. The spawn
        // effects then follow in 0.2-second real-time steps, which keep their pace even if
        // timeScale changes.
        m_floorNumAnimator.Play("nowLoadingEnd", 0, 0f);
        m_floorNumAnimator.Update(0f);

        while (_stateInfo.normalizedTime < 0.9f)
        {
            _stateInfo = m_floorNumAnimator.GetCurrentAnimatorStateInfo(0);
            yield return null;
        }

        yield return new WaitForSecondsRealtime(0.2f);

        // The ring effect, and then the smoke with its sounds, play at the player's position only
        // while the player object is still inactive.
        if (!Player.I.gameObject.activeSelf)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Ring, Player.I.transform.position, Vector3.one);
        }

        yield return new WaitForSecondsRealtime(0.2f);
        if (!Player.I.gameObject.activeSelf)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Smoke, Player.I.transform.position, Vector3.one);
            SoundManager.I.PlaySE(SELabel.smoke);
            SoundManager.I.PlaySE(SELabel.jump);
        }

        yield return new WaitForSecondsRealtime(0.2f);

        // The player and soul are enabled again and the state returns to Game, which sets
        // Time.timeScale back to 1. In car mode the last selected action is not the jump.
        Player.I.gameObject.SetActive(true);
        SoulManager.I.gameObject.SetActive(true);
        Player.I.StartPlayer();
        Player.I.isLastSelectJump = !Player.I.isCar;
        ChangeState(StateEnum.Game);

        // The clear-terms message and the Maingame tutorial appear only when no stage event
        // started for this floor.
        if (!isTutorial)
        {
            if (!m_enventManager.CheckStageEvent())
            {
                Message.I.StartMessage("<color=yellow>" + ClearTermsText() + "</color>", true, true);
                Tutorial.I.StartTutorial(GameManager.ScreenEnum.Maingame, Tutorial.SpecialTutorialEnum.Null);
            }
        }
    }

    /// <summary>
    /// Suspend and quit: saves the run under the keys Init reads when resuming. The save button is
    /// shown only between floors, after StageClear has advanced floorNum, so a resumed run loads
    /// the next floor.
    /// </summary>
    public void ChangeFloorSaveButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_NextFloorButton[0].GetComponent<Button>().interactable = false;
        m_NextFloorButton[0].SetActive(false);
        m_NextFloorButton[1].GetComponent<Button>().interactable = false;
        ES3.Save("floorNum", floorNum);
        ES3.Save("stageNum", stageNum);
        ES3.Save("rebirthNum", rebirthNum);
        ES3.Save("timeAttackTime", m_timeAttack.time);

        // The screen change is requested before the rest of the save runs, but every save below
        // still completes within this same call.
        GameManager.I.ScreenChange(GameManager.ScreenEnum.Title);

        string _playerData = JsonUtility.ToJson(Player.I.status);
        ES3.Save("gamePlayerStatus", _playerData);
        bool _isItemDel = true;
        int _delNum = 0;
        // Old item keys are deleted from gameItem0 upward until the first missing index, and then
        // the current list is written from index 0. With 5 old items and 3 current ones, gameItem0
        // to gameItem4 are deleted and gameItem0 to gameItem2 are written, so no stale gameItem3
        // or gameItem4 remains.
        while (_isItemDel)
        {
            if (ES3.KeyExists("gameItem" + _delNum.ToString()))
            {
                ES3.DeleteKey("gameItem" + _delNum.ToString());
            }
            else
            {
                _isItemDel = false;
            }
            _delNum++;
        }
        for (int i = 0; i < Inventory.I.itemList.Count; i++)
        {
            string _itemData = JsonUtility.ToJson(Inventory.I.itemList[i]);
            ES3.Save("gameItem" + i.ToString(), _itemData);
        }
        ES3.Save("gameMoney", Inventory.I.money);
        ES3.Save("gameUnknownItemName", Inventory.I.m_unknownItemName);
        ES3.Save("gameUnknownItemTempName", Inventory.I.m_unknownItemTempName);
        ES3.Save("gameComboNum", Combo.I.m_ComboNum);
        ES3.Save("gameEndTime", Combo.I.m_endTime);
        ES3.Save("gameTimer", Combo.I.m_timer);
        ES3.Save("minimapSize", GameManager.I.minimapSize);
        

        battleLog.SaveLog();
    }


    /// <summary>
    /// Stage clear: counts the win, drops keys and accessories and sends flagged village items,
    /// banks the money, records the highest cleared stage and the best time, and runs the end
    /// event.
    /// </summary>
    private void EndStage()
    {
        battleLog.winNum += 1;
        battleLog.SaveLog();

        // LostItem without the dead flag removes keys and accessories, and adds items flagged for
        // the village to villageItemNum.
        LostItem();

        if (!I.isTutorial)
        {
            Inventory.I.SavePosItem(Inventory.I.itemList);
            // All of the run money is added to the stored total, which is kept as a long and
            // capped at 999,999,999,999.
            long _allMoney = ES3.Load<long>("money", 0) + Inventory.I.money;
            if (_allMoney > 999999999999)
            {
                _allMoney = 999999999999;
            }
            ES3.Save("money", _allMoney);
            // ClearStageNum only ever rises, so replaying an earlier stage leaves it unchanged.
            if (ES3.Load<int>("ClearStageNum", -1) < stageNum)
                ES3.Save<int>("ClearStageNum", stageNum);
        }

        //周回も含めて一番早いタイムを記録
        if (!I.isTutorial && m_timeAttack.time < ES3.Load<float>("clearTime" + rebirthNum.ToString() + "_" + stageNum.ToString(), 100000000))
        {
            // The best time is kept per rebirth count and stage, for example key clearTime1_3 for
            // stage 3 on rebirth 1. The load default of 100000000 means the first clear always
            // records a time.
            ES3.Save<float>("clearTime" + rebirthNum.ToString() + "_" + stageNum.ToString(), m_timeAttack.time);
        }

        Inventory.I.InitLimitedToolShop();
        GameManager.I.passNum[0] = 0;

        // The end event runs after the saves above, and the minimap size is written after it.
        m_enventManager.CheckEndEvent();
        ES3.Save<int>("minimapSize", GameManager.I.minimapSize);
    }




    /// <summary>
    /// 毎フレームの処理
    /// </summary>
    private void Update()
    {
        // Nothing runs during game over, including camera movement and key input.
        if (I.state == Maingame.StateEnum.GameOver)
        {
            return;
        }

        //カメラの移動と移動制限の更新
        Vector2 _nowPos = CameraController.I.transform.position;
        // The camera target leads the player by twice one frame's movement. With velocity (300,
        // 0), deltaTime 1/60 and timeScale 1, the target is 10 units ahead in x.
        Vector2 _targetPos = Player.I.transform.position + (Vector3)Player.I.rigbody.velocity * Time.deltaTime*GameManager.I.timeScale*2f;

        // The speed is read from the room that drives the current floor type. On Fixd floors it is
        // read only for the four Fixed clear types.
        switch (floorType)
        {
            case FloorType.Up:
                cameraScrollSpeed = m_riseRoom.m_cameraScrollSpeed;
                break;
            case FloorType.UpInfinity:
                cameraScrollSpeed = RiseRoomInfinity.I.m_cameraScrollSpeed;
                break;
            case FloorType.Down:
                cameraScrollSpeed = m_riseRoom.m_cameraScrollSpeed;
                break;
            case FloorType.DownInfinity:
                cameraScrollSpeed = RiseRoomInfinity.I.m_cameraScrollSpeed;
                break;
            case FloorType.Right:
                cameraScrollSpeed = SideRoom.I.m_cameraScrollSpeed;
                break;
            case FloorType.Left:
                cameraScrollSpeed = SideRoom.I.m_cameraScrollSpeed;
                break;
            case FloorType.RightInfinity:
                cameraScrollSpeed = SideRoomInfinity.I.m_cameraScrollSpeed;
                break;
            case FloorType.LeftInfinity:
                cameraScrollSpeed = SideRoomInfinity.I.m_cameraScrollSpeed;
                break;
            case FloorType.Fixd:
                switch (clearType)
                {
                    case ClearTypeEnum.FixedUp:
                        cameraScrollSpeed = m_fixedStage.m_cameraScrollSpeed;
                        break;
                    case ClearTypeEnum.FixedDown:
                        cameraScrollSpeed = m_fixedStage.m_cameraScrollSpeed;
                        break;
                    case ClearTypeEnum.FixedLeft:
                        cameraScrollSpeed = m_fixedStage.m_cameraScrollSpeed;
                        break;
                    case ClearTypeEnum.FixedRight:
                        cameraScrollSpeed = m_fixedStage.m_cameraScrollSpeed;
                        break;
                }
                break;
            case FloorType.BossShooter:
                cameraScrollSpeed = bossShooter.m_cameraScrollSpeed;
                break;
        }

        //カメラ追従設定
        //プレイヤーが止まった時の最優先ワープ
        if(Player.I.cameraMoveVector == Vector2.zero)
        {
            // When the camera vector is zero, the dead zone returns to its normal size and the
            // camera starts the dead-zone check from where it is.
            CAMERA_THRETHOLD = new Vector2(128, 72);
        }
        else if (cameraScrollSpeed == 0)
        {
            CAMERA_THRETHOLD = new Vector2(188, 92);
            // Without scrolling, the camera eases toward the player plus cameraMoveVector at about
            // 100 units per real second, because t is unscaledDeltaTime * 100 divided by the
            // distance. At 50 units away and 1/60 s, t is about 0.033 and the step is about 1.67
            // units. Once the distance is under one step, t exceeds 1 and Lerp clamps it, so the
            // camera lands on the point.
            _nowPos = Vector2.Lerp(CameraController.I.transform.position, Player.I.transform.position + (Vector3)Player.I.cameraMoveVector, Time.unscaledDeltaTime*100/ Vector2.Distance(CameraController.I.transform.position, Player.I.transform.position + (Vector3)Player.I.cameraMoveVector));
        }
        //スクロールライン
        bool _isX = Mathf.Abs(_nowPos.x - _targetPos.x) > CAMERA_THRETHOLD.x;
        // The dead zone works per axis. The camera moves on an axis only when the target is
        // farther away than the threshold, and it then sits exactly on the threshold edge on its
        // own side. Camera x 0, target x 200 and threshold 128 give 200 - 128 = 72.
        bool _isY = Mathf.Abs(_nowPos.y - _targetPos.y) > CAMERA_THRETHOLD.y;

        Vector2 _pos;

        if (_isX && _isY) {
            _pos = new Vector2(
                _targetPos.x + (CAMERA_THRETHOLD.x * Mathf.Sign(_nowPos.x - _targetPos.x)),
                _targetPos.y + (CAMERA_THRETHOLD.y * Mathf.Sign(_nowPos.y - _targetPos.y)));
        }
        else if (_isX) {
            _pos = new Vector2(
                _targetPos.x + (CAMERA_THRETHOLD.x * Mathf.Sign(_nowPos.x - _targetPos.x)),
                _nowPos.y);
        }
        else if (_isY) {
            _pos = new Vector2(
                _nowPos.x,
                _targetPos.y + (CAMERA_THRETHOLD.y * Mathf.Sign(_nowPos.y - _targetPos.y)));
        }
        else {
            _pos = _nowPos;
        }

        // On scrolling floors the camera works like a ratchet: it may not move back past last
        // frame's position on the scroll axis, and it advances by cameraScrollSpeed * deltaTime.
        // At speed 100 and 1/60 s that is about 1.67 units per frame. deltaTime is scaled, so
        // scrolling slows with timeScale and stops while paused.
        switch (floorType)              //カメラスクロール設定
        {
            case FloorType.Up:
                _pos = new Vector2(_pos.x, Mathf.Max(_pos.y, cameraOldPos.y)) + Vector2.up * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.UpInfinity:
                _pos = new Vector2(_pos.x, Mathf.Max(_pos.y, cameraOldPos.y)) + Vector2.up * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.Down:
                // Min against cameraOldPos.y keeps the camera from rising. In Down scrolling the
                // camera follows the player down and also sinks by cameraScrollSpeed * deltaTime
                // each frame.
                _pos = new Vector2(_pos.x, Mathf.Min(_pos.y, cameraOldPos.y)) - Vector2.up * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.DownInfinity:
                _pos = new Vector2(_pos.x, Mathf.Min(_pos.y, cameraOldPos.y)) - Vector2.up * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.Right:
                // Right scrolling applies the same ratchet on x, taking the max against the
                // previous x.
                _pos = new Vector2(Mathf.Max(_pos.x, cameraOldPos.x), _pos.y) + Vector2.right * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.RightInfinity:
                _pos = new Vector2(Mathf.Max(_pos.x, cameraOldPos.x), _pos.y) + Vector2.right * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.Left:
                _pos = new Vector2(Mathf.Min(_pos.x, cameraOldPos.x), _pos.y) - Vector2.right * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.LeftInfinity:
                _pos = new Vector2(Mathf.Min(_pos.x, cameraOldPos.x), _pos.y) - Vector2.right * cameraScrollSpeed * Time.deltaTime;
                break;
            case FloorType.Fixd:
                switch (clearType)
                {
                    case ClearTypeEnum.FixedUp:
                        _pos = new Vector2(_pos.x, Mathf.Max(_pos.y, cameraOldPos.y)) + Vector2.up * cameraScrollSpeed * Time.deltaTime;
                        break;
                    case ClearTypeEnum.FixedDown:
                        // Same as Down: y is capped at the previous camera y before the scroll
                        // step is subtracted.
                        _pos = new Vector2(_pos.x, Mathf.Min(_pos.y, cameraOldPos.y)) - Vector2.up * cameraScrollSpeed * Time.deltaTime;
                        break;
                    case ClearTypeEnum.FixedLeft:
                        _pos = new Vector2(Mathf.Min(_pos.x, cameraOldPos.x), _pos.y) - Vector2.right * cameraScrollSpeed * Time.deltaTime;
                        break;
                    case ClearTypeEnum.FixedRight:
                        _pos = new Vector2(Mathf.Max(_pos.x, cameraOldPos.x), _pos.y) + Vector2.right * cameraScrollSpeed * Time.deltaTime;
                        break;
                }
                break;
            case FloorType.BossShooter:
                // BossShooter floors scroll like Left floors, so x can only decrease.
                _pos = new Vector2(Mathf.Min(_pos.x, cameraOldPos.x), _pos.y) - Vector2.right * cameraScrollSpeed * Time.deltaTime;
                break;
        }

        //クリア時カメラ固定
        if (!isTargetClear)
            CameraController.I.Move(_pos, 0);

        // After a clear the camera stops moving, and the stored position follows the real camera,
        // so the ratchet starts from there.
        cameraOldPos = isTargetClear ? (Vector2)CameraController.I.transform.position : _pos;

        //ポーズ後にゲームに戻れなかった時の対策
        if (GameManager.ISJUMPWAIT && startTameIEnumerator==null && state==StateEnum.JumpWait)
        {
            // Recovery: in jump-wait mode the state can be left as JumpWait with no StartTame
            // running, and this returns it to Game.
            ChangeState(StateEnum.Game);
        }
        


        //タメとジャンプ
        if (m_checkScreenTouch.isTouchLeft)
        {
            // Mouse charging starts only in the Game state with jumps left. Returning here also
            // skips the Escape, Z, X and M checks for this frame.
            if (state != StateEnum.Game || !GameManager.ISMOUSEINPUT || Player.I.status.jumpNum<=0)
            {
                return;
            }
                
            Vector2 _mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 _playerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            // The player's screen point is rescaled from the 480x270 camera output to window
            // pixels, so the aim vector (mouse minus player) is in window pixels.
            _playerPos = new Vector2(_playerPos.x / 480 * m_screenSize.x, _playerPos.y / 270 * m_screenSize.y);
            if (Input.GetMouseButton(0))
            {
                // Without jump-wait, a jump of power 1 fires at once toward the cursor. StartTame
                // then handles charging while the button stays held.
                if (!GameManager.ISJUMPWAIT)
                {
                    Player.I.Jump(_mousePos - _playerPos, 1);
                }
                Player.I.m_tameTimer = 0f;

                startTameIEnumerator = StartTame();
                StartCoroutine(startTameIEnumerator);
            }
        }

        // Escape toggles pause, Z and X cycle the sub weapon in opposite directions, and M resizes
        // the minimap.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }

        if (Input.GetKeyDown(KeyCode.Z))
            Inventory.I.TurnSubWepon(false);

        if (Input.GetKeyDown(KeyCode.X))
            Inventory.I.TurnSubWepon(true);

        if (Input.GetKeyDown(KeyCode.M))
        {
            MiniMap.I.ChangeSize();
        }
    }

    public void Pause()
    {
        // Pause toggles only between Game and Pause; any other state ignores the request.
        if (I.state != StateEnum.Game && I.state != StateEnum.Pause)
        {
            return;
        }
        SoundManager.I.PlaySE(SELabel.push);
        switch (state)
        {
            case StateEnum.Game:
                ChangeState(StateEnum.Pause);
                m_pauseClearTermText.text = ClearTermsText();
                m_pauseObj.SetActive(true);
                m_pauseEndConfumeWindow.SetActive(false);
                break;
            case StateEnum.Pause:
                ChangeState(StateEnum.Game);
                m_pauseObj.SetActive(false);
                // Resuming also calls CheckStatus.I.PushBackButton.
                CheckStatus.I.PushBackButton();
                break;
        }
    }

    public void PauseEndButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_pauseEndConfumeWindow.SetActive(true);
    }

    public void PauseConfumeNo()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_pauseEndConfumeWindow.SetActive(false);
    }
    /// <summary>
    /// Guards PauseConfumeYes so the abort sequence cannot run twice at once. The coroutine clears
    /// it at its end.
    /// </summary>
    private bool isMissionAbort = false;
    public void PauseConfumeYes()
    {
        if (isMissionAbort)
            return;
        SoundManager.I.PlaySE(SELabel.push);
        isMissionAbort = true;
        StartCoroutine(PauseConfumeYesIEnumerator());
    }

    /// <summary>
    /// Mission abort: covers the screen, saves the log, applies the death item loss, banks half of
    /// the run money and returns to the main menu.
    /// </summary>
    private IEnumerator PauseConfumeYesIEnumerator()
    {
        GameManager.I.m_nowloadingAnimator.Play("nowLoadingStart", 0, 0f);
        battleLog.SaveLog();
        yield return null;

        LostItem(true);
        yield return null;

        Inventory.I.SavePosItem(Inventory.I.itemList);
        yield return null;

        // Half of the run money is kept, using integer division, so 7 adds 3. The total is capped
        // at 999,999,999,999.
        long _allMoney = ES3.Load<long>("money", 0) + Inventory.I.money / 2;
        if (_allMoney > 999999999999)
        {
            _allMoney = 999999999999;
        }
        ES3.Save("money", _allMoney);
        ES3.Save<int>("minimapSize", GameManager.I.minimapSize);

        yield return null;
        Inventory.I.InitLimitedToolShop();
        yield return null;
        GameManager.ScreenEnum _backScreen = GameManager.ScreenEnum.MainMenu;
        GameManager.I.ScreenChange(_backScreen, true, 0.05f);
        isMissionAbort = false;
    }

    public void touch(){

        // Uses a sub weapon from a touch. It runs only in the Game state with mouse input, only
        // when the left button is not held, and aims from the player position plus the jump
        // track's local offset.
        if (state != StateEnum.Game || !GameManager.ISMOUSEINPUT)
            return;
        Vector2 _mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 _playerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position + Player.I.m_jumpTrack.transform.localPosition);
        _playerPos = new Vector2(_playerPos.x / 480 * m_screenSize.x, _playerPos.y / 270 * m_screenSize.y);
        if (!Input.GetMouseButton(0))
        {
            Inventory.I.UseSubWepon(_mousePos - _playerPos);
        }
    }
    
    /// <summary>
    /// Charge-jump coroutine started from Update. It charges while the jump button is held and then
    /// jumps using the time the button was held. Both the normal finish and the abort for lack of
    /// jumps clear startTameIEnumerator.
    /// </summary>
    public System.Collections.IEnumerator StartTame()
    {
        // Car mode has no charge. An upward jump fires with the current m_tameTimer. Once the
        // button is released, upward speed is divided by 1 + 4 * deltaTime each frame until it
        // stops rising, which at 1/60 s is about 6% less per frame.
        if (Player.I.isCar)
        {
            Player.I.Jump(Vector2.up, Player.I.m_tameTimer);

            while (JoyStickInput.I.IsPushJumpButton()) 
                yield return null;

            while (Player.I.rigbody.velocity.y > 0) {
                Player.I.rigbody.velocity = new Vector2(Player.I.rigbody.velocity.x, Player.I.rigbody.velocity.y / (1 + Time.deltaTime*4));
                yield return null;
            }
            yield break;
        }

        // Charging is refused while skill 37 is held and hunger is below ogreMp.
        if (Player.I.status.skillNum[37]>0 && Player.I.status.hunger < Player.I.status.ogreMp)
            yield break;
        Player.I.isLastSelectJump = true;
        // In jump-wait mode the charge waits until a jump is available and then enters JumpWait,
        // which slows time to 0.3.
        if (GameManager.ISJUMPWAIT)
        {
            while (Player.I.status.jumpNum <= 0)
                yield return null;
            ChangeState(StateEnum.JumpWait);
        }

        // The parry window opens when the charge starts, unless the player is invincible.
        if (Player.I.m_invinceTime <= 0 && Player.I.status.parryTime > 0)
        {
            Player.I.m_parry.Init();
        }

        bool _tameComplete = false;
        int i = 0;
        float _tameTime = Player.I.status.tameTime;
        Player.I.m_tameTimer = 0f;
        Player.I.isTame = false;
        float _seTimer = -1;
        // Charge loop: runs every frame the jump button is held and the player's state is not Die.
        // m_tameTimer grows in unscaled time, so slow motion does not slow the charge; with
        // tameTime 1 s at 60 fps, the charge completes after about 60 frames.
        while (JoyStickInput.I.IsPushJumpButton()&& Player.I.state!=Player.StateEnum.Die)
        {
            if (Player.I.m_tameTimer < _tameTime && Player.I.m_tameTimer>0)
            {
                // While charging, a wait effect appears every 15 frames.
                if (i % 15 == 0)
                    EffectManager.I.StartEffect(EffectManager.effectType.TameWait, Player.I.transform.position - Vector3.forward * 10, Vector3.one * Random.Range(0.5f, 1f), Random.Range(0, 360), true, Player.I.transform);
            }
            else if (Player.I.m_tameTimer > _tameTime)
            {
                // On completion, a one-time burst, the silhouette colors, isTame and a sound mark
                // the full charge. After that a burst repeats every 10 frames.
                if (!_tameComplete)
                {
                    EffectManager.I.StartEffect(EffectManager.effectType.EnemyKill, Player.I.transform.position - Vector3.forward * 10, Vector3.one * 1.5f, 90f, true, Player.I.transform);
                    _tameComplete = true;
                    GameManager.I.Silhouette(new Color(1f, 1f, 1f), new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), new Color(0.2f, 0.2f, 0.2f),new Color(0f,0f,0f,0));
                    Player.I.isTame = true;
                    SoundManager.I.PlaySE(SELabel.tameComplete);
                }
                if (i % 10 == 0)
                {
                    EffectManager.I.StartEffect(EffectManager.effectType.EnemyKill, Player.I.transform.position - Vector3.forward * 10, Vector3.one * Random.Range(0.5f, 1f), 90f + Random.Range(-30f, 30f), true, Player.I.transform);
                }
            }
            i++;
            Player.I.m_tameTimer += Time.unscaledDeltaTime;

            // Running out of jumps in jump-wait mode aborts the charge. The state returns to Game,
            // the silhouette and parry are reset, and no jump is made.
            if (GameManager.ISJUMPWAIT && Player.I.status.jumpNum <= 0)
            {
                ChangeState(StateEnum.Game);
                startTameIEnumerator = null;
                GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f),new Color(0.5f, 0.5f, 0.5f, 1f),new Color(0.5f, 0.5f, 0.5f, 1f));
                Player.I.m_parry.gameObject.SetActive(false);
                yield break;
            }
            // The charge sound plays again every 0.3 real seconds, with charge progress capped at
            // 1 as its second argument; at half of tameTime that argument is 0.5.
            if (_seTimer < 0)
            {
                SoundManager.I.PlaySE(SELabel.tame, Mathf.Min(Player.I.m_tameTimer / _tameTime,1f));
                _seTimer = 0.3f;
            }
            _seTimer -= Time.unscaledDeltaTime;
            // The parry time is refreshed from the real clock on every held frame.
            Player.I.m_parry.LastParryTime = Time.realtimeSinceStartup;
            yield return null;
        }
        // On release, the parry and silhouette are reset before the jump is decided.
        Player.I.m_parry.gameObject.SetActive(false);
        GameManager.I.Silhouette(new Color(0.5f,0.5f,0.5f,1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f));

        if (GameManager.ISJUMPWAIT)
        {
            ChangeState(StateEnum.Game);
        }
        Player.I.isTame = false;
        //ジャンプ
        if (Player.I.m_tameTimer > _tameTime)
        {
            // A full charge jumps with the charge flag set, aimed by the mouse or by the stick
            // when its magnitude exceeds 0.2. A smaller stick input gives no jump.
            Vector2 _mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 _playerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            _playerPos = new Vector2(_playerPos.x / 480 * m_screenSize.x, _playerPos.y / 270 * m_screenSize.y);
            if (GameManager.ISMOUSEINPUT)
            {
                Player.I.Jump(_mousePos - _playerPos, Player.I.m_tameTimer, true);
            }
            else if(Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2)
            {
                Player.I.Jump(JoyStickInput.I.joyStickVector, Player.I.m_tameTimer, true);
            }
        }
        else if (GameManager.ISJUMPWAIT) 
        {
            // In jump-wait mode a partial charge still makes an uncharged jump using the time
            // held. Without jump-wait, a partial charge makes no jump here; on the mouse path,
            // Update already jumped with power 1 when the button was pressed.
            Vector2 _mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 _playerPos = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            _playerPos = new Vector2(_playerPos.x / 480 * m_screenSize.x, _playerPos.y / 270 * m_screenSize.y);
            if (GameManager.ISMOUSEINPUT)
            {
                Player.I.Jump(_mousePos - _playerPos, Player.I.m_tameTimer);
            }
            else if (Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2)
            {
                Player.I.Jump(JoyStickInput.I.joyStickVector, Player.I.m_tameTimer);
            }
        }
        Player.I.m_tameTimer = 0f;
        startTameIEnumerator = null;
    }

    /// <summary>
    /// Game-over sequence: records scores, applies the death losses, freezes time, clears the floor
    /// over several frames, then eases time back and shows the game-over panel. A second call while
    /// already in GameOver returns at once.
    /// </summary>
    public IEnumerator GameOver()
    {
        if (state == StateEnum.GameOver)
            yield break;
        GameManager.I.isDieStart = true;
        m_exitGuide.Init(m_exitPos, false);
        SoundManager.I.StopSound();
        // ChangeState has no case for GameOver, so Time.timeScale stays as it was until this
        // coroutine sets it.
        ChangeState(StateEnum.GameOver);
        m_newScore.SetActive(false);
        m_recordScore.gameObject.SetActive(false);
        m_dark.gameObject.SetActive(false);
        switch (floorType)
        {
            case FloorType.UpInfinity:
                // Infinity scores are shown divided by 60 with two decimals, so a score of 930
                // shows 15.50 in full-width digits. A new record needs a strictly higher score; a
                // tie shows the stored record instead.
                m_gameOverScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("Score") + "</color> " + StringWidthConverter.ConvertToFullWidth((RiseRoomInfinity.I.score / 60f).ToString("F2"));
                if (RiseRoomInfinity.I.score > ES3.Load<float>("logRiseInfinity0", 0))
                {
                    m_newScore.SetActive(true);
                    ES3.Save<float>("logRiseInfinity0", RiseRoomInfinity.I.score);
                }
                else
                {
                    m_recordScore.gameObject.SetActive(true);
                    m_recordScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("RecordScore") + "</color> " + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logRiseInfinity0", 0) / 60f).ToString("F2"));
                }
                break;
            case FloorType.DownInfinity:
                m_gameOverScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("Score") + "</color> " + StringWidthConverter.ConvertToFullWidth((RiseRoomInfinity.I.score / 60f).ToString("F2"));
                if (RiseRoomInfinity.I.score > ES3.Load<float>("logDownInfinity0", 0))
                {
                    m_newScore.SetActive(true);
                    ES3.Save<float>("logDownInfinity0", RiseRoomInfinity.I.score);
                }
                else
                {
                    m_recordScore.gameObject.SetActive(true);
                    m_recordScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("RecordScore") + "</color> " + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logDownInfinity0", 0) / 60f).ToString("F2"));
                }

                break;
            case FloorType.LeftInfinity:
                m_gameOverScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("Score") + "</color> " + StringWidthConverter.ConvertToFullWidth((SideRoomInfinity.I.score / 60f).ToString("F2"));
                if (SideRoomInfinity.I.score > ES3.Load<float>("logLeftInfinity0", 0))
                {
                    m_newScore.SetActive(true);
                    ES3.Save<float>("logLeftInfinity0", SideRoomInfinity.I.score);
                }
                else
                {
                    m_recordScore.gameObject.SetActive(true);

                    m_recordScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("RecordScore") + "</color> " + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logLeftInfinity0", 0) / 60f).ToString("F2"));
                }
                break;
            case FloorType.RightInfinity:
                m_gameOverScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("Score") + "</color> " + StringWidthConverter.ConvertToFullWidth((SideRoomInfinity.I.score / 60f).ToString("F2"));
                if (SideRoomInfinity.I.score > ES3.Load<float>("logRightInfinity0", 0))
                {
                    m_newScore.SetActive(true);
                    ES3.Save<float>("logRightInfinity0", SideRoomInfinity.I.score);
                }
                else
                {
                    m_recordScore.gameObject.SetActive(true);
                    m_recordScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("RecordScore") + "</color> " + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logRightInfinity0", 0) / 60f).ToString("F2"));
                }

                break;
            // EnemyInfinity keeps an integer score, which is shown as it is.
            case FloorType.EnemyInfinity:
                m_gameOverScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("Score") + "</color> " + StringWidthConverter.ConvertToFullWidth(EnemyInfinity.I.score.ToString("F0"));
                if (EnemyInfinity.I.score > ES3.Load<int>("logEnemyInfinity0", 0))
                {
                    m_newScore.SetActive(true);
                    ES3.Save<int>("logEnemyInfinity0", EnemyInfinity.I.score);
                }
                else
                {
                    m_recordScore.gameObject.SetActive(true);
                    m_recordScore.text = "<color=#FFFF80FF>" + LocalizationManager.I.GetLocalizedString("RecordScore") + "</color> " + StringWidthConverter.ConvertToFullWidth(ES3.Load<int>("logEnemyInfinity0", 0).ToString("F0"));
                }

                break;
            // Only non-infinity floors count a loss in the battle log.
            default:
                m_gameOverScore.text = "";
                battleLog.loseNum++;
                break;
        }
        battleLog.SaveLog();

        // Same losses as a mission abort: keys and consumable types are removed, village flags are
        // cleared and half of the run money is banked.
        LostItem(true);
        Inventory.I.SavePosItem(Inventory.I.itemList);
        long _allMoney = ES3.Load<long>("money", 0) + Inventory.I.money / 2;
        if (_allMoney > 999999999999)
        {
            _allMoney = 999999999999;
        }
        ES3.Save("money", _allMoney);
        ES3.Save<int>("minimapSize", GameManager.I.minimapSize);
        Inventory.I.InitLimitedToolShop();
        // Time stops for the red flash and the one-second real-time wait. The floor teardown that
        // follows still advances one manager per frame while timeScale is 0.
        Time.timeScale = 0f;

        ScreenFlash.I.StartFlash(new Color(0.3f, 0, 0), 1f, 2f, 900);
        GameManager.I.ChangeSkybox(0, false);
        SoundManager.I.PlaySE(SELabel.gameover);
        yield return new WaitForSecondsRealtime(1f);

        m_randomRoom.gameObject.SetActive(false);
        Inventory.I.mainGameUI.SetActive(false);
        m_fixedStage.gameObject.SetActive(false);
        m_riseRoom.gameObject.SetActive(false);
        m_riseRoomInfinity.gameObject.SetActive(false);
        m_sideRoom.gameObject.SetActive(false);
        m_sideRoomInfinity.gameObject.SetActive(false);
        m_enemyInfinity.gameObject.SetActive(false);
        bossShooter.gameObject.SetActive(false);
        UI.SetActive(false);
        
        ItemManager.I.EraceAllItem();
        yield return null;
       
        EnemyManager.I.EraceAllEnemy();
        yield return null;
        
        BGObjManager.I.EraceAllObj();
        yield return null;
        
        FarObjManager.I.EraceAllObj();
        FarObjManager.I.gameObject.SetActive(false);
        yield return null;
        
        TrapManager.I.EraceAllTrap();
        yield return null;
        
        BulletManager.I.EraceAllBullet();
        yield return null;

        SpecialObjManager.I.EraceAllObj();

        // Time then runs at 0.1 for 1.5 real seconds and rises linearly to 1 over 0.3 real
        // seconds; 0.15 s in, timeScale is 0.55.
        Time.timeScale = 0.1f;
        yield return new WaitForSecondsRealtime(1.5f);

        float _time = 0f;
        float _endTime = 0.3f;
        while (_time < _endTime)
        {
            Time.timeScale = Mathf.Lerp(0.1f, 1f, _time / _endTime);
            _time += Time.unscaledDeltaTime;
            yield return null;
        }

        m_gameOverEffect.SetActive(true);
        Time.timeScale = 1f;
    }

    public void GameOverEndButton()
    {
        // Leaves the run for the main menu.
        GameManager.ScreenEnum _backScreen = GameManager.ScreenEnum.MainMenu;
        GameManager.I.ScreenChange(_backScreen);
        SoundManager.I.PlaySE(SELabel.push);
    }

    public void GameOverRetryButton()
    {
        // Retry re-enters the current screen through GameManager and clears the isDieStart flag
        // that GameOver set.
        GameManager.I.ScreenChange(GameManager.I.screenState);
        GameManager.I.isDieStart = false;
        SoundManager.I.PlaySE(SELabel.push);
    }

    public void LostItem(bool _isDead = false)
    {
        // Removes run-only items from the inventory. Keys are always removed; the _isDead flag
        // decides which other types go and what happens to the items flagged for the village.
        bool _DelFinish = true;
        ItemData.TypeEnum[] _itemTypeArray = { ItemData.TypeEnum.Money };

        //鍵
        while (_DelFinish)
        {
            // Each pass scans from the start, removes the first match and starts again, so every
            // matching entry is removed however many there are.
            _DelFinish = false;
            for (int i = 0; i < Inventory.I.itemList.Count; i++)
            {
                if (ItemDataBase.data[Inventory.I.itemList[i].itemDataBaseID].type == ItemData.TypeEnum.Key)
                {
                    Inventory.I.itemList.Remove(Inventory.I.itemList[i]);
                    _DelFinish = true;
                    break;
                }
            }
        }


        //その他
        if (_isDead)
        {
            // Dead path (game over or abort): accessories, food, scrolls, herbs and sub weapons
            // are also removed.
            _itemTypeArray = new ItemData.TypeEnum[] { ItemData.TypeEnum.accessorie, ItemData.TypeEnum.food, ItemData.TypeEnum.scroll, ItemData.TypeEnum.herb, ItemData.TypeEnum.subWepon };
            for (int i = 0; i < _itemTypeArray.Length; i++)
            {
                _DelFinish = true;
                while (_DelFinish)
                {
                    _DelFinish = false;
                    for (int k = 0; k < Inventory.I.itemList.Count; k++)
                    {
                        if (ItemDataBase.data[Inventory.I.itemList[k].itemDataBaseID].type == _itemTypeArray[i])
                        {
                            Inventory.I.itemList.Remove(Inventory.I.itemList[k]);
                            _DelFinish = true;
                            break;
                        }
                    }
                }
            }

            // On the dead path every village flag is cleared in memory, and nothing is counted or
            // saved.
            for (int i = 0; i < Inventory.I.isVillageItem.Length; i++)
                Inventory.I.isVillageItem[i] = false;     //村に送る用のアイテムを消す

            return;
        }


        // Stage-clear path: only accessories are removed besides keys.
        _itemTypeArray = new ItemData.TypeEnum[] { ItemData.TypeEnum.accessorie };
        for (int i = 0; i < _itemTypeArray.Length; i++)
        {
            _DelFinish = true;
            while (_DelFinish)
            {
                _DelFinish = false;
                for (int k = 0; k < Inventory.I.itemList.Count; k++)
                {
                    if (ItemDataBase.data[Inventory.I.itemList[k].itemDataBaseID].type == _itemTypeArray[i])
                    {
                        Inventory.I.itemList.Remove(Inventory.I.itemList[k]);
                        _DelFinish = true;
                        break;
                    }
                }
            }
        }

        //村に送る用のアイテムを消す
        int _sendNum = 0;
        // Each flagged slot has its saved flag reset and adds one to the village count; flags on
        // slots 2 and 5 add 2 to villageItemNum.
        for (int i = 0; i < Inventory.I.isVillageItem.Length; i++)
        {
            if (Inventory.I.isVillageItem[i])
            {
                ES3.Save("isVillageItem" + i.ToString(), false);
                _sendNum++;
            }
        }
        if (_sendNum > 0)
        {
            int hp = ES3.Load<int>("villageItemNum", 0);
            ES3.Save<int>("villageItemNum", hp + _sendNum);
        }
        
    }

    /// <summary>
    /// Hit stop: sets Time.timeScale at once (the default of 0 freezes the game) and restores it
    /// after _time real seconds. A new call stops the previous hit stop first, so only the latest
    /// restore runs.
    /// </summary>
    public void HitStop(float _time, float _timeSclae = 0, bool _isPlayerAnimationStop = false,bool _isShilette = false)
    {
        if (m_hitStopIEnmuerator != null) StopCoroutine(m_hitStopIEnmuerator);
        Time.timeScale = _timeSclae;

        m_hitStopIEnmuerator = HitStopIEnmumerator(_time, _isPlayerAnimationStop,_isShilette);
        StartCoroutine(m_hitStopIEnmuerator);
    }

    private IEnumerator m_hitStopIEnmuerator;

    private IEnumerator HitStopIEnmumerator(float _time, bool _isPlayerAnimationStop, bool _isShilette)
    {
        if (_isShilette)
        {
            GameManager.I.ChangePostEffect((int)GameManager.PostEffectMode.HItStopShilette);
            GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0f, 0f, 0f, 1f), new Color(0.2f, 0.2f, 0.2f, 1f), new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            GameManager.I.ChangePostEffect(0);
            GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        // With _isPlayerAnimationStop true, the player's animator switches to unscaled time and
        // keeps animating during the freeze; otherwise it follows timeScale.
        if (_isPlayerAnimationStop)
        {
            Player.I.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        }
        else
        {
            Player.I.animator.updateMode = AnimatorUpdateMode.Normal;
        }

        yield return new WaitForSecondsRealtime(_time);

        Player.I.animator.updateMode = AnimatorUpdateMode.Normal;
        if (_isShilette)
        {
            GameManager.I.ChangePostEffect((int)GameManager.PostEffectMode.Normal);
            GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f));
        }
        m_hitStopIEnmuerator = null;
        // The restore goes through ChangeState with the current state, which applies that state's
        // timeScale again, for example 1 in Game or 0 if the game was paused in the meantime.
        ChangeState(state);
    }



    /// <summary>
    /// Single entry point for state changes. A dying player forces GameOver whatever was requested.
    /// The pause button, post effect and animator mode are reset first, and then each state sets
    /// its timeScale; GameOver, which has no case, keeps the current timeScale.
    /// </summary>
    public void ChangeState(StateEnum _state)
    {
        if (Player.I.state == Player.StateEnum.Die)
        {
            _state = StateEnum.GameOver;
        }
        state = _state;
        m_pauseButton.SetActive(true);
        GameManager.I.ChangePostEffect(0);
        Player.I.animator.updateMode = AnimatorUpdateMode.Normal;
        switch (state)
        {
            case StateEnum.Game:
            case StateEnum.Loading:
                Time.timeScale = 1;
                break;
            case StateEnum.Pause:
                Time.timeScale = 0;
                break;
            case StateEnum.Inventory:
                m_pauseButton.SetActive(false);
                // The inventory slows time according to skill 12: level 0 gives 0.2, level 1 gives
                // 0.1 and level 3 gives 0.05. The pause button is hidden while it is open.
                Time.timeScale = 0.2f / (Player.I.status.skillNum[12] + 1);
                break;
            case StateEnum.ConfirmNextFloor:
                Time.timeScale = 0;
                break;
            case StateEnum.Event:
                Time.timeScale = 1f;

                break;
            // JumpWait uses a timeScale of 0.3 with the time post effect, and the player's
            // animator runs in unscaled time.
            case StateEnum.JumpWait:
                GameManager.I.ChangePostEffect((int)GameManager.PostEffectMode.Time);
                Time.timeScale = 0.3f;
                Player.I.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                break;
        }
    }
    /// <summary>
    /// After 0.5 real seconds, eases timeScale from its current value to 0 over one real second,
    /// then holds it at 0.
    /// </summary>
    IEnumerator EventTimeScale()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        float _timer = 1f;
        float _initTimeScalse = Time.timeScale;
        while (_timer > 0)
        {
            Time.timeScale = Mathf.Lerp(_initTimeScalse, 0f, 1 - _timer);
            _timer -= Time.unscaledDeltaTime;
            yield return null;
        }
        Time.timeScale = 0;
    }

    public void ConfirmNextFloor()
    {
        // The exit confirmation opens only during play, and it freezes time until the player
        // answers.
        if (state != StateEnum.Game)
            return;
        m_nextFloorWindow.SetActive(true);
        ChangeState(StateEnum.ConfirmNextFloor);

    }

    public void NoNextFloor()
    {
        SoundManager.I.PlaySE(SELabel.push);
        ChangeState(StateEnum.Game);
        m_nextFloorWindow.SetActive(false);
    }

    /// <summary>
    /// Confirming goes straight to StageClear; ChangeFloorNext closes the window later.
    /// </summary>
    public void YesNextFloor()
    {
        SoundManager.I.PlaySE(SELabel.push);
        StageClear();
    }
    public void StageClear()
    {
        battleLog.clearFloorNum++;
        // floorNum moves to changeFloorNum when a room has set one and otherwise goes up by one.
        // ChangeFloor then runs with the between-floor buttons.
        if (changeFloorNum < 0)
            floorNum += 1;
        else
            floorNum = changeFloorNum;
        StartCoroutine(ChangeFloor(true));
    }


    /// <summary>
    /// Localized goal text for the current clearType, used by the pause panel and by the message
    /// shown when a floor starts. Destroy and DestroyExit switch to the boss text on boss floors,
    /// and every scroll and Fixed type shares ClearRise. Every enum member has a case, so null is
    /// returned only for a value outside the enum.
    /// </summary>
    public string ClearTermsText()
    {
        switch (clearType)
        {
            case Maingame.ClearTypeEnum.Exit:         //Exitへ行く
                return LocalizationManager.I.GetLocalizedString("ClearExit");
            case Maingame.ClearTypeEnum.KeyExit:      //鍵でExit
                return LocalizationManager.I.GetLocalizedString("ClearKeyExit");
            case Maingame.ClearTypeEnum.Destroy:     //敵倒す
                if (m_isBossStage)
                {
                    return LocalizationManager.I.GetLocalizedString("ClearBossDestroy");
                }
                else
                {
                    return LocalizationManager.I.GetLocalizedString("ClearDestroy");
                }
            case Maingame.ClearTypeEnum.DestroyExit:    //倒してExit
                if (m_isBossStage)
                {
                    return LocalizationManager.I.GetLocalizedString("ClearBossDestroy");
                }
                else
                {
                    return LocalizationManager.I.GetLocalizedString("ClearDestroyExit");
                }
            case Maingame.ClearTypeEnum.Vertical:                 //ランダムな場所に毎回新しくねじれ縦長で上昇
            case Maingame.ClearTypeEnum.Horizontal:
            case Maingame.ClearTypeEnum.FixedUp:
            case Maingame.ClearTypeEnum.FixedDown:
            case Maingame.ClearTypeEnum.FixedLeft:
            case Maingame.ClearTypeEnum.FixedRight:
                return LocalizationManager.I.GetLocalizedString("ClearRise");
            case Maingame.ClearTypeEnum.VerticalInfinity:
                if (I.floorType == FloorType.DownInfinity)
                    return LocalizationManager.I.GetLocalizedString("ClearDownInfinity");
                return LocalizationManager.I.GetLocalizedString("ClearRiseInfinity");           //ずっと
            case Maingame.ClearTypeEnum.HorizontalInfinity:
                return LocalizationManager.I.GetLocalizedString("ClearSideInfinity");
            case Maingame.ClearTypeEnum.EnemyInfinity:
                return LocalizationManager.I.GetLocalizedString("ClearEnemyInfinity");
            case Maingame.ClearTypeEnum.EnemyAppear:
                return LocalizationManager.I.GetLocalizedString("ClearEnemyAppear");
            case Maingame.ClearTypeEnum.BossShooter:
                return LocalizationManager.I.GetLocalizedString("BossShooterDestroy");
        }
        return null;
    }

    /// <summary>
    /// ゲーム画面上部の目的地テキストの表示を更新する
    /// </summary>
    public void UpdateTargetText(bool _iskey = false)
    {
        // The goal text is hidden first and each case shows it again, so a clearType with no case
        // leaves it hidden.
        m_targetTextObj.SetActive(false);
        switch (clearType)
        {
            case ClearTypeEnum.Vertical:  //ランダムな場所に毎回新しくねじれ縦長で上昇
                m_targetTextObj.SetActive(true);
                // Remaining blocks to the target row: target y minus 18 minus the player's y in
                // blocks, with the sign set by wallDirection. Target 100, player y 1200 and
                // direction 1 give 100 - 18 - 20 = 62. F0 rounds the result to a whole number.
                string targetDistance = StringWidthConverter.ConvertToFullWidth(((m_riseRoom.m_targetYpos - 18 - Player.I.transform.position.y * m_riseRoom.wallDirection / 60).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.VerticalInfinity:         
                m_targetTextObj.SetActive(true);
                // Infinity floors show the score divided by 60, rounded.
                m_targetText.text = StringWidthConverter.ConvertToFullWidth((m_riseRoomInfinity.score / 60f).ToString("F0"));
                break;
            case ClearTypeEnum.FixedUp:
                m_targetTextObj.SetActive(true);
                targetDistance = StringWidthConverter.ConvertToFullWidth(((m_fixedStage.targetPos.y - 18 - (Player.I.transform.position.y / 60)).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.FixedDown:
                m_targetTextObj.SetActive(true);
                // Fixed floors use the stage's targetPos. The Down and Left forms negate the
                // target and add the player's position, so the number still falls as the player
                // moves in that direction.
                targetDistance = StringWidthConverter.ConvertToFullWidth(((-m_fixedStage.targetPos.y - 18 + (Player.I.transform.position.y / 60)).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.Horizontal:
                m_targetTextObj.SetActive(true);
                targetDistance = StringWidthConverter.ConvertToFullWidth(((m_sideRoom.m_targetXpos - 18 - Player.I.transform.position.x * m_sideRoom.wallDirection / 60).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.HorizontalInfinity:              //ずっと
                m_targetTextObj.SetActive(true);
                m_targetText.text = StringWidthConverter.ConvertToFullWidth((m_sideRoomInfinity.score / 60f).ToString("F0"));
                break;
            case ClearTypeEnum.FixedLeft:
                m_targetTextObj.SetActive(true);
                targetDistance = StringWidthConverter.ConvertToFullWidth(((-m_fixedStage.targetPos.x - 18 + (Player.I.transform.position.x / 60)).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.FixedRight:
                m_targetTextObj.SetActive(true);
                targetDistance = StringWidthConverter.ConvertToFullWidth(((m_fixedStage.targetPos.x - 18 - (Player.I.transform.position.x / 60)).ToString("F0")));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("TargetDistance"), targetDistance);
                break;
            case ClearTypeEnum.EnemyInfinity:
                m_targetTextObj.SetActive(true);
                m_targetText.text = StringWidthConverter.ConvertToFullWidth((m_enemyInfinity.score).ToString("F0"));
                break;
            case ClearTypeEnum.Destroy:     //敵倒す
                // Shows the remaining enemy count, or the boss text on boss floors.
                string _remainNum = StringWidthConverter.ConvertToFullWidth((EnemyManager.I.CheckEnemyNum()).ToString("F0"));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("RemainEnemy"), _remainNum);
                if (m_isBossStage)
                {
                    m_targetText.text = LocalizationManager.I.GetLocalizedString("ClearBossDestroy");
                }

                m_targetTextObj.SetActive(true);
                break;
            case ClearTypeEnum.DestroyExit:    //倒してExit
                // DestroyExit switches to the exit text once no enemies remain.
                if (EnemyManager.I.CheckEnemyNum() <= 0)
                {
                    m_targetText.text = LocalizationManager.I.GetLocalizedString("TakeExit");
                }
                else
                {
                    _remainNum = StringWidthConverter.ConvertToFullWidth((EnemyManager.I.CheckEnemyNum()).ToString("F0"));
                    m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("RemainEnemy"), _remainNum);
                    if (m_isBossStage)
                    {
                        m_targetText.text = LocalizationManager.I.GetLocalizedString("ClearBossDestroy");
                    }
                }

                m_targetTextObj.SetActive(true);
                break;
            case ClearTypeEnum.Exit:         //Exitへ行く
                m_targetTextObj.SetActive(true);
                m_targetText.text = LocalizationManager.I.GetLocalizedString("TakeExit");
                break;
            case ClearTypeEnum.KeyExit:      //鍵でExit
                // KeyExit shows the find-key text until a caller passes _iskey as true.
                if (_iskey)
                {
                    m_targetText.text = LocalizationManager.I.GetLocalizedString("TakeExit");
                }
                else
                {
                    m_targetText.text = LocalizationManager.I.GetLocalizedString("FindKey");
                }
                m_targetTextObj.SetActive(true);
                break;
            case ClearTypeEnum.EnemyAppear:	//敵↑を規定の数出す
                // EnemyAppear counts down from enemyAppearEndNum as enemies are defeated.
                _remainNum = StringWidthConverter.ConvertToFullWidth((EnemyManager.I.enemyAppearEndNum - EnemyManager.I.enemyAppearDestoroyNum).ToString("F0"));
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("RemainEnemy"), _remainNum);
                m_targetTextObj.SetActive(true);
                break;
            case ClearTypeEnum.BossShooter:
                m_targetText.text = string.Format(LocalizationManager.I.GetLocalizedString("BossShooterDestroy"));
                m_targetTextObj.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Recomputes the boss bar from all non-null boss parts. The fill is the total current HP,
    /// counting negative HP as 0, divided by the total max HP; two parts at 300/500 and -20/500
    /// give 300/1000 = 0.3. The red bar is shown at the same value and faded by
    /// BossHPBarIEnumerator, and a new call restarts that fade.
    /// </summary>
    public void UpdateBossHP(int _changeHp)
    {
        float _hpMax = 0;
        float NowHp = 0;
        for (int i = 0; i < m_boss.Length; i++)
        {
            if (m_boss[i] != null)
            {
                _hpMax += m_boss[i].status.HPMax;
                NowHp += Mathf.Max(m_boss[i].status.HP, 0);
            }
        }

        float _dispHp = NowHp;
        m_bossHpBar.fillAmount = _dispHp / _hpMax;

        m_bossHpBarRed.gameObject.SetActive(true);
        m_bossHpBarRed.fillAmount = _dispHp / _hpMax;
        m_bossHpBarRed.color = new Color(1, 1, 1, 1f);
        if (m_damageRedIEnumerator != null) StopCoroutine(m_damageRedIEnumerator); 
        m_damageRedIEnumerator = BossHPBarIEnumerator(_dispHp, _hpMax, NowHp);
        StartCoroutine(m_damageRedIEnumerator);
    }

    IEnumerator m_damageRedIEnumerator;

    /// <summary>
    /// Runs a 0.2-second real-time fill animation, then fades the red bar toward black and hides
    /// it. Each frame lerps from the bar's current color, so the fade speeds up as it goes. It uses
    /// scaled deltaTime, so it stalls while timeScale is 0.
    /// </summary>
    private IEnumerator BossHPBarIEnumerator(float _dispHP, float _HPMax, float _HP)
    {
        float _time = 0;
        float _endTime = 0.2f;
        while (_time < _endTime)
        {
            float _t = Mathf.Lerp(_dispHP / _HPMax, _HP / _HPMax, _time / _endTime);
            m_bossHpBar.fillAmount = _t;
            _time += Time.unscaledDeltaTime;
            yield return null;
        }
        m_bossHpBar.fillAmount = _HP / _HPMax;

        _time = 0f;
        _endTime = 1f;
        while (_time < _endTime)
        {
            m_bossHpBarRed.color = Color.Lerp(m_bossHpBarRed.color, new Color(0, 0, 0, 1f), _time / _endTime);
            _time += Time.deltaTime;
            yield return null;
        }
        m_bossHpBarRed.gameObject.SetActive(false);
        m_damageRedIEnumerator = null;
    }

    public bool CheckDark()
    {
        Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);
        // Returns true for the Water and Well wall types.
        switch (wallType)
        {
            case Wall.TypeEnum.Water:
            case Wall.TypeEnum.Well:
                return true;
        }

        return false;
    }

    public TrapManager.Type CheckWallTrapStageSettings(int _surface,int _x,int _y, int[][] _mapData,bool _isRise)
    {
        // Picks a trap for a block face. For every wall type, the face must be on a rising layout
        // or pass CheckWallSurface, or the result is Null. The stage's wall type then fills a
        // 50-slot table indexed by TrapManager.Type, and the index GetRandomIndex returns from it
        // is cast to TrapManager.Type.
        int[] _items = new int[50];           //今選択しているStageで設置できる地形オブジェクトの配置率
        switch (GameManager.I.StageNumToWallType(I.stageNum))
        {
            case Wall.TypeEnum.BaseNight:
                if (_isRise || CheckWallSurface(_surface, _x, _y, _mapData))
                {
                    _items[(int)TrapManager.Type.Needle0] = 10;
                    _items[(int)TrapManager.Type.NeedleDinamic0] = 10;
                }
                else
                {
                    return TrapManager.Type.Null;
                }
                        break;

            case Wall.TypeEnum.CastleNight:
                if (_isRise || CheckWallSurface(_surface, _x, _y, _mapData))
                {
                    _items[(int)TrapManager.Type.Needle0] = 10;
                    _items[(int)TrapManager.Type.Needle1] = 1;
                    _items[(int)TrapManager.Type.NeedleDinamic0] = 10;
                    _items[(int)TrapManager.Type.NeedleDinamic1] = 1;
                    // Castle stages add Terrace with a value of 100 on surfaces 1 and 3, against
                    // needle values of 1 and 10.
                    if (_surface == 1 || _surface == 3)
                        _items[(int)TrapManager.Type.Terrace] = 100;//天井or床
                }
                else {
                    return TrapManager.Type.Null;
                }
                        break;
            case Wall.TypeEnum.CastleSunset:
                if (_isRise || CheckWallSurface(_surface, _x, _y, _mapData))
                {
                    _items[(int)TrapManager.Type.Needle0] = 10;
                    _items[(int)TrapManager.Type.Needle1] = 1;
                    _items[(int)TrapManager.Type.NeedleDinamic0] = 10;
                    _items[(int)TrapManager.Type.NeedleDinamic1] = 1;
                    if (_surface == 1 || _surface == 3)
                        _items[(int)TrapManager.Type.Terrace] = 100;//天井or床
                }
                else
                {
                    return TrapManager.Type.Null;
                }
                break;
            case Wall.TypeEnum.Water:
                if (_isRise || CheckWallSurface(_surface, _x, _y, _mapData))
                {
                    _items[(int)TrapManager.Type.Needle0] = 10;
                    _items[(int)TrapManager.Type.Needle1] = 1;
                    _items[(int)TrapManager.Type.NeedleDinamic0] = 10;
                    _items[(int)TrapManager.Type.NeedleDinamic1] = 1;
                    // Water adds Air with a value of 100 on surface 0.
                    if (_surface == 0)
                        _items[(int)TrapManager.Type.Air] = 100;//天井or床
                }
                else
                {
                    return TrapManager.Type.Null;
                }
                break;
            default:
                if (_isRise || CheckWallSurface(_surface, _x, _y, _mapData))
                {
                    _items[(int)TrapManager.Type.Needle0] = 10;
                    _items[(int)TrapManager.Type.Needle1] = 5;
                    _items[(int)TrapManager.Type.NeedleDinamic0] = 10;
                    _items[(int)TrapManager.Type.NeedleDinamic1] = 5;
                }
                else
                {
                    return TrapManager.Type.Null;
                }
                break;
        }

        // Cave and Well have no case above, so they take the default needle values and also get
        // CreateLight on surface 0 and CreateLightSide on surfaces 1 and 3.
        if (_surface == 0)//天井or床
        {
            if (GameManager.I.StageNumToWallType(stageNum) == Wall.TypeEnum.Cave || GameManager.I.StageNumToWallType(stageNum) == Wall.TypeEnum.Well)
                _items[(int)TrapManager.Type.CreateLight] = 10;
        }
        if (_surface == 1 || _surface == 3)
        {
            if (GameManager.I.StageNumToWallType(stageNum) == Wall.TypeEnum.Cave || GameManager.I.StageNumToWallType(stageNum) == Wall.TypeEnum.Well)
                _items[(int)TrapManager.Type.CreateLightSide] = 10;
        }

        int __type = GameManager.I.GetRandomIndex(_items);
        return (TrapManager.Type)__type;
    }

    public bool CheckWallSurface(int _surface, int _x, int _y, int[][] _mapData)
    {
        // Face check for trap placement on the grid _mapData[x][y]. Surface 0 needs both
        // x-neighbours to be 0, surfaces 1 and 3 need both y-neighbours to be 0, and any other
        // surface passes. Neighbours are read without bounds checks, so callers must keep the
        // checked coordinate at least one cell inside the map.
        switch (_surface)
        {
            case 0://天井or床
                if (_mapData[_x - 1][_y] != 0 || _mapData[_x + 1][_y] != 0)
                    return false;
                break;
            case 1://右or左壁
            case 3:
                if (_mapData[_x][_y - 1] != 0 || _mapData[_x][_y + 1] != 0)
                    return false;
                break;
        }
        return true;
    }

    public float CheckWallTrapRndStageSettings(int _surface)
    {
        // Trap rate for a surface, growing with floorNum: 3 * floor + 10 for ceiling or floor, 1.5
        // * floor + 10 for side walls, 0.3 * floor + 1 for the center, and 10 for any other
        // surface. On floor 4 these are 22, 16 and 2.2. Stage 7 doubles the ceiling and floor rate
        // to 6 * floor + 20, which is 44 on floor 4.
        float _rnd = 10;
        switch (I.stageNum)
        {
            case 0:
                switch (_surface)
                {
                    case 0://天井or床
                        _rnd = (3 * I.floorNum + 10);
                        break;
                    case 1://右or左壁
                    case 3:
                        _rnd = (1.5f * I.floorNum + 10);
                        break;
                    case 2://中央
                        _rnd = (0.3f * I.floorNum + 1);
                        break;
                }
                break;
            case 1:
                switch (_surface)
                {
                    case 0://天井or床
                        _rnd = (3 * I.floorNum + 10);
                        break;
                    case 1://右or左壁
                    case 3:
                        _rnd = (1.5f * I.floorNum + 10);
                        break;
                    case 2://中央
                        _rnd = (0.3f * I.floorNum + 1);
                        break;
                }
                break;
            case 2:
                switch (_surface)
                {
                    case 0://天井or床
                        _rnd = (3 * I.floorNum + 10);
                        break;
                    case 1://右or左壁
                    case 3:
                        _rnd = (1.5f * I.floorNum + 10);
                        break;
                    case 2://中央
                        _rnd = (0.3f * I.floorNum + 1);
                        break;
                }
                break;
            case 7:
                switch (_surface)
                {
                    case 0://天井or床
                        _rnd = (6 * I.floorNum + 20);
                        break;
                    case 1://右or左壁
                    case 3:
                        _rnd = (1.5f * I.floorNum + 10);
                        break;
                    case 2://中央
                        _rnd = (0.3f * I.floorNum + 1);
                        break;
                }
                break;
            default:
                switch (_surface)
                {
                    case 0://天井or床
                        _rnd = (3 * I.floorNum + 10);
                        break;
                    case 1://右or左壁
                    case 3:
                        _rnd = (1.5f * I.floorNum + 10);
                        break;
                    case 2://中央
                        _rnd = (0.3f * I.floorNum + 1);
                        break;
                }
                break;
        }

        return _rnd;
    }

    public FloorType StageNumToFloorType()
    {
        // Floor type for the current floorNum. Stage numbers 99996 to 99999 map to the four
        // infinity types before any other check; other values above 99990 fall through to the
        // normal rules. The last floor is BossShooter on Mist stages and Fixd otherwise. Rebirth
        // runs use RandomRoom; BaseNight and Mist are Fixd throughout; BaseSnow starts with a
        // Right scroll floor; everything else is RandomRoom.
        if (stageNum > 99990)
        {
            switch (stageNum)
            {
                case 99996:
                    return FloorType.DownInfinity;
                case 99997:
                    return FloorType.EnemyInfinity;
                case 99998:
                    return FloorType.RightInfinity;
                case 99999:
                    return FloorType.UpInfinity;
            }
        }
        if (floorNum == ClearFloorNum - 1)
        {
            Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);
            if(wallType== Wall.TypeEnum.Mist) 
                return FloorType.BossShooter;
            return FloorType.Fixd;
        }
        else if (rebirthNum > 0)
        {
            return FloorType.RandomRoom;
        }
        else
        {
            Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);
            switch (wallType)
            {
                case Wall.TypeEnum.BaseNight:
                    return FloorType.Fixd;
                case Wall.TypeEnum.BaseSnow:
                    switch (floorNum)
                    {
                        case 0:
                            return FloorType.Right;
                        default:
                            return FloorType.RandomRoom;
                    }
                case Wall.TypeEnum.Mist:
                    return FloorType.Fixd;
            }
        }
        return FloorType.RandomRoom;
    }

    /// <summary>
    /// どのステージの何番目をモデルにするのかを受け取りモデル名を返す
    /// </summary>
    private string StageNumToFixdStageNum()
    {
        // Layout name for Fixd floors. BaseNight floors 0 to 5 give 0_0 to 0_5 and floor 6 gives
        // 1. Castle, snow, cave and wind stages name only their last floor. Mist and Water add
        // floorNum to the name, for example Mist_3. Every other case gives 0.
        Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);
        switch (wallType)
        {
            case Wall.TypeEnum.BaseNight:
                switch (floorNum)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        return "0_" + (floorNum).ToString();
                    case 6:
                        return "1";
                }
                break;
            case Wall.TypeEnum.CastleNight:
                if (floorNum == ClearFloorNum - 1)
                    return "10";
                break;
            case Wall.TypeEnum.CastleSunset:
                if (floorNum == ClearFloorNum - 1)
                    return "20";
                break;
            case Wall.TypeEnum.BaseSnow:
                if (floorNum == ClearFloorNum - 1)
                    return "30";
                break;
            case Wall.TypeEnum.Cave:
                if (floorNum == ClearFloorNum - 1)
                    return "40";
                break;
            case Wall.TypeEnum.Wind:
                if (floorNum == ClearFloorNum - 1)
                    return "50";
                break;
            case Wall.TypeEnum.Mist:
                return "Mist_" + floorNum.ToString();
            case Wall.TypeEnum.Water:
                return "7_" + floorNum.ToString();
        }
        return "0";
    }

    public float CameraScrolllSpeed()
    {
        // Scroll speed by wall type: 30 for BaseNight, 200 for Mist and 100 otherwise.
        Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);
        switch (wallType)
        {
            case Wall.TypeEnum.BaseNight:
                return 30;
            case Wall.TypeEnum.Mist:
                return 200;
            default:
                return 100;
        }
    }
    

    public int StageNumToRoomSize(int _stageNum)
    {
        int[] _itemList = { 3, 3, 2, 2, 1 };
        GameManager.I.GetRandomIndex(_itemList);

        // Room size grows with stage and floor as floor(stage / 2 + floor / 4); stage 3, floor 5
        // gives floor(1.5 + 1.25) = 2.
        return Mathf.FloorToInt(_stageNum / 2f + floorNum / 4f);
    }

    public void SetJunge(bool _isDebug)
    {
        // Fills isJudge and isCurse with 15 entries each. Debug runs get default arrays, all Judge
        // and uncursed, and return early. Otherwise the stageNum switch sets the final tables:
        // stage 0 gets the defaults, stage 1 gets Random in its first eight slots, and other
        // stages get UnJudge there; in both fixed tables those first eight slots are cursed.
        if (_isDebug)
        {
            isJudge = new JudgeEnum[15];
            isCurse = new bool[15];
            return;
        }
        else if(rebirthNum>0){
            isJudge = new JudgeEnum[15] {JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge,
                            JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge,JudgeEnum.Judge, JudgeEnum.Judge,
                            JudgeEnum.Judge, JudgeEnum.Judge, JudgeEnum.Judge,JudgeEnum.Judge, JudgeEnum.Judge };
            isCurse = new bool[15] {true, true, true, true, true,
                            true, true, true, false, false,
                            false, false, false, false, false };
        }

        switch (stageNum)
        {
            case 0://チュートリアル
                isJudge = new JudgeEnum[15];
                isCurse = new bool[15];

                break;
            case 1://おまけ難易度ランダム
                isCurse = new bool[15] {true, true, true, true, true,
                            true, true, true, false, false,
                            false, false, false, false, false };
                isJudge = new JudgeEnum[15] {JudgeEnum.Random, JudgeEnum.Random, JudgeEnum.Random, JudgeEnum.Random, JudgeEnum.Random,
                            JudgeEnum.Random, JudgeEnum.Random, JudgeEnum.Random,JudgeEnum.Judge, JudgeEnum.Judge,
                            JudgeEnum.Judge, JudgeEnum.Judge, JudgeEnum.Judge,JudgeEnum.Judge, JudgeEnum.Judge };
                break;
            default:
                isCurse = new bool[15] {true, true, true, true, true,
                            true, true, true, false, false,
                            false, false, false, false, false };
                isJudge = new JudgeEnum[15] {JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge,
                            JudgeEnum.UnJudge, JudgeEnum.UnJudge, JudgeEnum.UnJudge,JudgeEnum.Judge, JudgeEnum.Judge,
                            JudgeEnum.Judge, JudgeEnum.Judge, JudgeEnum.Judge,JudgeEnum.Judge, JudgeEnum.Judge };
                break;
        }
    }

    public TimeAttack.TimeAttackTypeEnum GetTimeAttackType()
    {
        return TimeAttack.TimeAttackTypeEnum.None;
    }




    /// <summary>
    /// Enemy level for spawns. The tutorial always gives 0. Infinity stages scale with the room's
    /// score, between a tenth and a fifth of it. EnemyInfinity instead uses m_timer, giving a range
    /// from timer/20 to timer/10 inclusive, so a timer of 100 gives 5 to 10.
    /// </summary>
    public int GetEnemyLV()
    {
        if (I.isTutorial)
            return 0;

        switch (stageNum)
        {
            case 99996:
            case 99999:
                return Mathf.RoundToInt(UnityEngine.Random.Range(RiseRoomInfinity.I.score / 10, (RiseRoomInfinity.I.score / 5)));
            case 99997:
                return Random.Range(Mathf.FloorToInt(EnemyInfinity.I.m_timer / 20f), Mathf.FloorToInt(EnemyInfinity.I.m_timer / 10f)+1);
            case 99998:
                return Mathf.RoundToInt(UnityEngine.Random.Range(SideRoomInfinity.I.score / 10, (SideRoomInfinity.I.score / 5)));

            // Normal stages: Random.Range with integer bounds excludes the maximum, so floor 4 on
            // stage 2 gives 6 or 7. The roll is multiplied by rebirth + 1 and rebirth * 10 is
            // added, which gives 22 or 24 on rebirth 1. When both bounds are equal, as on floor 0,
            // the roll is just stageNum.
            default:
                //開放回数x階数x世界数x繰り返しの数
                return ((Random.Range(floorNum+stageNum, Mathf.RoundToInt(floorNum*1.5f)+ stageNum)) * (I.rebirthNum+1))+I.rebirthNum*10;
        }
    }


    /// <summary>
    /// 床の名前を算出
    /// </summary>
    public string FloorNumToFloorName()
    {
        string _floorName = "Ｘ―∟∥|＼☡〉□△▽";

        Wall.TypeEnum wallType = GameManager.I.StageNumToWallType(stageNum);

        return _floorName;
        
    }


}
