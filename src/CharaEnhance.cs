using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Upgrade caps for one playable character, indexed by the CharaEnum value in
/// CharaEnhance.ENHANCESTATUS. enhanceStatus[e] is the highest level of upgrade kind e, where e is
/// the case number in PlayerStatus.EnhanceInitStatus; 0 means kind e cannot be upgraded.
/// </summary>
[System.Serializable]
public class CharaEnhanceStatus
{
    public int[] enhanceStatus;

    public CharaEnhanceStatus(int[] _enhanceStatus)
    {
        enhanceStatus = _enhanceStatus;
    }
}

/// <summary>
/// キャラ強化画面
/// Spends banked money to raise the saved upgrade levels "chara{c}Enhance{e}" of the character in
/// use; PlayerStatus.EnhanceInitStatus turns those levels into starting stats.
/// </summary>
public class CharaEnhance : MonoBehaviour
{
    /// <summary>
    /// One row per CharaEnum value in enum order, each with one entry per upgrade kind 0..24.
    /// EnhanceInitStatus only sets the stats whose index is below the row length, so every row
    /// must keep all 25 entries.
    /// </summary>
    public static List<CharaEnhanceStatus> ENHANCESTATUS = new List<CharaEnhanceStatus>
    {
        //Ninja
        new CharaEnhanceStatus(new int[]
        {
            10, //0 hp
            10, //1 attack
            10, //2 subAttack
            0,  //3 magicAttack
            10, //4 deffence
            5,  //5 jumpPower
            0,  //6 friction
            5,  //7 tameJumpScale
            5,  //8 tameTime
            10, //9 luck
            0,  //10 HPhealSpeed
            1,  //11 jumpNumMax
            1,  //12 extraLife
            2,  //13 minimapWidth
            5,  //14 comboTime
            5,  //15 comboScale
            5,  //16 lvPowerUpScale
            0,  //17 nextExpScale
            1,  //18 attackNumMax
            10, //19 inventorySize
            5,  //20 attackRange
            1,  //21 AlwaysSubWepon
            1,  //22 FoodPowerUp
            5,  //23 hungerPlusPoint
            5,  //24 parryTime
        }),
        //Geisya : no attack, no parry and no attacks of her own, so those stay at base
        new CharaEnhanceStatus(new int[]
        {
            10, 0, 10, 0, 10,
            5, 0, 5, 5, 10,
            0, 1, 1, 2, 5,
            5, 5, 0, 0, 10,
            5, 0, 1, 5, 0,
        }),
        //Musya : the only one with natural HP healing
        new CharaEnhanceStatus(new int[]
        {
            10, 10, 0, 0, 10,
            5, 0, 5, 5, 10,
            5, 1, 1, 2, 5,
            5, 5, 0, 1, 10,
            5, 0, 0, 5, 0,
        }),
        //Magician : magic instead of sub weapons, and already has many jumps
        new CharaEnhanceStatus(new int[]
        {
            10, 10, 0, 10, 10,
            5, 0, 5, 5, 10,
            0, 0, 1, 2, 5,
            5, 5, 0, 1, 10,
            5, 0, 1, 5, 0,
        }),
        //Master
        new CharaEnhanceStatus(new int[]
        {
            10, 10, 10, 0, 10,
            5, 0, 5, 5, 10,
            0, 1, 1, 2, 5,
            5, 5, 0, 1, 10,
            5, 1, 1, 5, 5,
        }),
    };

