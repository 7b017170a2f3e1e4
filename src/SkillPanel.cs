/*
 * Fills a skill row with the localized name and description for an ItemData.Skill and toggles a
 * separate description window. Init does all the text work. ViewSkillEx calls Init again with the
 * stored skill before opening the window, and EraceSkillEx only hides the window.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// スキルを表示する
/// スキルを削除する
/// </summary>
public class SkillPanel : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI m_name;
    [SerializeField] TextMeshProUGUI m_skillEx;
    public GameObject m_skillExWindow;

    ItemData.Skill m_skill;

    /// <summary>
    /// LocalizationされたものをテキストにSetする
    /// </summary>
    /// <param name="_skill"></param>
    public void Init(ItemData.Skill _skill)
    {
        m_skill = _skill;
        m_skillEx.text = "スキル説明" + 0;
        gameObject.SetActive(true);
        m_skillExWindow.SetActive(false);

        // The skills listed below count as negative and get the second name color. Null hides the
        // whole panel, and every other skill stays positive.
        bool isPlus = true;
        switch (_skill)
        {
            case ItemData.Skill.Null:
                gameObject.SetActive(false);
                break;
            case ItemData.Skill.PowerDown:
            case ItemData.Skill.HpDecrease:
            case ItemData.Skill.HungerSpeedUp:
            case ItemData.Skill.ComboTimeDown:
            case ItemData.Skill.ComboScaleDown:
            case ItemData.Skill.Hunger:
                isPlus = false;
                break;
            default:
                break;
        }

        //名前の設定の最初に色を付ける(テキストの影響で色付けは一番最初にしなくてはいけない)
        //色付けは十六進数8桁
        //RRGGBBAA
        string name = LocalizationManager.I.GetLocalizedString("SkillName" + _skill);
        // For Null the name text is left as it was, and only the description is still looked up.
        if (_skill != ItemData.Skill.Null)
        {
            if (isPlus)
            {
                m_name.text = "<color=#FF0548FF>" + name + "</color>";
            }
            else
            {
                m_name.text = "<color=#00FFFFFF>" + name + "</color>";
            }
        }

        m_skillEx.text = LocalizationManager.I.GetLocalizedString("SkillEx" + _skill);
    }

    /// <summary>
    /// スキルの説明を表示する
    /// </summary>
    public void ViewSkillEx()
    {
        Init(m_skill);
        m_skillExWindow.SetActive(true);
    }

    /// <summary>
    /// スキルの説明を非表示にする。
    /// </summary>
    public void EraceSkillEx()
    {
        m_skillExWindow.SetActive(false);
    }
}
