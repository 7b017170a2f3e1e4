/*
 * Runs the hub scene between missions, where a player character walks and charge-jumps among
 * facility objects laid out along the x axis while the camera follows. Start loads saved money,
 * item lists, scores and rebirth settings into the shared Inventory, Player and GameManager
 * singletons. It then sorts the facilities by x, so Update, PushShotCut and the end wall can treat
 * array order as left-to-right order. Each frame, Update moves the camera, starts the StartTame
 * coroutine on a left-side press, refreshes the two shortcut labels, and requests stage select
 * once the player falls below y -100. The Open methods play a push sound and set state; the
 * jump-start path in Update runs only while state is MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    static MainMenu m_I;
    [SerializeField] TextMeshProUGUI m_riseInfinityScore;
    [SerializeField] TextMeshProUGUI m_sideInfinityScore;
    [SerializeField] TextMeshProUGUI m_posNum;
    [SerializeField] TextMeshProUGUI m_houseNum;
    [SerializeField] Player m_player;
    [SerializeField] Log m_log;
    [SerializeField] CharaEnhance m_charaEnhance;
    [SerializeField] SelectCharactor m_selectCharactor;
    [SerializeField] SetRebirth m_setRebirth;
    /// <summary>
    /// Screen pixel size captured in Start. It rescales WorldToScreenPoint results, which the code
    /// treats as 480x270 coordinates, into real screen pixels.
    /// </summary>
    Vector2 m_screenSize;
    public Button m_facilittyButton;

    /// <summary>
    /// When false, Update does only the fall check and skips camera, input, shortcut and minimap
    /// work.
    /// </summary>
    public bool isCameraMove;
    /// <summary>
    /// Set once the fall below y -100 has requested the stage-select screen, so the request and
    /// sound happen only once.
    /// </summary>
    public bool isDecide;
    public StateEnum state;

    public MainMenuFacility[] m_facilityObj;

    /// <summary>
    /// Indices into the x-sorted facility array, set by InitFacilityObj. They mark the first and
    /// last facility with isSelect set.
    /// </summary>
    int m_facilityObjLeftNum;
    int m_facilityObjRightNum;

    public BoxCollider2D m_endWall;
    [SerializeField] GameObject m_shortCutLeft;
    [SerializeField] GameObject m_shortCutRight;
    [SerializeField] TextMeshProUGUI m_shortCutLeftName;
    [SerializeField] TextMeshProUGUI m_shortCutRightName;
    [SerializeField] Camera m_menuMinimapCamera;
    [SerializeField] TextMeshProUGUI m_lvDebugText;
    [SerializeField] CheckScreenTouch m_checkScreenTouch;

    /// <summary>
    /// Selected rebirth level. ChangeRebirthNum keeps it within 0..rebirthNumMax and saves it on
    /// every change.
    /// </summary>
    public int rebirthNum;
    public int rebirthNumMax;
    public Text m_rebirthNumText;

    [SerializeField] GameObject m_villageNull;
    [SerializeField] TextMeshProUGUI m_villageNumText;

    public GameObject ground;

    public GameObject debugObj;

    public enum StateEnum
    {
        MainMenu, Pos, House, Judgement, ReinForce, ToolShop,Log,CharaEnhance,SelcetChara,Rebirth, BuildUp, CharaStatus
    }

    private void Awake()
    {
        m_I = this;
        GameManager.I.ChangeSkybox(1);
    }

    public static MainMenu I
    {
        get
        {
            // The comparison uses UnityEngine.Object's bool conversion, so it is true for a
            // destroyed instance as well as for null. The search then needs an object with exactly
            // this instantiated-prefab name.
            if (m_I == false)
            {
                m_I = GameObject.Find("MainMenu(Clone)").GetComponent<MainMenu>();
            }
            return m_I;
        }
    }

    // Start is called before the first frame update
	void Start()
    {
        debugObj.SetActive(false);
        // Overwrites the saved isUseChara value with 3 on every entry to the menu;
        // DebugAllCharacters writes 31 to the same key.
        ES3.Save("isUseChara", 3);
        ES3.Save("floorNum", -1);//フィールドを初期化せにゃいかんぞ
        // Saved infinity records are divided by 60 and shown with two decimals in full-width
        // digits. For example, a saved 7530 shows as 125.50.
        m_riseInfinityScore.text = StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logRiseInfinity0", 0) / 60.0f).ToString("F2"));
        m_sideInfinityScore.text = StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logRightInfinity0", 0) / 60.0f).ToString("F2"));
        m_player.Init(GameManager.I.useChara, false);
        // Shows used over capacity, such as 12／30, with both numbers converted to full-width
        // digits.
        m_posNum.text = StringWidthConverter.ConvertToFullWidth(Inventory.I.CheckPosNum().ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(Player.I.status.InventorySize.ToString());
        m_houseNum.text = StringWidthConverter.ConvertToFullWidth(Inventory.I.CheckHouseNum().ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(Inventory.I.houseSize.ToString());
        m_screenSize = new Vector2(Screen.width, Screen.height);
        // Resets the shared camera dead zone before the first camera snap below; MoveCamera
        // rewrites it every frame afterwards.
        Maingame.CAMERA_THRETHOLD = new Vector2(128.0f, 72.0f);
        // isDieStart places the player at y 300 instead of 100, at the same x.
        if (GameManager.I.isDieStart)
        {
            m_player.transform.position = new Vector3(-775, 300, 0);
        }else
        {
            m_player.transform.position = new Vector3(-775, 100, 0);
        }
        // Snaps the camera with zero duration to a point CAMERA_THRETHOLD.y (72) above the player.
        CameraController.I.Move((Vector2)m_player.transform.position + new Vector2(0, Maingame.CAMERA_THRETHOLD.y), 0.0f);
        Inventory.I.money = ES3.Load<long>("money", 0);
        Inventory.I.UpdateMoney(0);
        Inventory.I.m_moneyWindow.SetActive(true);
        Inventory.I.mainGameUI.SetActive(true);
        // itemList and posItemList are each built as a new list from LoadPosItem.
        Inventory.I.itemList = new List<ItemStatus>(Inventory.I.LoadPosItem());
        Inventory.I.m_itemListWindow.SetActive(false);
        Inventory.I.m_inventoryIcon[0].SetActive(true);
        Inventory.I.m_inventoryIcon[1].SetActive(false);
        Inventory.I.inventorySize = Player.I.status.InventorySize;
        Inventory.I.UpdateItemNumText();
        StartCoroutine(FarObjManager.I.Init(new Vector2(0, 10), -20.0f, 20.0f, Maingame.FloorType.RandomRoom, Wall.TypeEnum.BaseNight));
        m_log.gameObject.SetActive(false);
        m_charaEnhance.gameObject.SetActive(false);
        m_selectCharactor.gameObject.SetActive(false);
        m_setRebirth.gameObject.SetActive(false);
        Inventory.I.state = Inventory.StateEnum.Maingame;
        Inventory.I.m_subWeponWindow.SetActive(false);
        Inventory.I.CheckSubweponMoneyWindow();
        state = StateEnum.MainMenu;
        isCameraMove = true;
        isDecide = false;
        GameManager.I.isBossDebug = false;
        GameManager.I.lvDebug = 0;
        m_lvDebugText.text = "0";
        rebirthNum = ES3.Load("SelectStageRebirthNum", 0);
        rebirthNumMax = ES3.Load("SelectStageRebirthNumMax", 1);
        // A zero change still clamps the loaded value against the loaded maximum, applies the
        // matching post effect, saves the value and copies it into passNum.
        ChangeRebirthNum(0);
        // Must run before the first Update, which indexes the array with the left and right
        // indices set here.
        InitFacilityObj();
        int villageItemNum = ES3.Load("villageItemNum", 0);
        ChangeVillageNum(villageItemNum);
        Inventory.I.posItemList = new List<ItemStatus>(Inventory.I.LoadPosItem());
        Inventory.I.houseItemList = new List<ItemStatus>(Inventory.I.LoadHouseItem());
        Tutorial.I.StartTutorial(GameManager.ScreenEnum.MainMenu);
        // The default of -1 means no stage cleared. Reaching MAXSTAGE adds the rebirth tutorial
        // after the normal one.
        if (ES3.Load("ClearStageNum",-1) >= GameManager.MAXSTAGE)
        {
            Tutorial.I.StartTutorial(GameManager.ScreenEnum.MainMenu,Tutorial.SpecialTutorialEnum.Rebirth);
        }
    }

    void InitFacilityObj()
    {
        // Each facility is initialised before its isSelect and type are read below.
        for (int i = 0; i < m_facilityObj.Length; i++)
        {
            m_facilityObj[i].Init();
        }
        // Bubble sort by world x, ascending, repeating passes until one makes no swap. For
        // example, x values 300, -100, 50 become -100, 50, 300 after the first pass, and the
        // second pass makes no swap and stops.
        bool isNotSort = true;
        while (isNotSort)
        {
            isNotSort = false;
            for (int i = 0; i < m_facilityObj.Length - 1; i++)
            {
                if (m_facilityObj[i].transform.position.x > m_facilityObj[i + 1].transform.position.x)
                {
                    MainMenuFacility buff = m_facilityObj[i];
                    m_facilityObj[i] = m_facilityObj[i + 1];
                    m_facilityObj[i + 1] = buff;
                    isNotSort = true;
                }
            }
        }
        // The left index is the first selectable facility and the right index the last one. The
        // left index stays -1 if none is selectable.
        m_facilityObjLeftNum = -1;
        for (int i = 0; i < m_facilityObj.Length; i++)
        {
            if (m_facilityObj[i].isSelect && m_facilityObjLeftNum < 0)
            {
                m_facilityObjLeftNum = i;
            }
            if (m_facilityObj[i].isSelect)
            {
                m_facilityObjRightNum = i;
            }
        }
        // The wall goes past the last selectable facility or past any SideInfinity facility lying
        // further right, whichever comes later in x order.
        int rightNum = m_facilityObjRightNum;
        for (int i = 0; i < m_facilityObj.Length; i++)
        {
            if (m_facilityObj[i].type == MainMenuFacility.TypeEnum.SideInfinity && i > m_facilityObjRightNum)
            {
                rightNum = i;
            }
        }
        // Places the wall 350 units right of that facility, at y 0. For example, a SideInfinity
        // facility at x 1400 puts the wall at 1750.
        m_endWall.transform.position = new Vector3(m_facilityObj[rightNum].transform.position.x + 350.0f, 0, 0);
    }

    /// <summary>
    /// Each Open method is an entry point for a facility. Any state other than MainMenu stops
    /// Update from starting jumps.
    /// </summary>
    public void OpenHouse()
    {
        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.OpenHouse();
        state = StateEnum.House;
    }

    public void OpenPos()
    {
        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.OpenPos();
        state = StateEnum.Pos;
    }

    public void OpenJudgement()
    {
        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.OpenJudgement();
        state = StateEnum.Judgement;
    }

    public void OpenReinForce()
    {
        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.OpenReinForce();
        state = StateEnum.ReinForce;
    }

    public void OpenToolShop()
    {
        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.OpenToolShop();
        state = StateEnum.ToolShop;
    }

    public void OpenLog()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_log.gameObject.SetActive(true);
        m_log.Init();
        state = StateEnum.Log;
    }

    public void OpenCharaEnhance()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_charaEnhance.gameObject.SetActive(true);
        state = StateEnum.CharaEnhance;
    }

    public void OpenSelectChara()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_selectCharactor.gameObject.SetActive(true);
        state = StateEnum.SelcetChara;
    }

    public void OpenRebirth()
    {
        SoundManager.I.PlaySE(SELabel.push);
        m_setRebirth.gameObject.SetActive(true);
        state = StateEnum.Rebirth;
    }

    public void OpenBuildUp()
    {
        SoundManager.I.PlaySE(SELabel.push);
        // Shows no panel and only records the BuildUp state.
        state = StateEnum.BuildUp;
    }

    /// <summary>
    /// Incremented at the start of each StartTame run.
    /// </summary>
    public int jumpCount;

    /// <summary>
    /// Charge-jump coroutine. It runs while the jump button is held, adding unscaled time to
    /// Player.m_tameTimer. Below tameTime it spawns wait effects; past tameTime it fires a one-time
    /// completion effect, silhouette, sound and isTame, then repeats effects. On release it
    /// restores visuals and time scale, fires the jump, and clears startTameIEnumerator so Update
    /// may start the next charge.
    /// </summary>
    public IEnumerator StartTame()
    {
        jumpCount++;
        Player.I.isLastSelectJump = true;

        GameManager.I.ChangePostEffect(1);

        // In jump-wait mode, charging waits until a jump is available and then slows the game to
        // 0.3 for the duration of the charge.
        if (GameManager.ISJUMPWAIT)
        {
            while (Player.I.status.jumpNum <= 0)
            {
                yield return null;
            }
            Time.timeScale = 0.3f;
        }
        Player.I.isTame = false;
        bool tameComplete = false;
        int count = 0;
        float tameTime = Player.I.status.tameTime;
        float seTimer = -1;
        while (JoyStickInput.I.IsPushJumpButton())
        {
            // Update resets the timer to 0 before starting this coroutine, so no wait effect
            // spawns at count 0; the first one comes at count 15. A timer exactly equal to
            // tameTime matches neither branch.
            if (Player.I.m_tameTimer < tameTime && Player.I.m_tameTimer > 0)
            {
                if (count % 15 == 0)
                {
                    EffectManager.I.StartEffect(EffectManager.effectType.TameWait, Player.I.transform.position, Vector3.one * Random.Range(0.5f, 1.0f), Random.Range(0, 360), true, Player.I.transform);
                }
            }
            else if (Player.I.m_tameTimer > tameTime)
            {
                if (tameComplete == false)
                {
                    EffectManager.I.StartEffect(EffectManager.effectType.EnemyKill, Player.I.transform.position - Vector3.forward * 10, Vector3.one * 1.5f, 90, true, Player.I.transform);
                    tameComplete = true;
                    GameManager.I.Silhouette(new Color(1, 1, 1, 1), new Color(1, 1, 1, 1), new Color(0, 0, 0, 1), new Color(0.2f, 0.2f, 0.2f, 1), new Color(0, 0, 0, 0));
                    Player.I.isTame = true;
                    SoundManager.I.PlaySE(SELabel.tameComplete);
                }
                // After full charge, an extra effect spawns every 10 frames around the player.
                if (count % 10 == 0)
                {
                    EffectManager.I.StartEffect(EffectManager.effectType.EnemyKill, Player.I.transform.position + Vector3.forward * 10, Vector3.one * Random.Range(0.5f, 1.0f), 90 + Random.Range(-30f, 30f), true, Player.I.transform);
                }
            }
            count++;
            // Unscaled time keeps the charge speed unaffected by the 0.3 time scale.
            Player.I.m_tameTimer += Time.unscaledDeltaTime;
            // If jumps run out mid-charge in jump-wait mode, the coroutine restores time and the
            // gray silhouette, clears the handle and exits without jumping. It does not reset
            // m_tameTimer.
            if (GameManager.ISJUMPWAIT && Player.I.status.jumpNum <= 0)
            {
                Time.timeScale = 1.0f;
                startTameIEnumerator = null;
                GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1));
                yield break;
            }
            // seTimer starts at -1, so the sound plays on the first frame and then every 0.3
            // unscaled seconds. The extra argument is the charge ratio capped at 1; for example,
            // timer 0.6 with tameTime 1.2 gives 0.5.
            if (seTimer < 0)
            {
                SoundManager.I.PlaySE(SELabel.tame, Mathf.Min(Player.I.m_tameTimer / tameTime, 1.0f));
                seTimer = 0.3f;
            }
            seTimer -= Time.unscaledDeltaTime;
            yield return null;
        }
        GameManager.I.Silhouette(new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.5f, 0.5f, 0.5f, 1));
        // Restores post effect 0 when rebirthNum is zero and 3 otherwise, matching
        // ChangeRebirthNum.
        if (rebirthNum == 0)
        {
            GameManager.I.ChangePostEffect(0);
        }
        else
        {
            GameManager.I.ChangePostEffect(3);
        }
        if (GameManager.ISJUMPWAIT){
            Time.timeScale = 1;
        }
        Player.I.isTame = false;
        // A full charge jumps with the third argument true, aimed from the player's screen point
        // to the mouse, or along the joystick beyond a 0.2 dead zone. A partial charge jumps only
        // in jump-wait mode, because otherwise Update already jumped with power 1 when the press
        // began.
        if (Player.I.m_tameTimer > tameTime)
        {
            Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            // Rescales from 480x270 coordinates to the real screen. For example, x 240 on a
            // 1920-wide screen becomes 960.
            screenPoint = new Vector2(screenPoint.x / 480 * m_screenSize.x, screenPoint.y / 270 * m_screenSize.y);
            if (GameManager.ISMOUSEINPUT)
            {
                Player.I.Jump(touchPos - screenPoint, Player.I.m_tameTimer, true); 
            }else if(Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2f)
            {
                Player.I.Jump(JoyStickInput.I.joyStickVector, Player.I.m_tameTimer, true);
            }
        }
        else
        {
            if (GameManager.ISJUMPWAIT)
            {
                Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
                screenPoint = new Vector2(screenPoint.x / 480 * m_screenSize.x, screenPoint.y / 270 * m_screenSize.y);
                if (GameManager.ISMOUSEINPUT)
                {
                    Player.I.Jump(touchPos - screenPoint, Player.I.m_tameTimer);
                }
                else if (Mathf.Abs(JoyStickInput.I.joyStickVector.magnitude) > 0.2f)
                {
                    Player.I.Jump(JoyStickInput.I.joyStickVector, Player.I.m_tameTimer);
                }
            }
        }
        Player.I.m_tameTimer = 0f;
        // Clearing the handle lets the next press in Update start a new charge.
        startTameIEnumerator = null;
    }

    /// <summary>
    /// The running charge coroutine, or null; Update starts a new one only when it is null.
    /// </summary>
    public IEnumerator startTameIEnumerator;

    // Update is called once per frame
	void Update()
    {
        // Runs even when isCameraMove is false, so a fall always leads to stage select.
        if (Player.I.transform.position.y < -100 && isDecide == false)
        {
            GameManager.I.ScreenChange(GameManager.ScreenEnum.StageSelect);
            SoundManager.I.PlaySE(SELabel.push);
            isDecide = true;
        }
        if (isCameraMove == false)
        {
            return;
        }
        MoveCamera();
        // In jump-wait mode with no charge running, any leftover slow time is reset to 1.
        if (GameManager.ISJUMPWAIT)
        {
            if(startTameIEnumerator == null)
            {
                if(Time.timeScale != 1)
                {
                    Time.timeScale = 1;
                }
            }
        }
        // Jump input needs MainMenu state, mouse input mode and at least one jump left. The early
        // returns also skip the shortcut and minimap updates for the rest of this frame.
        if (m_checkScreenTouch.isTouchLeft)
        {
            if (state != StateEnum.MainMenu || !GameManager.ISMOUSEINPUT)
            {
                return;
            }
            if (Player.I.status.jumpNum <= 0)
            {
                return;
            }
            Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
            screenPoint = new Vector2(screenPoint.x / 480 * m_screenSize.x, screenPoint.y / 270 * m_screenSize.y);
            if (Input.GetMouseButton(0))
            {
                if (startTameIEnumerator == null)
                {
                    // Without jump-wait mode, a press jumps immediately with power 1. The
                    // coroutine then only adds a charged jump if the button is held past tameTime.
                    if (GameManager.ISJUMPWAIT == false)
                    {
                        Player.I.Jump(touchPos - screenPoint, 1.0f);
                    }
                    Player.I.m_tameTimer = 0;
                    startTameIEnumerator = StartTame();
                    StartCoroutine(startTameIEnumerator);
                }
            }
        }

        // The left shortcut hides when the player is left of the first facility, or when the
        // leftmost selectable facility has isOn set.
        if (m_facilityObj[0].transform.position.x > m_player.transform.position.x || m_facilityObj[m_facilityObjLeftNum].isOn)
        {
            m_shortCutLeft.SetActive(false);
        }
        else
        {
            m_shortCutLeft.SetActive(true);
        }
        if (m_facilityObj[m_facilityObjRightNum].transform.position.x < m_player.transform.position.x || m_facilityObj[m_facilityObjRightNum].isOn)
        {
            m_shortCutRight.SetActive(false);
        }
        else
        {
            m_shortCutRight.SetActive(true);
        }

        // Scans from the left and stops at the first facility at or right of the player. It keeps
        // the last selectable facility without isOn. For example, facilities at x -500, 0 and 400,
        // with the player at 200 and the middle one isOn, give index 0. If none is found, the
        // label keeps its previous text.
        int buff = -1;
        for (int i = 0; i < m_facilityObj.Length; i++)
        {
            if (m_facilityObj[i].transform.position.x >= m_player.transform.position.x)
            {
                break;
            }
            if (m_facilityObj[i].isOn == true || m_facilityObj[i].isSelect == false)
            {
                continue;
            }
            buff = i;
        }
        if (buff >= 0)
        {
            string nameKey = FacilityTypeToNameKey(m_facilityObj[buff].type);
            m_shortCutLeftName.text = LocalizationManager.I.GetLocalizedString(nameKey);
        }

        // Mirror scan from the right; it finds the nearest selectable facility beyond the player.
        buff = -1;
        for (int i = m_facilityObj.Length - 1; i >= 0; i--)
        {
            if (m_facilityObj[i].transform.position.x <= m_player.transform.position.x)
            {
                break;
            }
            if (m_facilityObj[i].isOn == true || m_facilityObj[i].isSelect == false)
            {
                continue;
            }
            buff = i;
        }
        if (buff >= 0)
        {
            string nameKey = FacilityTypeToNameKey(m_facilityObj[buff].type);
            m_shortCutRightName.text = LocalizationManager.I.GetLocalizedString(nameKey);
        }

        // The minimap camera follows the main camera with x clamped to -600..1500, y at least 150,
        // and z fixed at -1000. For example, main camera (2000, 100) gives (1500, 150, -1000).
        m_menuMinimapCamera.transform.position = new Vector3(Mathf.Max(Mathf.Min(Camera.main.transform.position.x, 1500), -600), Mathf.Max(Camera.main.transform.position.y, 150), -1000);
    }

    /// <summary>
    /// Despite the names, playerPos starts as the camera's position, and cameraPos is a lead point:
    /// the player position plus twice one frame of velocity scaled by GameManager's timeScale.
    /// Within the dead zone the camera is moved to its own position. Beyond it on an axis, the
    /// camera trails the lead point at exactly the threshold distance on that axis.
    /// </summary>
    private void MoveCamera()
    {
        Vector2 playerPos = CameraController.I.transform.position;
        Vector2 cameraPos = Player.I.transform.position + (Vector3)Player.I.rigbody.velocity * Time.deltaTime * GameManager.I.timeScale * 2;
        float bottom = 111;
        float top = 1300;
        // With a nonzero cameraMoveVector, the dead zone widens to 188 by 92, and the camera
        // drifts toward the player plus that offset. The lerp factor dt*100/distance gives a step
        // of about 100*dt units; for example, distance 500 at dt 0.02 gives t 0.004, a 2-unit
        // step.
        if (Player.I.cameraMoveVector == Vector2.zero)
        {
            Maingame.CAMERA_THRETHOLD = new Vector2(128.0f, 72.0f);
        }
        else
        {
            Maingame.CAMERA_THRETHOLD = new Vector2(128 + 60.0f, 72.0f + 20);
            playerPos = Vector2.Lerp((Vector2)CameraController.I.transform.position, (Vector2)Player.I.transform.position + Player.I.cameraMoveVector, Time.unscaledDeltaTime * 100 / Vector2.Distance((Vector2)CameraController.I.transform.position, (Vector2)Player.I.transform.position + Player.I.cameraMoveVector));
        }
        bool isMoveOverThrethold = Mathf.Abs(playerPos.x - cameraPos.x) > Maingame.CAMERA_THRETHOLD.x;
        bool isMoveOverThrethold_2 = Mathf.Abs(playerPos.y - cameraPos.y) > Maingame.CAMERA_THRETHOLD.y;
        bool isMoveOverY = (playerPos.y > top || playerPos.y < bottom);

        // When both axes exceed the threshold, the trailing y is clamped to 111..1300.
        if (isMoveOverThrethold && isMoveOverThrethold_2)
        {
            float cameraThreOfEnd_Y = cameraPos.y + Maingame.CAMERA_THRETHOLD.y * Mathf.Sign(playerPos.y - cameraPos.y);
            CameraController.I.Move(new Vector2(cameraPos.x + Maingame.CAMERA_THRETHOLD.x * Mathf.Sign(playerPos.x - cameraPos.x), Mathf.Min(Mathf.Max(bottom, cameraThreOfEnd_Y), top)), 0.0f);
        }
        else if (isMoveOverThrethold)
        {
            // Only x exceeds the threshold, so the camera keeps its own y.
            CameraController.I.Move(new Vector2(cameraPos.x + Maingame.CAMERA_THRETHOLD.x * Mathf.Sign(playerPos.x - cameraPos.x), playerPos.y), 0.0f);
        }
        else if (isMoveOverThrethold_2)
        {
            // Only y exceeds the threshold. This y is not clamped here; the isMoveOverY check
            // below handles the range.
            float cameraThreOfEnd_Y = cameraPos.y + Maingame.CAMERA_THRETHOLD.y * Mathf.Sign(playerPos.y - cameraPos.y);
            CameraController.I.Move(new Vector2(playerPos.x, cameraThreOfEnd_Y), 0.0f);
        }
        else
        {
            CameraController.I.Move(new Vector2(playerPos.x, playerPos.y), 0.0f);
        }
        // When the camera's y lies outside 111..1300, a further Move is issued with that y clamped
        // into range.
        if (isMoveOverY)
        {
            CameraController.I.Move(new Vector2(playerPos.x, Mathf.Min(Mathf.Max(bottom, playerPos.y), top)), 0.0f);
        }
    }

    /// <summary>
    /// Runs the same nearest-facility search as Update's shortcut labels. It teleports the player
    /// to the found facility's x at y 70 and snaps the camera CAMERA_THRETHOLD.y above the player.
    /// Nothing happens when no facility qualifies.
    /// </summary>
    public void PushShotCut(bool _isLeft)
    {
        int buff = 0;
        if (_isLeft)
        {
            buff = -1;
            for (int i = 0; i < m_facilityObj.Length; i++)
            {
                if (m_facilityObj[i].transform.position.x >= m_player.transform.position.x)
                {
                    break;
                }
                if (m_facilityObj[i].isOn == true || m_facilityObj[i].isSelect == false)
                {
                    continue;
                }
                buff = i;
            }
        }
        else
        {
            buff = -1;
            for (int i = m_facilityObj.Length - 1; i >= 0; i--)
            {
                if (m_facilityObj[i].transform.position.x <= m_player.transform.position.x)
                {
                    break;
                }
                if (m_facilityObj[i].isOn == true || m_facilityObj[i].isSelect == false)
                {
                    continue;
                }
                buff = i;
            }

        }
        if (buff >= 0)
        {
            Player.I.ResetEyeTrail();
            m_player.transform.position = new Vector3(m_facilityObj[buff].transform.position.x, 70, 0);
            CameraController.I.Move((Vector2)m_player.transform.position + new Vector2(0, Maingame.CAMERA_THRETHOLD.y), 0.0f);
            EffectManager.I.StartEffect(EffectManager.effectType.Smoke, m_player.transform.position + Vector3.forward * 2, Vector3.one, 0, false);
            SoundManager.I.PlaySE(SELabel.smoke);
            SoundManager.I.PlaySE(SELabel.jump);
        }
    }

    /// <summary>
    /// Gives the localization key Update uses for shortcut labels.
    /// </summary>
    public string FacilityTypeToNameKey(MainMenuFacility.TypeEnum _type)
    {
        string buff = "";
        switch (_type)
        {
            case MainMenuFacility.TypeEnum.Maingame:
                buff = "StartMission";
                break;
            case MainMenuFacility.TypeEnum.Rebirth:
                buff = "SetRebirth";
                break;
            case MainMenuFacility.TypeEnum.RiseInfinity:
                buff = "MugenRise";
                break;
            case MainMenuFacility.TypeEnum.SideInfinity:
                buff = "MugenSide";
                break;
            case MainMenuFacility.TypeEnum.EnemyInfinity:
                buff = "MugenEnemy";
                break;
            case MainMenuFacility.TypeEnum.DownInfinity:
                buff = "MugenDown";
                break;
            case MainMenuFacility.TypeEnum.House:
                buff = "Warehouse";
                break;
            case MainMenuFacility.TypeEnum.Smith:
                buff = "Smith";
                break;
            case MainMenuFacility.TypeEnum.JudgeHouse:
                buff = "JudgeHouse";
                break;
            case MainMenuFacility.TypeEnum.ToolShop:
                buff = "ToolShop";
                break;
            case MainMenuFacility.TypeEnum.BattleLog:
                buff = "BattleLog";
                break;
            case MainMenuFacility.TypeEnum.CharaEnhance:
                buff = "CharaEnhance";
                break;
            case MainMenuFacility.TypeEnum.SelectChara:
                buff = "SelectChara";
                break;
        }
        return buff;
    }

    public void touch()
    {
        if (!GameManager.ISMOUSEINPUT)
        {
            return;
        }
        Vector2 touchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Player.I.transform.position);
        screenPoint = new Vector2(screenPoint.x / 480 * m_screenSize.x, screenPoint.y / 270 * m_screenSize.y);
        Input.GetMouseButton(0);
    }

    /// <summary>
    /// Passes 10,000,000 to UpdateMoney, then saves Inventory's money under the money key.
    /// </summary>
    public void DebugMoney()
    {
        Inventory.I.UpdateMoney(10000000);
        ES3.Save("money", Inventory.I.money);
    }

    /// <summary>
    /// Increments the saved village item count, then reloads it to refresh the badge.
    /// </summary>
    public void DebugVillage()
    {
        ES3.Save("villageItemNum", ES3.Load<int>("villageItemNum", 0) + 1);
        int villageItemNum = ES3.Load("villageItemNum", 0);
        ChangeVillageNum(villageItemNum);
    }

    /// <summary>
    /// Writes 31 to isUseChara and reruns InitFacilityObj, so the facilities re-initialise and are
    /// sorted again.
    /// </summary>
    public void DebugAllCharacters()
    {
        ES3.Save("isUseChara", 31);
        InitFacilityObj();
    }

    /// <summary>
    /// Keeps lvDebug within 0..98 and mirrors it in the label.
    /// </summary>
    public void PushLvDebug(bool _isUp)
    {
        if (_isUp)
        {
            GameManager.I.lvDebug++;
            if (GameManager.I.lvDebug > 98)
            {
                GameManager.I.lvDebug = 98;
            }
        }
        else
        {
            GameManager.I.lvDebug--;
            if (GameManager.I.lvDebug < 0)
            {
                GameManager.I.lvDebug = 0;
            }
        }
        m_lvDebugText.text = GameManager.I.lvDebug.ToString();
    }

    /// <summary>
    /// Adds the change and clamps the result into 0..rebirthNumMax; for example, 2 with max 3 and a
    /// change of +5 gives 3. It then sets post effect 0 or 3, saves the value and copies it into
    /// passNum[1].
    /// </summary>
    public void ChangeRebirthNum(int _changeNum)
    {
        rebirthNum += _changeNum;
        if (rebirthNum < 0)
        {
            rebirthNum = 0;
        }
        if (rebirthNum >= rebirthNumMax)
        {
            rebirthNum = rebirthNumMax;
        }
        if (rebirthNum == 0)
        {
            GameManager.I.ChangePostEffect(0);
            m_rebirthNumText.gameObject.SetActive(false);
        }
        else
        {
            GameManager.I.ChangePostEffect(3);
            m_rebirthNumText.gameObject.SetActive(true);
            m_rebirthNumText.text = string.Format(LocalizationManager.I.GetLocalizedString("RebirthNum"), StringWidthConverter.ConvertToFullWidth(rebirthNum.ToString()));
        }
        m_rebirthNumText.gameObject.SetActive(false);
        ES3.Save("SelectStageRebirthNum", rebirthNum);
        GameManager.I.passNum[1] = rebirthNum;
    }

    public void ChangeVillageNum(int _villageItemNum)
    {
        // The village badge shows only when the count is positive.
        m_villageNull.SetActive(_villageItemNum > 0);
        m_villageNumText.text = StringWidthConverter.ConvertToFullWidth(_villageItemNum.ToString());
    }

    public void BuildEffect(float _tragetx, MainMenuFacility.TypeEnum _type)
    {
        StartCoroutine(BuildEffectIEnumerator(_tragetx, _type));
    }

    /// <summary>
    /// Plays four build effects around the target x. After a 10/60 s pause comes 189/60 s (3.15 s)
    /// of random smoke, ring, slash, shake and sound bursts, then one final burst. Finally, the
    /// first facility of the given type is re-initialised and the facility button is placed
    /// m_yOffset above it.
    /// </summary>
    IEnumerator BuildEffectIEnumerator(float _tragetx, MainMenuFacility.TypeEnum _type)
    {
        Vector3[] effectPos = new Vector3[4];
        effectPos[0] = new Vector3(-20, 30, -2);
        effectPos[1] = new Vector3(-80, 30, -3);
        effectPos[2] = new Vector3(20, 30, -1);
        effectPos[3] = new Vector3(80, 30, -4);
        for (int i = 0; i < 4; i++)
        {
            EffectManager.effectType et = EffectManager.effectType.Null;
            Vector3 scale = Vector3.one;
            switch (i)
            {
                case 0:
                    et = EffectManager.effectType.VillageBuildUp0;
                    break;
                case 1:
                    et = EffectManager.effectType.VillageBuildUp1;
                    break;
                case 2:
                    et = EffectManager.effectType.VillageBuildUp2;
                    // Scale (-1, 1, 1) mirrors these two effects horizontally.
                    scale = Vector3.one + Vector3.left * 2;
                    break;
                case 3:
                    et = EffectManager.effectType.VillageBuildUp3;
                    scale = Vector3.one + Vector3.left * 2;
                    break;
            }
            EffectManager.I.StartEffect(et, effectPos[i] + _tragetx * Vector3.right, scale, 0, false);
        }
        yield return new WaitForSeconds(10.0f / 60);
        float timer = 189.0f / 60;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // Each burst type has a per-frame chance of deltaTime*60/10, which keeps the rate
            // independent of frame rate. At 60 fps that is 10% per frame, and at 30 fps 20% per
            // frame; both give about six per second.
            if (Random.Range(0.0f, 10.0f) < Time.deltaTime * 60)
            {
                EffectManager.I.StartEffect(EffectManager.effectType.Smoke, new Vector3(_tragetx + Random.Range(-100, 100), Random.Range(0, 150), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
            }
            if (Random.Range(0.0f, 10.0f) < Time.deltaTime * 60)
            {
                EffectManager.I.StartEffect(EffectManager.effectType.Ring, new Vector3(_tragetx + Random.Range(-100, 100), Random.Range(0, 150), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
            }
            if (Random.Range(0.0f, 10.0f) < Time.deltaTime * 60)
            {
                EffectManager.I.StartEffect(EffectManager.effectType.Slash1, new Vector3(_tragetx + Random.Range(-100, 100), Random.Range(0, 150), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
            }
            if (Random.Range(0.0f, 10.0f) < Time.deltaTime * 60)
            {
                CameraController.I.Shake(30.0f * Random.Range(0.5f, 1.0f), 0.1f);
            }
            // Sounds use a 7 divisor, so they come more often than the visual bursts; one of three
            // sounds is picked at random.
            if (Random.Range(0.0f, 7.0f) < Time.deltaTime * 60)
            {
                switch (Random.Range(0, 3))
                {
                    case 0:
                        SoundManager.I.PlaySE(SELabel.bigFootStep);
                        break;
                    case 1:
                        SoundManager.I.PlaySE(SELabel.attack1);
                        break;
                    case 2:
                        SoundManager.I.PlaySE(SELabel.attack0);
                        break;

                }
            }
            yield return null;
        }
        for (int i = 0; i < 20; i++)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Smoke, new Vector3(_tragetx + Random.Range(-200, 200), Random.Range(0, 250), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
        }
        for (int i = 0; i < 5; i++)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Ring, new Vector3(_tragetx + Random.Range(-200, 200), Random.Range(0, 250), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
        }
        for (int i = 0; i < 5; i++)
        {
            EffectManager.I.StartEffect(EffectManager.effectType.Slash1, new Vector3(_tragetx + Random.Range(-200, 200), Random.Range(0, 250), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
        }
        SoundManager.I.PlaySE(SELabel.attack0);
        SoundManager.I.PlaySE(SELabel.attack1);
        EffectManager.I.StartEffect(EffectManager.effectType.Slash1, new Vector3(_tragetx + Random.Range(-100, 100), Random.Range(0, 150), 0), Vector3.one * Random.Range(0.5f, 1.0f), 0, false);
        SoundManager.I.PlaySE(SELabel.bigFootStep);
        CameraController.I.Shake(40, 0.6f);
        // Only the first facility whose type matches is re-initialised and given the button.
        for (int i = 0; i < I.m_facilityObj.Length; i++)
        {
            if (I.m_facilityObj[i].type == _type)
            {
                I.m_facilityObj[i].Init();
                MainMenuFacilittyButton.I.Init(I.m_facilityObj[i].type, I.m_facilityObj[i].transform.position + I.m_facilityObj[i].m_yOffset * Vector3.up);
                break;
            }
        }
    }

    public void WaitDownInfinityStart()
    {
        StartCoroutine(WaitDownInfinityStartIEnumerator());
    }

    /// <summary>
    /// Waits 1100 / Maingame.gravity / gravityScale seconds, then sets the first DownInfinity
    /// facility's z to -1, keeping its x and y. For example, gravity 1000 with scale 1.1 waits 1.0
    /// s.
    /// </summary>
    IEnumerator WaitDownInfinityStartIEnumerator()
    {
        yield return new WaitForSeconds(1100.0f / Maingame.gravity / Player.I.status.gravityScale);
        for (int i = 0; i < I.m_facilityObj.Length; i++)
        {
            if (I.m_facilityObj[i].type == MainMenuFacility.TypeEnum.DownInfinity)
            {
                I.m_facilityObj[i].transform.position = new Vector3(I.m_facilityObj[i].transform.position.x, I.m_facilityObj[i].transform.position.y, -1f);
                break;
            }
        }
    }
}
