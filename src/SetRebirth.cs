/*
 * Keeps the rebirth count stored on MainMenu within 0..rebirthNumMax and shows it as localized,
 * full-width text. On enable it fills the heading with the maximum and calls ChangeRebirthNum(0),
 * which clamps and redraws without changing the value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetRebirth : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_upRebirthText;
    [SerializeField] private Text m_rebirthText;
    public buttonScript m_upButton;
    public buttonScript m_downButton;
    private static SetRebirth m_I;
    private void Awake()
    {
        m_I = this;
    }
    /// <summary>
    /// Falls back to finding the object named SetRebirth when Awake has not set m_I.
    /// </summary>
    public static SetRebirth I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SetRebirth").GetComponent<SetRebirth>();
            }
            return m_I;
        }
    }

    private void OnEnable()
    {
        m_upRebirthText.text = string.Format(LocalizationManager.I.GetLocalizedString("UpRebirth"), StringWidthConverter.ConvertToFullWidth(MainMenu.I.rebirthNumMax.ToString()));

        ChangeRebirthNum(0);
    }

    /// <summary>
    /// Adds the change, then clamps: with a maximum of 3, a count of 3 plus 1 stays 3, and 0 minus
    /// 1 stays 0. A count of zero shows the NoRebirth text. MainMenu.I.ChangeRebirthNum is then
    /// called with 0 once the value is clamped.
    /// </summary>
    public void ChangeRebirthNum(int _changeNum)
    {
        MainMenu.I.rebirthNum += _changeNum;
        if (MainMenu.I.rebirthNum < 0)
        {
            MainMenu.I.rebirthNum = 0;
        }

        if (MainMenu.I.rebirthNum >= MainMenu.I.rebirthNumMax)
        {
            MainMenu.I.rebirthNum = MainMenu.I.rebirthNumMax;
        }
        if (MainMenu.I.rebirthNum == 0)
        {
            m_rebirthText.text = LocalizationManager.I.GetLocalizedString("NoRebirth");
        }
        else
        {
            m_rebirthText.text = string.Format(LocalizationManager.I.GetLocalizedString("RebirthNum"), StringWidthConverter.ConvertToFullWidth(MainMenu.I.rebirthNum.ToString()));
        }

        MainMenu.I.ChangeRebirthNum(0);
    }

    public void PushBackButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
        this.gameObject.SetActive(false);
    }
}