    private static CharaEnhance m_I;
    public static CharaEnhance I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("CharaEnhance").GetComponent<CharaEnhance>();
            }
            return m_I;
        }
    }

    /// <summary>
    /// Menu rows, top to bottom. Rows past the upgradable kinds are hidden, and the pad input
    /// treats the first hidden row as the end of the list, so there must be more rows than kinds.
    /// </summary>
    public Toggle[] m_menu;
    public int m_menuNum;
    /// <summary>
    /// Content of the menu scroll view; rows are 60 units apart.
    /// </summary>
    public Transform m_scrollViewTransform;
    [SerializeField] private TextMeshProUGUI[] m_menuNameText;
    [SerializeField] private TextMeshProUGUI[] m_menuLvText;
    [SerializeField] private TextMeshProUGUI m_nameText;
    [SerializeField] private TextMeshProUGUI m_exText;
    [SerializeField] private TextMeshProUGUI m_lvText;
    [SerializeField] private TextMeshProUGUI m_priceText;
    [SerializeField] private TextMeshProUGUI m_messageText;

    // Upgrade kind shown on each menu row.
    private int[] m_menuKind;
    private int m_chara;

    private void Awake()
    {
        m_I = this;
    }

    private void OnEnable()
    {
        // Always enhances the character in use; SelectCharactor changes that one.
        m_chara = (int)GameManager.I.useChara;
        m_menuKind = new int[m_menu.Length];
        int row = 0;
        for (int e = 0; e < ENHANCESTATUS[m_chara].enhanceStatus.Length; e++)
        {
            if (ENHANCESTATUS[m_chara].enhanceStatus[e] > 0 && row < m_menu.Length)
            {
                m_menuKind[row] = e;
                m_menu[row].gameObject.SetActive(true);
                UpdateMenuText(row);
                row++;
            }
        }
        for (int i = row; i < m_menu.Length; i++)
        {
            m_menu[i].gameObject.SetActive(false);
        }
        m_messageText.text = "";
        m_scrollViewTransform.localPosition = new Vector3(0, 0, 0);
        m_menuNum = 0;
        SetToggle(0);
        UpdateDetail();
    }

    /// <summary>
    /// Moves the cursor to menu row _menuNum (the toggle of that row, or the pad) and shows its
    /// upgrade.
    /// </summary>
    public void ChangeMenu(int _menuNum)
    {
        if (m_menuNum != _menuNum)
        {
            SoundManager.I.PlaySE(SELabel.moveJoystick);
        }
        m_menuNum = _menuNum;
        SetToggle(m_menuNum);
        m_messageText.text = "";
        UpdateDetail();
    }

    /// <summary>
    /// Buys one level of the selected upgrade. The price is taken from the banked money and both
    /// are saved at once, then the player is rebuilt so the new level counts from now on.
    /// </summary>
    public void PushDecide()
    {
        int e = m_menuKind[m_menuNum];
        int lv = ES3.Load<int>(EnhanceKey(e), 0);

        if (lv >= EnhanceMaxLv(e))
        {
            SoundManager.I.PlaySE(SELabel.unPush);
            m_messageText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceLimit");
            return;
        }

        long price = EnhancePrice(lv);
        if (Inventory.I.money < price)
        {
            SoundManager.I.PlaySE(SELabel.unPush);
            m_messageText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceNoMoney");
            return;
        }

        SoundManager.I.PlaySE(SELabel.push);
        Inventory.I.UpdateMoney(-price);
        ES3.Save<long>("money", Inventory.I.money);
        ES3.Save<int>(EnhanceKey(e), lv + 1);
        Player.I.Init(GameManager.I.useChara);

        UpdateMenuText(m_menuNum);
        UpdateDetail();
        m_messageText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceDone");
    }

    public void PushBackButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The save key that PlayerStatus.EnhanceInitStatus reads, e.g. character 2 kind 5 gives
    /// "chara2Enhance5".
    /// </summary>
    private string EnhanceKey(int _kind)
    {
        return "chara" + m_chara + "Enhance" + _kind;
    }

    /// <summary>
    /// Highest level that can be bought now: the character's cap, but never above the level the
    /// CharaEnhance facility has been built up to (1 to 10).
    /// </summary>
    private int EnhanceMaxLv(int _kind)
    {
        int facilityLv = ES3.Load<int>("lv" + MainMenuFacility.TypeEnum.CharaEnhance.ToString(), 0);
        return Mathf.Min(ENHANCESTATUS[m_chara].enhanceStatus[_kind], facilityLv);
    }

    /// <summary>
    /// Price of going from _lv to _lv + 1, e.g. 1000 for the first level and 3000 for the third.
    /// </summary>
    private long EnhancePrice(int _lv)
    {
        return 1000L * (_lv + 1);
    }

    private void SetToggle(int _menuNum)
    {
        for (int i = 0; i < m_menu.Length; i++)
        {
            if (i != _menuNum && m_menu[i].isOn)
            {
                m_menu[i].isOn = false;
            }
        }
        if (!m_menu[_menuNum].isOn)
        {
            m_menu[_menuNum].isOn = true;
        }
    }

    private void UpdateMenuText(int _row)
    {
        int e = m_menuKind[_row];
        m_menuNameText[_row].text = LocalizationManager.I.GetLocalizedString("CharaEnhanceName" + e);
        m_menuLvText[_row].text = LocalizationManager.I.GetLocalizedString("Lv") + StringWidthConverter.ConvertToFullWidth(ES3.Load<int>(EnhanceKey(e), 0).ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(EnhanceMaxLv(e).ToString());
    }

    private void UpdateDetail()
    {
        int e = m_menuKind[m_menuNum];
        int lv = ES3.Load<int>(EnhanceKey(e), 0);
        int maxLv = EnhanceMaxLv(e);
        m_nameText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceName" + e);
        m_exText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceEx" + e);
        m_lvText.text = LocalizationManager.I.GetLocalizedString("Lv") + StringWidthConverter.ConvertToFullWidth(lv.ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(maxLv.ToString());
        if (lv >= maxLv)
        {
            m_priceText.text = LocalizationManager.I.GetLocalizedString("CharaEnhanceLimit");
        }
        else if (Inventory.I.money < EnhancePrice(lv))
        {
            // Red when the banked money cannot cover it, as the build-up button shows its cost.
            m_priceText.text = "<color=#FF0548FF>" + StringWidthConverter.ConvertToFullWidth(EnhancePrice(lv).ToString()) + "</color>";
        }
        else
        {
            m_priceText.text = StringWidthConverter.ConvertToFullWidth(EnhancePrice(lv).ToString());
        }
    }
}
