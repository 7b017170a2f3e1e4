/*
 * Runs and shows a floor timer, either counting down from a 10-minute limit or counting up for a
 * time attack. Init must be called first to choose the mode, show the matching widgets and set the
 * start time. Update then advances time in unscaled seconds only while the floor change has
 * finished and the game is in play, inventory or jump-wait state. UpdateTimeText formats the
 * display and, in limit mode, kills the player when the time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeAttack : MonoBehaviour {
    //　制限時間
    public float time;
    public float limitTime;
    //　プライベート
    int m_min;
    float m_sec;

    public enum TimeAttackTypeEnum {
        TimeLimit, TimeAttack, None
    }
    public TimeAttackTypeEnum timeAttackType;

    [SerializeField] TextMeshProUGUI m_timeAttackText;
    [SerializeField] TextMeshProUGUI[] m_timeLimitText;
    [SerializeField] Image m_baseImage;
    [SerializeField] Sprite[] m_baseSprite;
    [SerializeField] Image m_timeGauge;

    /// <summary>
    /// Shows the panel and resets the limit to 600 s, with elapsed time starting at _timeInit. The
    /// None mode hides everything and returns early.
    /// </summary>
    public void Init(TimeAttackTypeEnum _timeAttackType, float _timeInit) {
        gameObject.SetActive(true);
        m_baseImage.gameObject.SetActive(true);
        timeAttackType = _timeAttackType;
        limitTime = 10 * 60;
        time = _timeInit;
        m_min = 0;
        m_sec = 0;
        switch (timeAttackType) {
            case TimeAttackTypeEnum.TimeLimit:
                m_timeAttackText.gameObject.SetActive(false);
                m_timeLimitText[0].gameObject.SetActive(true);
                m_timeLimitText[1].gameObject.SetActive(true);
                m_timeGauge.gameObject.SetActive(true);
                break;
            case TimeAttackTypeEnum.TimeAttack:
                m_timeAttackText.gameObject.SetActive(true);
                m_timeLimitText[0].gameObject.SetActive(false);
                m_timeLimitText[1].gameObject.SetActive(false);
                m_timeGauge.gameObject.SetActive(false);
                break;
            case TimeAttackTypeEnum.None:
                m_timeAttackText.gameObject.SetActive(false);
                m_timeLimitText[0].gameObject.SetActive(false);
                m_timeLimitText[1].gameObject.SetActive(false);
                m_timeGauge.gameObject.SetActive(false);
                m_baseImage.gameObject.SetActive(false);
                return;
        }
        // The base sprite is indexed by mode, so only the first two entries are used.
        m_baseImage.sprite = m_baseSprite[(int)timeAttackType];
        UpdateTimeText();
    }

    private void Update() {
        if (!Maingame.I.m_isEndChangeFloor) {
            return;
        }
        if (Maingame.I.state != Maingame.StateEnum.Game && Maingame.I.state != Maingame.StateEnum.Inventory && Maingame.I.state != Maingame.StateEnum.JumpWait) {
            return;
        }
        // Uses unscaled time, so the clock keeps running even if time scale changes.
        time += Time.unscaledDeltaTime;
        UpdateTimeText();
    }

    void UpdateTimeText() {
        switch (timeAttackType) {
            case TimeAttackTypeEnum.TimeLimit:
                // Remaining time is limitTime − time, floored at 0. At zero, a huge HP loss is
                // applied, but only while the player is not already dead.
                float limitTimeValue = limitTime - time;
                // 制限時間してたら死亡演出へ
                if (limitTimeValue < 0) {
                    limitTimeValue = 0;
                    if (Player.I.state != Player.StateEnum.Die) {
                        Player.I.UpdateHp(-99999999, false, false);
                    }
                }
                // A "0" is added by hand because "F2" does not pad. For example, 65.5 s remaining
                // shows "01:05.50", and the gauge fills 65.5/600.
                m_min = Mathf.FloorToInt(limitTimeValue / 60.0f);
                m_sec = limitTimeValue % 60;
                if (m_sec < 10) {
                    m_timeLimitText[0].text = m_min.ToString("D2") + ":0" + m_sec.ToString("F2");
                }
                else {
                    m_timeLimitText[0].text = m_min.ToString("D2") + ":" + m_sec.ToString("F2");
                }
                m_timeLimitText[1].text = m_timeLimitText[0].text;
                m_timeGauge.fillAmount = limitTimeValue / limitTime;
                break;
            case TimeAttackTypeEnum.TimeAttack:
                // This mode shows elapsed time in full-width digits, with a full-width colon and
                // zero.
                m_min = Mathf.FloorToInt(time / 60.0f);
                m_sec = time % 60;
                if (m_sec < 10) {
                    m_timeAttackText.text = StringWidthConverter.ConvertToFullWidth(m_min.ToString("D2")) + "：０" + StringWidthConverter.ConvertToFullWidth(m_sec.ToString("F2"));
                }
                else {
                    m_timeAttackText.text = StringWidthConverter.ConvertToFullWidth(m_min.ToString("D2")) + "：" + StringWidthConverter.ConvertToFullWidth(m_sec.ToString("F2"));
                }
                break;
        }
    }
}
