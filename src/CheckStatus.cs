using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// キャラクターステータス画面
/// Shows the current Player.I.status, in the village and in the pause menu. StatusButton opens it;
/// the back button, the pad and the end of a pause close it.
/// </summary>
public class CheckStatus : MonoBehaviour
{
    private static CheckStatus m_I;
    /// <summary>
    /// Callers ask this even while the view is closed, so Awake registers the instance and hides
    /// the view; the object must therefore start active.
    /// </summary>
    public static CheckStatus I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("CheckStatus").GetComponent<CheckStatus>();
            }
            return m_I;
        }
    }

    [SerializeField] private Text m_charaName;
    [SerializeField] private Text m_lvText;
    /// <summary>
    /// Same order and scale as SelectCharactor's status numbers: HP, attack, sub attack, magic
    /// attack, defence, jump power, friction, charge time, luck, attack count, inventory size.
    /// </summary>
    [SerializeField] private Text[] m_statusNum;
    [SerializeField] private TextMeshProUGUI m_skillText;
    [SerializeField] private GameObject[] m_pageObj;
    [SerializeField] private GameObject[] m_sideArrow;
    private int m_page;

    private void Awake()
    {
        m_I = this;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the view on page 0 with the values of this moment.
    /// </summary>
    public void Status()
    {
        gameObject.SetActive(true);
        // The pad reads its page and back buttons only while nothing is selected.
        EventSystem.current.SetSelectedGameObject(null);

        PlayerStatus status = Player.I.status;
        m_charaName.text = LocalizationManager.I.GetLocalizedString("SelectChara" + GameManager.I.useChara.ToString());
        m_lvText.text = LocalizationManager.I.GetLocalizedString("Lv") + StringWidthConverter.ConvertToFullWidth((status.Lv + 1).ToString());
        m_statusNum[0].text = StringWidthConverter.ConvertToFullWidth(status.HP.ToString()) + "／" + StringWidthConverter.ConvertToFullWidth(status.HPMax.ToString());
        m_statusNum[1].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.attack * 10).ToString());
        m_statusNum[2].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.subAttack * 10).ToString());
        m_statusNum[3].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.magicAttack).ToString());
        m_statusNum[4].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.deffence * 10).ToString());
        m_statusNum[5].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.jumpPower).ToString());
        m_statusNum[6].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.friction * 10).ToString());
        m_statusNum[7].text = StringWidthConverter.ConvertToFullWidth(((Mathf.RoundToInt(status.tameTime * 10 * 10) / 10f) / 10f).ToString("F2"));
        m_statusNum[8].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(status.luck * 10).ToString());
        m_statusNum[9].text = StringWidthConverter.ConvertToFullWidth(status.attackNumMax.ToString());
        m_statusNum[10].text = StringWidthConverter.ConvertToFullWidth(status.InventorySize.ToString());

        // Page 1: each skill held once, with its count when held more than once.
        List<ItemData.Skill> skill = new List<ItemData.Skill>();
        List<int> skillCount = new List<int>();
        for (int i = 0; i < status.allSkillList.Length; i++)
        {
            if (status.allSkillList[i] == ItemData.Skill.Null)
            {
                continue;
            }
            int index = skill.IndexOf(status.allSkillList[i]);
            if (index < 0)
            {
                skill.Add(status.allSkillList[i]);
                skillCount.Add(1);
            }
            else
            {
                skillCount[index]++;
            }
        }
        string skillText = "";
        for (int i = 0; i < skill.Count; i++)
        {
            if (i > 0)
            {
                skillText += "\n";
            }
            skillText += LocalizationManager.I.GetLocalizedString("SkillName" + skill[i]);
            if (skillCount[i] > 1)
            {
                skillText += " ×" + StringWidthConverter.ConvertToFullWidth(skillCount[i].ToString());
            }
        }
        m_skillText.text = skillText;

        m_page = 0;
        ShowPage();
    }

    /// <summary>
    /// Turns the page by _changePageNum; a change past the first or last page is ignored.
    /// </summary>
    public void ChangePage(int _changePageNum)
    {
        if (m_page + _changePageNum < 0 || m_page + _changePageNum > m_pageObj.Length - 1)
        {
            return;
        }
        m_page += _changePageNum;
        SoundManager.I.PlaySE(SELabel.moveJoystick);
        ShowPage();
    }

    /// <summary>
    /// Closes the view. The callers play the sound themselves, and Maingame calls this at every
    /// end of a pause, open or not.
    /// </summary>
    public void PushBackButton()
    {
        if (GameManager.I.screenState == GameManager.ScreenEnum.MainMenu)
        {
            MainMenu.I.state = MainMenu.StateEnum.MainMenu;
        }
        gameObject.SetActive(false);
    }

    // Shows only the current page, with an arrow toward each page that remains on either side.
    private void ShowPage()
    {
        for (int i = 0; i < m_pageObj.Length; i++)
        {
            m_pageObj[i].SetActive(i == m_page);
        }
        m_sideArrow[0].SetActive(m_page > 0);
        m_sideArrow[1].SetActive(m_page < m_pageObj.Length - 1);
    }
}
