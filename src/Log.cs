using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 図鑑（戦績）画面
/// Tab 0 lists the lifetime records that BattleLog and the infinity modes save under the "log"
/// keys; tab 1 lists the enemies, naming only those defeated at least once.
/// </summary>
public class Log : MonoBehaviour
{
    private static Log m_I;
    public static Log I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("Log").GetComponent<Log>();
            }
            return m_I;
        }
    }

    /// <summary>
    /// Tab toggles; tab[i] shows m_page[i]. The pad sets isOn directly, and Update follows it.
    /// </summary>
    public Toggle[] tab;
    [SerializeField] private GameObject[] m_page;

    //戦績
    [SerializeField] private TextMeshProUGUI m_logNameText;
    [SerializeField] private TextMeshProUGUI m_logNumText;

    //敵一覧
    /// <summary>
    /// One row per EnemyDataBase entry with isList set, in database order, 42 units apart.
    /// </summary>
    public List<LogEnemyList> enemyList = new List<LogEnemyList>();
    [SerializeField] private LogEnemyList m_enemyListOriginal;
    /// <summary>
    /// Content of the enemy list scroll view; the rows are its children.
    /// </summary>
    public Transform m_enemyListScrollView;
    /// <summary>
    /// EnemyDataBase id of the selected row.
    /// </summary>
    public int m_selectID;
    [SerializeField] private TextMeshProUGUI m_enemyNameText;
    [SerializeField] private TextMeshProUGUI m_enemyDestroyNumText;

    private int m_tabNum;
    // Lifetime defeat counts, indexed by EnemyStatus.TypeEnum as BattleLog keeps them.
    private long[] m_destroyNum;

    private void Awake()
    {
        m_I = this;
    }

    /// <summary>
    /// Reads the saved records afresh each time the screen opens and starts on tab 0 with the
    /// first enemy selected.
    /// </summary>
    public void Init()
    {
        BattleLog battleLog = new BattleLog();
        battleLog.LoadLog();
        m_destroyNum = battleLog.destoroyNum;

        string[] nameKey =
        {
            "LogBattleNum",
            "LogWinNum",
            "LogLoseNum",
            "LogClearFloorNum",
            "LogDestroyNumAll",
            "LogJumpNum",
            "LogGetMoney",
            "LogCouseDamage",
            "LogGetDamage",
            "LogMaxDamage",
            "LogMaxCombo",
            "LogMoveDistance",
            "MugenRise",
            "MugenSide",
            "MugenDown",
            "MugenEnemy",
        };
        // Infinity scores are stored in frames and shown in seconds, as on the facility buttons;
        // the side record is the one the SideInfinity facility shows.
        string[] num =
        {
            battleLog.battleNum.ToString(),
            battleLog.winNum.ToString(),
            battleLog.loseNum.ToString(),
            battleLog.clearFloorNum.ToString(),
            battleLog.allDestroyNum.ToString(),
            battleLog.jumpNum.ToString(),
            battleLog.getMoney.ToString(),
            battleLog.couseDamage.ToString(),
            battleLog.getDamage.ToString(),
            battleLog.maxDamage.ToString(),
            battleLog.maxCombo.ToString(),
            battleLog.moveDistance.ToString("F2"),
            (ES3.Load<float>("logRiseInfinity0", 0) / 60f).ToString("F2"),
            (ES3.Load<float>("logRightInfinity0", 0) / 60f).ToString("F2"),
            (ES3.Load<float>("logDownInfinity0", 0) / 60f).ToString("F2"),
            ES3.Load<int>("logEnemyInfinity0", 0).ToString(),
        };
        string names = "";
        string nums = "";
        for (int i = 0; i < nameKey.Length; i++)
        {
            if (i > 0)
            {
                names += "\n";
                nums += "\n";
            }
            names += LocalizationManager.I.GetLocalizedString(nameKey[i]);
            nums += StringWidthConverter.ConvertToFullWidth(num[i]);
        }
        m_logNameText.text = names;
        m_logNumText.text = nums;

        //敵一覧: rows are only added, never removed, like the inventory list
        List<int> listID = new List<int>();
        for (int i = 0; i < EnemyDataBase.data.Count; i++)
        {
            if (EnemyDataBase.data[i].isList)
            {
                listID.Add(i);
            }
        }
        while (enemyList.Count < listID.Count)
        {
            LogEnemyList row = Instantiate(m_enemyListOriginal);
            row.transform.parent = m_enemyListScrollView;
            row.transform.localPosition = new Vector3(0, -42 * enemyList.Count, 0);
            row.transform.localScale = Vector3.one;
            row.gameObject.SetActive(true);
            enemyList.Add(row);
        }
        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].Init(listID[i], DestroyNum(listID[i]) > 0);
        }
        m_enemyListScrollView.localPosition = new Vector3(0, 0, 0);

        m_tabNum = -1;
        tab[0].isOn = true;
        ChangeTab(0);

        m_selectID = enemyList[0].m_id;
        ChangeEnemyList(m_selectID);
    }

    private void Update()
    {
        // Follows the tab toggles, whichever of mouse or pad turned one on.
        for (int i = 0; i < tab.Length; i++)
        {
            if (tab[i].isOn && i != m_tabNum)
            {
                SoundManager.I.PlaySE(SELabel.push);
                ChangeTab(i);
                break;
            }
        }
    }

    private void ChangeTab(int _tabNum)
    {
        m_tabNum = _tabNum;
        for (int i = 0; i < tab.Length; i++)
        {
            if (i != m_tabNum && tab[i].isOn)
            {
                tab[i].isOn = false;
            }
            m_page[i].SetActive(i == m_tabNum);
        }
    }

    /// <summary>
    /// Selects the enemy with EnemyDataBase id _id: moves the row cursor there and shows its name
    /// and defeat count. An enemy never defeated shows no name.
    /// </summary>
    public void ChangeEnemyList(int _id)
    {
        m_selectID = _id;
        for (int i = 0; i < enemyList.Count; i++)
        {
            enemyList[i].m_cursor.SetActive(enemyList[i].m_id == _id);
        }
        long destroyNum = DestroyNum(_id);
        if (destroyNum > 0)
        {
            m_enemyNameText.text = LocalizationManager.I.GetLocalizedString(EnemyDataBase.data[_id].enemyName);
        }
        else
        {
            m_enemyNameText.text = "？？？";
        }
        m_enemyDestroyNumText.text = string.Format(LocalizationManager.I.GetLocalizedString("LogEnemyDestroyNum"), StringWidthConverter.ConvertToFullWidth(destroyNum.ToString()));
    }

    public void PushBackButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
        this.gameObject.SetActive(false);
    }

    private long DestroyNum(int _id)
    {
        return m_destroyNum[(int)EnemyDataBase.data[_id].type];
    }
}
