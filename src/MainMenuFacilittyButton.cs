/*
 * Drives the floating button that enters or opens the facility the player stands at, and shows the
 * facility's name with a saved record or count underneath. MainMenuFacility.OnTriggerEnter2D calls
 * Init with a type and a world point. Init sets visibility from that facility's isSelect flag and
 * fills in the texts. Update keeps the button over the point and, in gamepad mode, gives it focus
 * unless the build-up button holds the cursor. PushButton stores the facility's saved level in
 * Inventory.I.shopLv. It then either starts a mode, by changing screen and launching the player
 * with a jump, or opens one of MainMenu's menus.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuFacilittyButton : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI m_nameText;
    [SerializeField] TextMeshProUGUI m_numText;

    /// <summary>
    /// Current facility; replaced only when Init gets a type other than Null.
    /// </summary>
    public MainMenuFacility.TypeEnum type;
    Vector3 m_target;
    [SerializeField] RectTransform m_rectTransform;
    [SerializeField] MainMenu m_mainMenu;

    private static MainMenuFacilittyButton m_I;
    /// <summary>
    /// Lazy singleton like the build-up button's, falling back to a lookup of the active object
    /// named facilityButton.
    /// </summary>
    public static MainMenuFacilittyButton I
    {
        get
        {
            if (!m_I)
                m_I = GameObject.Find("facilityButton").GetComponent<MainMenuFacilittyButton>();
            return m_I; }
        
    }
    void Awake()
    {
        if (!m_I) m_I = this;
    }

    public void Init(MainMenuFacility.TypeEnum _type,Vector3 _traget)
    {
        if (_type != MainMenuFacility.TypeEnum.Null)
        {
            m_target = _traget;
            type = _type;
        }

        string nameKey =  MainMenu.I.FacilityTypeToNameKey(type);

        // Visibility follows the isSelect flag of the facility whose type equals the passed _type;
        // a Null call normally matches no facility and so leaves the active state as it was.
        for(int i=0;i<MainMenu.I.m_facilityObj.Length;i++)
        {
            if(MainMenu.I.m_facilityObj[i].type == _type)
            {
                if(MainMenu.I.m_facilityObj[i].isSelect)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        m_nameText.text = LocalizationManager.I.GetLocalizedString(nameKey);

        // Types with a second line move the name up by 8 so the record or count fits below it; the
        // others centre the name and clear the number.
        switch(type)
        {
            case MainMenuFacility.TypeEnum.Maingame:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";
                break;

            case MainMenuFacility.TypeEnum.Rebirth:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.RiseInfinity:

                m_nameText.transform.localPosition = new Vector3(0, 8, 0);
                // The saved value is divided by 60 and shown with two decimals; a stored 1234
                // shows as 20.57.
                m_numText.text =LocalizationManager.I.GetLocalizedString("RecordScore")+":" +StringWidthConverter.ConvertToFullWidth( (ES3.Load<float>("logRiseInfinity0", 0) / 60 ).ToString("F2"));

                break;

            case MainMenuFacility.TypeEnum.SideInfinity:

                m_nameText.transform.localPosition = new Vector3(0, 8, 0);
                m_numText.text = LocalizationManager.I.GetLocalizedString("RecordScore") + ":" + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logRightInfinity0", 0) / 60).ToString("F2"));

                break;

            case MainMenuFacility.TypeEnum.Smith:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.JudgeHouse:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.ToolShop:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.House:

                m_nameText.transform.localPosition = new Vector3(0, 8, 0);
                // Shows the house item count against a limit of ten per House level, so level 3
                // shows a limit of 30.
                m_numText.text = StringWidthConverter.ConvertToFullWidth(Inventory.I.houseItemList.Count.ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(((ES3.Load<int>("lvHouse", 0)) * 10).ToString());

                break;

            case MainMenuFacility.TypeEnum.EnemyInfinity:

                m_nameText.transform.localPosition = new Vector3(0, 8, 0);
                // This record is loaded as an int and shown as stored, without the division by 60.
                m_numText.text = LocalizationManager.I.GetLocalizedString("RecordScore") + ":" + StringWidthConverter.ConvertToFullWidth((ES3.Load<int>("logEnemyInfinity0", 0)).ToString());

                break;

            case MainMenuFacility.TypeEnum.DownInfinity:

                m_nameText.transform.localPosition = new Vector3(0, 8, 0);
                m_numText.text = LocalizationManager.I.GetLocalizedString("RecordScore") + ":" + StringWidthConverter.ConvertToFullWidth((ES3.Load<float>("logDownInfinity0", 0) / 60).ToString("F2"));
                break;

            case MainMenuFacility.TypeEnum.BattleLog:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.CharaEnhance:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;

            case MainMenuFacility.TypeEnum.SelectChara:

                m_nameText.transform.localPosition = new Vector3(0, 0, 0);
                m_numText.text = "";

                break;
        }

        // Takes gamepad focus at once when shown during the MainMenu state, clearing the selection
        // first so that Select is applied.
        if (!GameManager.ISMOUSEINPUT && gameObject.activeSelf && MainMenu.I.state == MainMenu.StateEnum.MainMenu)
        {
            EventSystem.current.SetSelectedGameObject(null);
            GetComponent<Button>().Select();
        }
    }
    void Update()
    {
        // Same scaling as the build-up button: the screen point is divided by 480 and 270 and
        // multiplied by the screen size.
        m_rectTransform.position = new Vector3((RectTransformUtility.WorldToScreenPoint(Camera.main,m_target).x/480)*Screen.width,(RectTransformUtility.WorldToScreenPoint(Camera.main, m_target).y/270) * Screen.height,0f);

        if (!GameManager.ISMOUSEINPUT)
        {
            if (MainMenu.I.state == MainMenu.StateEnum.MainMenu)
            {
                GetComponent<Button>().interactable = true;

                // Focus returns here whenever neither this button nor the build-up button shows
                // its cursor, so the facility button is the default gamepad target.
                if (!GetComponent<buttonScript>().m_cursor.activeSelf && !MainMenuBuildUpButton.I.GetComponent<buttonScript>().m_cursor.activeSelf && gameObject.activeSelf)
                {
                    gameObject.GetComponent<Button>().Select();
                }

                if (Input.GetKeyDown("joystick button 1") && GetComponent<buttonScript>().m_cursor.activeSelf)
                {
                    PushButton(false);
                    return;
                }
            }
            else
            {
                GetComponent<Button>().interactable = false;
            }
        }
    }
    /// <summary>
    /// _isClick marks UI click events; they are ignored outside mouse mode because the gamepad path
    /// in Update calls this with false.
    /// </summary>
    public void PushButton(bool _isClick)
    {
        if (_isClick && !GameManager.ISMOUSEINPUT) return;

        int lv = ES3.Load<int>("lv"+type.ToString(),0);

        // Set for every type, including modes that do not open a shop.
        Inventory.I.shopLv = lv;

        switch(type)
        {
            case MainMenuFacility.TypeEnum.Maingame:

                // Mode launches share a pattern: jump count set to 1, screen change queued, the
                // player launched, isDecide set so MainMenuFacility ignores later trigger entries,
                // and the jump track hidden. Maingame also hides this button.
                Player.I.status.jumpNum = 1;
                GameManager.I.ScreenChange(GameManager.ScreenEnum.StageSelect, false, 0.8f);
                Player.I.Jump(new Vector2(-1f,0.8f), 1f,true, 1000f);
                SoundManager.I.PlaySE(SELabel.push, 1f, 0f);
                MainMenu.I.isDecide = true;
                Player.I.m_jumpTrack.VisibleTrack(false);
                gameObject.SetActive(false);

                break;

            case MainMenuFacility.TypeEnum.Rebirth:
                int needRebirthNum = 0;

                // Toggle: a count of 0 passes +1 with the on message; any other count passes its
                // negation with the off message, so a count of 1 passes -1.
                if(MainMenu.I.rebirthNum == 0)
                {
                    needRebirthNum = 1;
                    
                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RebirthOn"), true, false, false);
                }
                else
                {
                    needRebirthNum = -MainMenu.I.rebirthNum;

                    Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("RebirthOff"), true, false, false);
                }

                MainMenu.I.ChangeRebirthNum(needRebirthNum);

                break;

            case MainMenuFacility.TypeEnum.RiseInfinity:

                GameManager.I.ScreenChange(GameManager.ScreenEnum.RiseInfinity, false,0.5f);
                Player.I.status.jumpNum = 1;
                Player.I.Jump(Vector2.up * 1, 1.0f,true, 1000f);

                MainMenu.I.isCameraMove = false;
                SoundManager.I.PlaySE(SELabel.push, 1f, 0f);
                MainMenu.I.isDecide = true;
                Player.I.m_jumpTrack.VisibleTrack(false);

                // Calls the facility's exit handler directly, which plays its off animation,
                // restores the off sprite and hides both buttons while this button holds that
                // type.
                for(int i =0;i<MainMenu.I.m_facilityObj.Length;i++)
                {
                    if(MainMenu.I.m_facilityObj[i].type == MainMenuFacility.TypeEnum.RiseInfinity)
                    {
                        MainMenu.I.m_facilityObj[i].OnTriggerExit2D();
                        break;
                    }
                }

                break;

            case MainMenuFacility.TypeEnum.SideInfinity:

                GameManager.I.ScreenChange(GameManager.ScreenEnum.SideInfinity, false, 0.5f);
                Player.I.status.jumpNum = 1;
                Player.I.Jump(new Vector2(1,1) * 1, 1.0f, true, 1000f);
                // This mode also disables MainMenu's m_endWall before the player is launched
                // sideways.
                MainMenu.I.m_endWall.enabled =false;

                MainMenu.I.isCameraMove = false;
                SoundManager.I.PlaySE(SELabel.push, 1f, 0f);
                MainMenu.I.isDecide = true;
                Player.I.m_jumpTrack.VisibleTrack(false);

                for (int i = 0; i < MainMenu.I.m_facilityObj.Length; i++)
                {
                    if (MainMenu.I.m_facilityObj[i].type == MainMenuFacility.TypeEnum.SideInfinity)
                    {
                        MainMenu.I.m_facilityObj[i].OnTriggerExit2D();
                        break;
                    }
                }
                break;

            case MainMenuFacility.TypeEnum.EnemyInfinity:

                GameManager.I.ScreenChange(GameManager.ScreenEnum.EnemyInfinity, false, 0.5f);
                Player.I.status.jumpNum = 1;
                Player.I.Jump(Vector2.up * 1, 1.0f, true, 1000f);

                MainMenu.I.isCameraMove = false;
                SoundManager.I.PlaySE(SELabel.push, 1f, 0f);
                MainMenu.I.isDecide = true;
                Player.I.m_jumpTrack.VisibleTrack(false);

                for (int i = 0; i < MainMenu.I.m_facilityObj.Length; i++)
                {
                    if (MainMenu.I.m_facilityObj[i].type == MainMenuFacility.TypeEnum.EnemyInfinity)
                    {
                        MainMenu.I.m_facilityObj[i].OnTriggerExit2D();
                        break;
                    }
                }

                break;

            case MainMenuFacility.TypeEnum.DownInfinity:

                GameManager.I.ScreenChange(GameManager.ScreenEnum.DownInfinity, false, 1.5f);
                Player.I.status.jumpNum = 1;

                float vy2 = 1100f;
                float nextYPos = 0f;
                // gravityScale must be set before a2 is computed, because a2 reads it.
                Player.I.status.gravityScale = 4f;
                float a2 = Maingame.gravity * Player.I.status.gravityScale / 2;
                float b2 = -800f;
                float c2 = Player.I.transform.position.y - nextYPos;

                // t is the root taken with +sqrt of a2·t² + b2·t − c2 = 0, where c2 is the
                // player's height above nextYPos; it is the flight time used to set the horizontal
                // speed below.
                float t = (-b2 + Mathf.Sqrt(b2 * b2 + 4 * a2 * c2)) / 2 / a2;

                float addXPos = 0f;

                for (int i = 0; i < MainMenu.I.m_facilityObj.Length; i++)
                {
                    if (MainMenu.I.m_facilityObj[i].type == MainMenuFacility.TypeEnum.DownInfinity)
                    {
                        // Horizontal distance from the player to the DownInfinity facility,
                        // measured before the launch.
                        addXPos = MainMenu.I.m_facilityObj[i].transform.position.x - Player.I.transform.position.x;

                        // Of this facility's minimap colliders, only the last stays active.
                        for (int j = 0; j < MainMenu.I.m_facilityObj[i].minimapCollider.Length; j++)
                        {
                            if (MainMenu.I.m_facilityObj[i].minimapCollider.Length - 1 == j)
                            {
                                MainMenu.I.m_facilityObj[i].minimapCollider[j].SetActive(true);
                            }
                            else
                            {
                                MainMenu.I.m_facilityObj[i].minimapCollider[j].SetActive(false);
                            }
                        }
                        MainMenu.I.m_facilityObj[i].OnTriggerExit2D();
                        break;
                    }
                }

                // Horizontal speed that covers that distance in time t; 50 units over t = 2 gives
                // vx = 25.
                float vx = addXPos / t;

                Player.I.Jump(new Vector2(vx, vy2) * 1, 1.0f, true,new Vector2(vx, vy2).magnitude);

                MainMenu.I.isCameraMove = false;
                SoundManager.I.PlaySE(SELabel.push, 1f, 0f);
                MainMenu.I.isDecide = true;
                // Unlike the other modes, this one also starts MainMenu's DownInfinity wait and
                // disables its ground object after the launch.
                MainMenu.I.WaitDownInfinityStart();
                MainMenu.I.ground.SetActive(false);
                Player.I.m_jumpTrack.VisibleTrack(false);

                break;

            case MainMenuFacility.TypeEnum.House:

                // Menu facilities go through the serialized m_mainMenu reference rather than
                // MainMenu.I, and they leave isDecide unset, so facility triggers keep reacting.
                m_mainMenu.OpenHouse();
                break;

            case MainMenuFacility.TypeEnum.Smith:

                m_mainMenu.OpenReinForce();

                break;

            case MainMenuFacility.TypeEnum.JudgeHouse:

                m_mainMenu.OpenJudgement();

                break;

            case MainMenuFacility.TypeEnum.ToolShop:

                m_mainMenu.OpenToolShop();

                break;

            case MainMenuFacility.TypeEnum.BattleLog:

                m_mainMenu.OpenLog();

                break;
            case MainMenuFacility.TypeEnum.CharaEnhance:

                m_mainMenu.OpenCharaEnhance();

                break;

            case MainMenuFacility.TypeEnum.SelectChara:

                m_mainMenu.OpenSelectChara();

                break;
        }
    }
} 
