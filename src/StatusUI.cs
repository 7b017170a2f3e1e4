/*
 * Drives the player status HUD: the HP, experience, hunger, MP, fire and breath gauges, plus an
 * animated face icon, all read from Player.I.status. UpdateHunger, UpdateMP, UpdateFire and
 * UpdateO2 add their argument to the stored player value, clamp it and redraw. UpdateHpUI and
 * UpdateExpUI only redraw from values already set elsewhere. The HP, hunger and MP gauges widen
 * their frame with the maximum value up to a cap and recenter their text over it. State shared
 * between calls is the running red-gauge coroutine, the breath damage accumulator and
 * Player.I.status.hungerOld, which records the last hunger warning transition.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatusUI : MonoBehaviour {
    //　HPゲージ
    [SerializeField] TextMeshProUGUI m_hpText;
    [SerializeField] TextMeshProUGUI m_hpTextShadow;
    [SerializeField] Image m_hpBar;
    [SerializeField] Image m_hpBarBase;
    [SerializeField] Image m_hpBarRed;

    [SerializeField] Image m_expBar;
    [SerializeField] TextMeshProUGUI m_expText, m_expTextShadow;
    [SerializeField] TextMeshProUGUI m_lvText;

    //　満腹度ゲージ
    [SerializeField] TextMeshProUGUI m_hungerText, m_hungerTextShadow;
    [SerializeField] Image m_hungerBar;
    [SerializeField] Image m_hungerBarRed;
    [SerializeField] Image m_hungerBarBase;

    //　気力ゲージ
    [SerializeField] TextMeshProUGUI m_mpText;
    [SerializeField] TextMeshProUGUI m_mpTextShadow;
    [SerializeField] Image m_mpBar;
    [SerializeField] Image m_mpBarGray;
    [SerializeField] Image m_mpBarBase;

    //　炎だめゲージ
    [SerializeField] Image m_fireBar;
    [SerializeField] Image m_fireBarGray;
    [SerializeField] Image m_fireBarBase;

    //　息ゲージ
    [SerializeField] Image m_o2Bar;

    //　アイコン
    [SerializeField] Image m_face;
    [SerializeField] Animator m_faceAnimator;
    /// <summary>
    /// Indexed by (int)GameManager.I.useChara in Start, so it needs one controller for each value
    /// of that enum, in enum order.
    /// </summary>
    [SerializeField] RuntimeAnimatorController[] m_faceAnimatorController;
    /// <summary>
    /// Last face sprite seen by LateUpdate; a change triggers resizing and re-pivoting of the icon.
    /// </summary>
    Sprite m_faceOldSprite;

    //　顔アイコンの状態
    public enum FaceEnum {
        Normal,
        Weak,
        Attack,
        Damage
    }

    /// <summary>
    /// Running red-gauge fade, kept so a new HP loss can stop it before starting another; RedGauge
    /// clears it when it finishes.
    /// </summary>
    System.Collections.IEnumerator m_RedGaugeIEnumerator;

    /// <summary>
    /// Fractional breath damage built up while O2 is below zero; each whole unit reached costs HP
    /// in UpdateO2.
    /// </summary>
    float m_o2DamageCount;

    void Awake() {
    }

    private void Start() {
        // The red bar stays hidden until an HP loss starts RedGauge.
        m_hpBarRed.gameObject.SetActive(false);
        m_faceAnimator.runtimeAnimatorController = m_faceAnimatorController[(int)GameManager.I.useChara];
        m_face.SetNativeSize();
        ChangeFace(FaceEnum.Normal);
    }

    /// <summary>
    /// HPが更新された時にHPゲージを更新する
    /// </summary>
    public void UpdateHpUI(float _oldHp, bool _isRedGauge) {
        //　HPのサイズを更新
        int width = Mathf.RoundToInt(Player.I.status.HPMax);
        // The bar grows one unit per max HP up to 250. For example, HPMax 120 gives width 120 and
        // a scale of 0.48, and HPMax 400 is capped at width 250 with a scale of 1.
        if (Player.I.status.HPMax > 250) {
            width = 250;
        }
        m_hpBarRed.fillAmount = (_oldHp / Player.I.status.HPMax) * (width / 250.0f);
        //　HP上限も更新
        m_hpBarBase.rectTransform.sizeDelta = new Vector2(width + 24, 11);
        //　HPテキスト更新
        string space = "";
        // Pads with a leading space when the plain text length is odd. For example, "5/120"
        // (length 5) gets a space, but "35/120" does not.
        if ((Player.I.status.HP.ToString() + "/" + Player.I.status.HPMax.ToString()).Length % 2 == 1) {
            space = " ";
        }
        // At 20% HP or below, the current value is shown in a separate color.
        if ((Player.I.status.HP / (float)Player.I.status.HPMax) <= 0.2) {
            m_hpText.text = space + "<color=#FF0548FF>" +
                (Player.I.status.HP.ToString()) + "</color><color=#FFFF80FF>/</color>" +
                (Player.I.status.HPMax.ToString());
        }
        else {
            m_hpText.text = space + (Player.I.status.HP.ToString()) + "<color=#FFFF80FF>/</color>" + (Player.I.status.HPMax.ToString());
        }
        m_hpTextShadow.text = m_hpText.text;
        //　ゲージを更新
        m_hpBar.fillAmount = ((float)Player.I.status.HP / Player.I.status.HPMax) * (width / 250.0f);
        //　減った分の赤ゲージを表示
        if (_isRedGauge) {
            // Only one fade runs at a time; a new loss restarts it from full brightness.
            if (m_RedGaugeIEnumerator != null) {
                StopCoroutine(m_RedGaugeIEnumerator);
            }
            m_RedGaugeIEnumerator = RedGauge(m_hpBar.fillAmount);
            StartCoroutine(m_RedGaugeIEnumerator);
        }
        //　テキスト部分を中央基準で再配置
        m_hpText.rectTransform.localPosition = new Vector3(Mathf.RoundToInt(11 + width / 2.0f), 6, 0);
        m_hpTextShadow.rectTransform.localPosition = m_hpText.rectTransform.localPosition + Vector3.right;
        // Feeds the HP ratio to the face animator, which ChangeFace also uses for attack and
        // damage.
        m_faceAnimator.SetFloat("hpRatio", Player.I.status.HP / (float)Player.I.status.HPMax);
    }

    /// <summary>
    /// Shows the red bar, holds it for 0.5 s, then fades its color from white to black over 0.5 s
    /// of scaled time before hiding it.
    /// </summary>
    IEnumerator RedGauge(float _fillAmount) {
        m_hpBarRed.color = new Color(1, 1, 1, 1);
        m_hpBarRed.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        float endTime = 0.50f;
        float time = 0;
        while (time < endTime) {
            m_hpBarRed.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(0, 0, 0, 1), time / endTime);
            time += Time.deltaTime;
            yield return null;
        }
        m_hpBarRed.gameObject.SetActive(false);
        m_RedGaugeIEnumerator = null;
    }

    // 経験値ゲージを更新
    public void UpdateExpUI(float _next) {
        // The level is displayed as Lv + 1, in full-width digits.
        m_lvText.text = StringWidthConverter.ConvertToFullWidth((Player.I.status.Lv + 1).ToString());
        string space = "";
        // _next is the experience needed for the level and nextExp the part still missing. For
        // example, _next 100 and nextExp 30 show "70/100" with a fill of 0.7.
        if ((Mathf.RoundToInt(_next - Player.I.status.nextExp).ToString() + "/" + Mathf.RoundToInt(_next).ToString()).Length % 2 == 1) {
            space = " ";
        }
        m_expText.text = space + Mathf.RoundToInt(_next - Player.I.status.nextExp).ToString() + "<color=#FFFF80FF>/</color>" + Mathf.RoundToInt(_next).ToString();
        m_expBar.fillAmount = (_next - Player.I.status.nextExp) / _next;
        m_expTextShadow.text = m_expText.text;
    }

    /// <summary>
    /// アイコンの状態変更
    /// </summary>
    public void ChangeFace(FaceEnum _faceEnum) {
        switch (_faceEnum) {
            case FaceEnum.Normal:
            case FaceEnum.Weak:
                if ((Player.I.status.HP / (float)Player.I.status.HPMax) > 0.2) {
                    m_faceAnimator.Play("normal", 0, 0f);
                }
                else {
                    m_faceAnimator.Play("weak", 0, 0f);
                }
                break;
            case FaceEnum.Attack:
                m_faceAnimator.SetFloat("hpRatio", Player.I.status.HP / (float)Player.I.status.HPMax);
                m_faceAnimator.Play("attack", 0, 0f);
                break;
            case FaceEnum.Damage:
                m_faceAnimator.SetFloat("hpRatio", Player.I.status.HP / (float)Player.I.status.HPMax);
                m_faceAnimator.Play("damage", 0, 0f);
                break;
        }
    }

    /// <summary>
    /// Animator clips can swap the sprite. Each new sprite is set to native size, and its pivot is
    /// moved to the sprite's own pivot. For example, a 64x64 sprite pivoted at (32,0) gets pivot
    /// (0.5,0).
    /// </summary>
    private void LateUpdate() {
        if (m_faceOldSprite != m_face.sprite) {
            m_faceOldSprite = m_face.sprite;
            m_face.SetNativeSize();
            m_face.rectTransform.sizeDelta = new Vector2(m_face.rectTransform.sizeDelta.x, m_face.rectTransform.sizeDelta.y);
            Sprite sprite = m_face.sprite;
            m_face.rectTransform.pivot = new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height);
        }
    }

    // 満腹度ゲージを更新
    public void UpdateHunger(int _hunger) {
        if (Player.I.state == Player.StateEnum.Die) {
            return;
        }
        Player.I.status.hunger += _hunger;
        if (Player.I.status.hunger > Player.I.status.hungetPlusPoint + 100) {
            Player.I.status.hunger = Player.I.status.hungetPlusPoint + 100;
        }
        // Hunger that would go below zero is taken from HP instead. For example, hunger 3 with
        // _hunger -5 costs 2 HP and leaves hunger at 0.
        if (Player.I.status.hunger < 0) {
            Player.I.UpdateHp(Player.I.status.hunger, true, false);
            Player.I.status.hunger = 0;
        }
        // The maximum is hungetPlusPoint + 100, and the width is capped at 200. A maximum of 150
        // gives width 150, so a full bar fills 0.75, which is also the red bar's fill.
        int width = Mathf.RoundToInt(Player.I.status.hungetPlusPoint + 100);
        if (width > 200) {
            width = 200;
        }
        string space = "";
        if ((Player.I.status.hunger.ToString() + "/" + Player.I.status.HPMax.ToString()).Length % 2 == 1) {
            space = " ";
        }
        if ((Player.I.status.hunger / (float)(Player.I.status.hungetPlusPoint + 100)) <=
            0.2) {
            m_hungerText.text = space + "<color=#FF0548FF>" +
                (Player.I.status.hunger.ToString("F0")) + "</color><color=#FFFF80FF>/</color>" +
                ((Player.I.status.hungetPlusPoint + 100).ToString("F0"));
        }
        else {
            m_hungerText.text = space + (Player.I.status.hunger.ToString("F0")) + "<color=#FFFF80FF>/</color>" + ((Player.I.status.hungetPlusPoint + 100).ToString("F0"));
        }
        m_hungerTextShadow.text = m_hungerText.text;
        //　ゲージを更新
        m_hungerBarBase.rectTransform.sizeDelta = new Vector2(width + 25, 13);
        m_hungerBar.fillAmount = ((float)Player.I.status.hunger) / (Player.I.status.hungetPlusPoint + 100) * (width / 200.0f);
        m_hungerBarRed.fillAmount = (width / 200.0f);
        m_hungerText.rectTransform.localPosition = new Vector3(
            Mathf.RoundToInt(12 + width / 2.0f), 6, 0);
        m_hungerTextShadow.rectTransform.localPosition = m_hungerText.rectTransform.localPosition + Vector3.right;
        // Entering the 0–20% band plays red-bar animation 0 and the "Hunger0" message once.
        // hungerOld is updated only on these transitions, which keeps repeat calls inside the band
        // silent.
        if ((Player.I.status.hunger / (float)(Player.I.status.hungetPlusPoint + 100)) <= 0.20
            &&
            Player.I.status.hunger > 0) {
            // 前まで20%を超えていたらもしくはまだ空腹度0を迎えていなければ処理（演出）を行う
            if ((Player.I.status.hungerOld / (float)(Player.I.status.hungetPlusPoint + 100)) > 0.20
                 || Player.I.status.hungerOld <= 0) {
                m_hungerBarRed.gameObject.SetActive(true);
                m_hungerBarRed.GetComponent<SimpleAnimation>().PlayIndex(0);
                m_hungerBarRed.GetComponent<SimpleAnimation>().GetStateIndex(0).speed = 1;
                // Messageに表示
                Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("Hunger0"), false, false, false);
                Player.I.status.hungerOld = Player.I.status.hunger;

            }
        }
        // Reaching zero plays animation 1 and the "Hunger1" message once.
        if (Player.I.status.hunger <= 0 && Player.I.status.hungerOld > 0) {
            m_hungerBarRed.gameObject.SetActive(true);
            m_hungerBarRed.GetComponent<SimpleAnimation>().PlayIndex(1);
            m_hungerBarRed.GetComponent<SimpleAnimation>().GetStateIndex(1).speed = 1;
            Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("Hunger1"), false, false, false);
            Player.I.status.hungerOld = Player.I.status.hunger;
        }
        // Climbing back above 20% hides the red bar and re-arms the warnings.
        if ((Player.I.status.hunger / (float)(Player.I.status.hungetPlusPoint + 100)) > 0.20
            && (Player.I.status.hungerOld / (float)(Player.I.status.hungetPlusPoint + 100))
            <= 0.20) {
            m_hungerBarRed.gameObject.SetActive(false);
            Player.I.status.hungerOld = Player.I.status.hunger;
        }
    }

    // 気力ゲージを更新
    public void UpdateMP(int _mp) {
        if (Player.I.state == Player.StateEnum.Die) {
            return;
        }
        Player.I.status.hunger += _mp;
        if (Player.I.status.hunger > Player.I.status.hungetPlusPoint + 100) {
            Player.I.status.hunger = Player.I.status.hungetPlusPoint + 100;
        }
        int width = Mathf.RoundToInt(Player.I.status.hungetPlusPoint + 100);
        if (width > 200) {
            width = 200;
        }
        string space = "";
        if ((Player.I.status.hunger.ToString() + "/" + Player.I.status.HPMax.ToString()).Length % 2 == 1) {
            space = " ";
        }
        //　気力少ない場合
        if (Player.I.status.hunger < Player.I.status.ogreMp) {
            m_mpText.text = space + "<color=#FF0548FF>" + (Player.I.status.hunger.ToString("F0")) + "</color><color=#FFFF80FF>/</color>" + ((Player.I.status.hungetPlusPoint + 100).ToString("F0"));
            m_mpBar.gameObject.SetActive(false);
            m_mpBarGray.gameObject.SetActive(true);
        }
        else {
            m_mpText.text = space + (Player.I.status.hunger.ToString("F0")) + "<color=#FFFF80FF>/</color>" + (Player.I.status.hungetPlusPoint + 100).ToString("F0");
            m_mpBar.gameObject.SetActive(true);
            m_mpBarGray.gameObject.SetActive(false);
        }
        m_mpTextShadow.text = m_mpText.text;
        //　ゲージを更新
        m_mpBarBase.rectTransform.sizeDelta = new Vector2(width + 27, 14);
        m_mpBar.fillAmount = ((float)Player.I.status.hunger) / (Player.I.status.hungetPlusPoint + 100) * (width / 200.0f);
        m_mpBarGray.fillAmount = m_mpBar.fillAmount;
        m_mpText.rectTransform.localPosition = new Vector3(
            Mathf.RoundToInt(13 + width / 2.0f), 6, 0);
        m_mpTextShadow.rectTransform.localPosition = m_mpText.rectTransform.localPosition + Vector3.right;
    }

    // 炎
    public void UpdateFire(int _fire) {
        if (Player.I.state == Player.StateEnum.Die) {
            return;
        }
        Player.I.status.fire += _fire;
        if (Player.I.status.fire > 100f) {
            Player.I.status.fire = 100f;
        }
        int width = 100;
        // Below 10, the gray bar replaces the normal one.
        if (Player.I.status.fire < 10f) {
            m_fireBar.gameObject.SetActive(false);
            m_fireBarGray.gameObject.SetActive(true);
        }
        else {
            m_fireBar.gameObject.SetActive(true);
            m_fireBarGray.gameObject.SetActive(false);
        }
        m_fireBarBase.rectTransform.sizeDelta = new Vector2(width + 22, 12);
        m_fireBar.fillAmount = Player.I.status.fire / 100.0f * (width / 200.0f);
        m_fireBarGray.fillAmount = m_fireBar.fillAmount;
    }

    /// <summary>
    /// O2 is a 0–1 ratio capped at 1. The "LessO2" and "ZeroO2" messages fire only when a change
    /// crosses 0.30 or 0.
    /// </summary>
    public void UpdateO2(float _o2) {
        float old = Player.I.status.o2;
        Player.I.status.o2 += _o2;
        if (Player.I.status.o2 > 1) {
            Player.I.status.o2 = 1;
        }
        if (Player.I.status.o2 <= 0.30 && old > 0.30) {
            Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("LessO2"), false, false, false);
        }
        if (Player.I.status.o2 <= 0f && old > 0f) {
            Message.I.StartMessage(LocalizationManager.I.GetLocalizedString("ZeroO2"), false, false, false);
        }
        if (Player.I.status.o2 < 0) {
            // The overdraw is scaled by 30 and accumulated. With _o2 -0.01 per call at zero, the
            // counter goes -0.3, -0.6, -0.9, -1.2, and damage hits on the fourth call, leaving
            // -0.2. Damage is max(HPMax/100, 1) truncated, so HPMax 250 loses 2.
            m_o2DamageCount += Player.I.status.o2 * 30f;
            Player.I.status.o2 = 0;
            if (m_o2DamageCount <= -1) {
                m_o2DamageCount += 1;
                Player.I.UpdateHp((int)(-Mathf.Max(Player.I.status.HPMax / 100.0f, 1.0f)), true, false);
            }
        }
        else {
            // Any call that leaves O2 at zero or above clears the accumulator.
            m_o2DamageCount = 0;
        }
        m_o2Bar.fillAmount = Player.I.status.o2;
        // The lerp factor is o2 × 1.3 − 0.3, and Color.Lerp clamps it to 0–1. The bar is fully
        // gray at O2 1 and fully red at about 0.23 or below.
        m_o2Bar.color = Color.Lerp(new Color(1, 0, 0, 1), new Color(0.5f, 0.5f, 0.5f, 1), Player.I.status.o2 * 1.3f - 0.3f);
    }
}
