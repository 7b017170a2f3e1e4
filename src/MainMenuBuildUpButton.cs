/*
 * Shows an upgrade prompt for the facility the player stands at, priced in village items read from
 * the ES3 save, and runs the confirm window that spends them. MainMenuFacility.OnTriggerEnter2D
 * calls Init with a facility type and a world point. Init hides the button once the stored level
 * reaches BuildUpMaxLv, and Update keeps it over that point and shares gamepad focus with
 * MainMenuFacilittyButton. PushButton fills in and opens the confirm window. PushConfirmYesButton
 * checks the price again, saves the new level and item count, then calls Init again to refresh or
 * hide the button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuBuildUpButton : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI m_nameText;
    [SerializeField] TextMeshProUGUI m_numText;

    /// <summary>
    /// Facility being offered; Init keeps it when it is called with TypeEnum.Null.
    /// </summary>
    public MainMenuFacility.TypeEnum  type;

    /// <summary>
    /// World point the button follows; set by Init and also passed on as the x of the build effect.
    /// </summary>
    Vector3 m_target;
    [SerializeField] RectTransform m_rectTransform;
    [SerializeField] MainMenu m_mainMenu;
    [SerializeField] GameObject m_ConfirmWindow;
    [SerializeField] TextMeshProUGUI m_confirmTitleText;
    [SerializeField] TextMeshProUGUI m_confirmExText;
    [SerializeField] TextMeshProUGUI m_confirmUseVillageText;
    [SerializeField] TextMeshProUGUI m_confirmUseVillageNumText;
    [SerializeField] TextMeshProUGUI m_confirmHaveVillageNumText;
    [SerializeField] TextMeshProUGUI m_confirmVYesText;
    public Button m_confirmNoButton;
    public Button m_confirmYesButton;

    private static MainMenuBuildUpButton m_I;
    /// <summary>
    /// Lazy singleton: the first Awake claims the slot, otherwise the getter looks up an object
    /// named buildUpButton. GameObject.Find only returns active objects, so the lookup path needs
    /// that object active at first access.
    /// </summary>
    public static MainMenuBuildUpButton I
    {
        get
        {
            if (!m_I) m_I = GameObject.Find("buildUpButton").GetComponent<MainMenuBuildUpButton>();
            return m_I;
        }
    }
    void Awake()
    {
        if (!m_I) m_I = this;

        // The confirm window starts closed; PushButton opens it and the Yes and No handlers close
        // it.
        m_ConfirmWindow.SetActive(false);
    }

    /// <summary>
    /// Passing TypeEnum.Null keeps the current type and target and only refreshes the level, price
    /// and visibility.
    /// </summary>
    public void Init(MainMenuFacility.TypeEnum _type,Vector3 _traget)
    {
        if (_type != MainMenuFacility.TypeEnum.Null)
        {
            m_target = _traget;
            type = _type;
        }

        // A maximum of 0, as for Maingame, BattleLog or types outside the switch, hides the button
        // for any stored level of 0 or more, so no upgrade is offered.
        int maxLv = BuildUpMaxLv();
        int lv = ES3.Load("lv" + type.ToString(), 0);

        if (lv >= maxLv)
        {
            gameObject.SetActive(false);

            return;
        }

        string nameKey = MainMenu.I.FacilityTypeToNameKey(type);
        string name = LocalizationManager.I.GetLocalizedString(nameKey);
        // Level 0 labels the action as a build and any higher level as a reinforcement; PushButton
        // uses the same split.
        if (lv == 0)
        {
            m_nameText.text = string.Format(LocalizationManager.I.GetLocalizedString("MenuBuildFacilityButton"), name, LocalizationManager.I.GetLocalizedString("FacilityBuild"));
        }
        else
        {
            m_nameText.text = string.Format(LocalizationManager.I.GetLocalizedString("MenuBuildFacilityButton"), name, LocalizationManager.I.GetLocalizedString("FacilityReinforce"));
        }

        int villageNum = ES3.Load<int>("villageItemNum",0);

        gameObject.SetActive(true);

        int needVillageNum = UseVillageItemNum(lv);

        // When the stored item count is below the price, the price is wrapped in a rich-text
        // colour tag so it stands out as unaffordable.
        if (villageNum < needVillageNum) m_numText.text = "<color=#FF0548FF>" + StringWidthConverter.ConvertToFullWidth(needVillageNum.ToString()) + "</color>";
        else m_numText.text = StringWidthConverter.ConvertToFullWidth(needVillageNum.ToString());

        // In gamepad mode the button takes focus only while the facility button is hidden;
        // clearing the selection first makes Select take effect even if this object was already
        // selected.
        if(!GameManager.ISMOUSEINPUT)
        {
            if (!MainMenuFacilittyButton.I.gameObject.activeSelf && gameObject.activeSelf)
            {
                EventSystem.current.SetSelectedGameObject(null);
                GetComponent<Button>().Select();
            }
        }
    }
    void Update()
    {
        // The camera's screen point is divided by 480 and 270 and multiplied by the screen size; a
        // screen point x of 240 on a 1920-wide screen puts the button at x 960.
        m_rectTransform.position = new Vector3((RectTransformUtility.WorldToScreenPoint(Camera.main, m_target).x / 480) * Screen.width, (RectTransformUtility.WorldToScreenPoint(Camera.main, m_target).y / 270) * Screen.height, 0f);

        // Falls back to this button when nothing is selected and the facility button is hidden, so
        // gamepad input always has a target.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            if (!MainMenuFacilittyButton.I.gameObject.activeSelf && gameObject.activeSelf)
            {
                gameObject.GetComponent<Button>().Select();
            }
        }

        if(!GameManager.ISMOUSEINPUT)
        {
            if (Input.GetKeyDown("joystick button 1") && GetComponent<buttonScript>().m_cursor.activeSelf && MainMenu.I.state == MainMenu.StateEnum.MainMenu)
            {
                PushButton(false);
            }
        }

        // In gamepad mode the button is interactable only in the MainMenu state, so it ignores
        // input while the confirm window or another menu is up.
        if (!GameManager.ISMOUSEINPUT)
        {
            if (MainMenu.I.state == MainMenu.StateEnum.MainMenu)
            {
                GetComponent<Button>().interactable = true;

                if (!MainMenuFacilittyButton.I.gameObject.activeSelf && !GetComponent<buttonScript>().m_cursor.activeSelf && gameObject.activeSelf)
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
    /// _isClick is true for UI click events and false for the gamepad path; clicks are dropped
    /// unless mouse input is active, so one press cannot fire both ways.
    /// </summary>
    public void PushButton(bool _isClick)
    {
        if (_isClick && !GameManager.ISMOUSEINPUT) return;

        MainMenu.I.OpenBuildUp();
        m_ConfirmWindow.SetActive(true);

        // Gamepad focus goes to the No button, so the window opens on the cancelling choice.
        if (!GameManager.ISMOUSEINPUT)
        {
            EventSystem.current.SetSelectedGameObject(null);
            m_confirmNoButton.Select();
        }

        string nameKey = MainMenu.I.FacilityTypeToNameKey(type);
        string name = LocalizationManager.I.GetLocalizedString(nameKey);

        int lv = ES3.Load("lv" + type.ToString(), 0);

        string buildUp = null;

        if (lv == 0)
        {
            buildUp = LocalizationManager.I.GetLocalizedString("FacilityBuild");
        }
        else
        {
            buildUp = LocalizationManager.I.GetLocalizedString("FacilityReinforce");
        }

        m_confirmTitleText.text = string.Format(
            LocalizationManager.I.GetLocalizedString("FacilityConfirmTitle"),
            name,
            buildUp);

        m_confirmUseVillageText.text = string.Format(LocalizationManager.I.GetLocalizedString("FacilityRebuildButton"), buildUp);

        int needVillageNum = UseVillageItemNum(lv);

        if (lv == 0)
        {
            // The description key is the prefix plus the enum name, for example
            // FacilityReinforceSmith.
            m_confirmExText.text = LocalizationManager.I.GetLocalizedString("FacilityRebuild" + type.ToString());
        }
        else
        {
            m_confirmExText.text = LocalizationManager.I.GetLocalizedString("FacilityReinforce" + type.ToString());
        }

        int villageNum = ES3.Load<int>("villageItemNum", 0);

        if (villageNum < needVillageNum) m_confirmUseVillageNumText.text = "<color=#FF0548FF>" + StringWidthConverter.ConvertToFullWidth(needVillageNum.ToString()) + "</color>";
        else m_confirmUseVillageNumText.text = StringWidthConverter.ConvertToFullWidth(needVillageNum.ToString());

        m_confirmHaveVillageNumText.text = StringWidthConverter.ConvertToFullWidth(villageNum.ToString());

        m_confirmVYesText.text = buildUp;
    }

    public void PushConfirmNoButton()
    {
        SoundManager.I.PlaySE(SELabel.push, 1f, 0f);

        m_ConfirmWindow.SetActive(false);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
    }

    /// <summary>
    /// Level and item count are read again from the save rather than from the texts on screen; when
    /// the player has too few items, the error sound plays and the window stays open.
    /// </summary>
    public void PushConfirmYesButton()
    {
        int lv = ES3.Load("lv" + type.ToString(), 0);
        int villageNum = ES3.Load<int>("villageItemNum", 0);

        int needVillageNum = UseVillageItemNum(lv);

        if(villageNum < needVillageNum)
        {
            SoundManager.I.PlaySE(SELabel.unPush, 1f, 0f);
            return;
        }

        MainMenu.I.BuildEffect(m_target.x, type);

        SoundManager.I.PlaySE(SELabel.push, 1f, 0f);

        // Worked example: Smith at level 4 with 3 items costs 1, so level 5 and 2 items are saved
        // and shown.
        ES3.Save("lv" + type.ToString(), lv + 1);
        ES3.Save("villageItemNum", villageNum - needVillageNum);

        MainMenu.I.ChangeVillageNum(villageNum - needVillageNum);

        // Re-runs Init with the new level, which prices the next step or hides the button once the
        // maximum is reached.
        Init(type, m_target);

        m_ConfirmWindow.SetActive(false);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
    }

    /// <summary>
    /// Item price of the next step, from the current level. Smith, CharaEnhance and House cost
    /// floor(lv/5)+1, so levels 0 to 4 cost 1 and level 7 costs 2. JudgeHouse and ToolShop cost
    /// lv+1. The four infinity modes cost a flat 3. Maingame and types outside the switch cost 0.
    /// </summary>
    private int UseVillageItemNum(int _lv)
    {
        int num = 0;

        switch (type)
        {
            case MainMenuFacility.TypeEnum.Maingame:

                num = 0;
                break;

            case MainMenuFacility.TypeEnum.JudgeHouse:

                num = _lv + 1;
                break;

            case MainMenuFacility.TypeEnum.ToolShop:

                num = _lv + 1;
                break;

            case MainMenuFacility.TypeEnum.Smith:

                num = Mathf.FloorToInt(_lv / 5f) + 1;
                break;

            case MainMenuFacility.TypeEnum.CharaEnhance:

                num = Mathf.FloorToInt(_lv / 5f) + 1;
                break;

            case MainMenuFacility.TypeEnum.RiseInfinity:

                num = 3;
                break;

            case MainMenuFacility.TypeEnum.SideInfinity:

                num = 3;
                break;

            case MainMenuFacility.TypeEnum.House:

                num = Mathf.FloorToInt(_lv / 5f) + 1;
                break;

            case MainMenuFacility.TypeEnum.EnemyInfinity:

                num =3;
                break;

            case MainMenuFacility.TypeEnum.DownInfinity:

                num = 3;
                break;
        }
        return num;
    }
    /// <summary>
    /// Highest level for the current type; at this value Init hides the button. MainMenuFacility
    /// also divides by it to choose a sprite stage, reading it from this singleton's current type.
    /// </summary>
    public int BuildUpMaxLv()
    {
        int maxLv = 0;

        switch (type)
        {
            case MainMenuFacility.TypeEnum.Maingame:

                maxLv = 0;
                break;


            case MainMenuFacility.TypeEnum.JudgeHouse:

                maxLv = 3;
                break;

            case MainMenuFacility.TypeEnum.ToolShop:

                maxLv = 5;
                break;

            case MainMenuFacility.TypeEnum.Smith:

                maxLv = 10;
                break;

            case MainMenuFacility.TypeEnum.CharaEnhance:

                maxLv = 10;
                break;

            case MainMenuFacility.TypeEnum.House:

                maxLv = 10;
                break;

            case MainMenuFacility.TypeEnum.RiseInfinity:

                maxLv = 1;
                break;

            case MainMenuFacility.TypeEnum.SideInfinity:

                maxLv = 1;
                break;

            case MainMenuFacility.TypeEnum.BattleLog:

                maxLv = 0;
                break;

            case MainMenuFacility.TypeEnum.EnemyInfinity:

                maxLv = 1;
                break;

            case MainMenuFacility.TypeEnum.DownInfinity:

                maxLv = 1;
                break;
        }

        return maxLv;
    }
}
