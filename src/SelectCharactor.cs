/*
 * Drives the character selection screen. A row of five toggles picks a character; the picked one
 * is animated and lit while the rest are dimmed, and a two-page status window shows that
 * character's starting stats. On enable it waits a frame, syncs the toggles to
 * GameManager.I.useChara, unlocks toggles from a saved bit mask and calls ChangeCharactor.
 * ChangeCharactor restarts the ink and face animations and starts WaitSumi, which after a short
 * real-time delay copies the stats from status.EnhanceInitStatus into status and into the texts.
 * PushBackButton commits the choice to the save file, GameManager, the status button and the
 * player, then hides the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class SelectCharactor : MonoBehaviour
{
    /// <summary>
    /// Finds the component on the object named SelectChara when Awake has not set m_I yet; Unity's
    /// bool check also treats a destroyed instance as missing.
    /// </summary>
    public static SelectCharactor I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("SelectChara").GetComponent<SelectCharactor>();
            }
            return m_I;
        }
    }
    private static SelectCharactor m_I;
    /// <summary>
    /// Cast to int, this indexes the toggle, animator, image and face arrays, so all of those
    /// arrays must share the enum's order.
    /// </summary>
    private Player.CharaEnum m_selectChara;
    /// <summary>
    /// WaitSumi asks this object for the chosen character's initial stats through
    /// EnhanceInitStatus, then writes them back into its Init fields.
    /// </summary>
    public PlayerStatus status;
    [SerializeField] private GameObject m_blackPlate;
    [SerializeField] private Animator[] m_charaAnimator;
    [SerializeField] private Image[] m_charaImage;
    /// <summary>
    /// WaitSumi writes indices 0 to 10, so at least eleven texts are needed.
    /// </summary>
    [SerializeField] private Text[] m_statusNum;
    [SerializeField] private Text m_charaName;
    [SerializeField] private Text m_charaNameShadow;
    [SerializeField] private Toggle[] m_toggle;
    /// <summary>
    /// Lock icons, indexed like m_toggle and shown in place of a toggle whose character is not
    /// unlocked.
    /// </summary>
    [SerializeField] private Image[] m_toggleRockIcon;

    [SerializeField] private Animator m_sumi;
    [SerializeField] private Animator m_sumi2;
    [SerializeField] private Animator m_mask;
    [SerializeField] private Animator m_name;
    [SerializeField] private Animator m_statusWindow;
    [SerializeField] private Sprite[] m_faceSprite;
    [SerializeField] private Image m_face;
    [SerializeField] private Image m_faceWhite;
    [SerializeField] private Animator m_faceWhiteAnimator;
    [SerializeField] private StatusButton m_statusButton;
    [SerializeField] private TextMeshProUGUI m_exText;
    /// <summary>
    /// ChangePageIEnumerator shows index 1 on page 0 and index 0 on page 1, so each arrow points
    /// toward the other page.
    /// </summary>
    [SerializeField] private GameObject[] m_sideArrow;
    [SerializeField] private GameObject[] m_pageObj;
    /// <summary>
    /// Current status page; ChangePage keeps it within 0..1.
    /// </summary>
    private int m_page;
    /// <summary>
    /// <para>-1 : 初回TRUE</para>
    /// <para>それ以降は選択してたキャラクター</para>
    /// </summary>
    private int m_oldSelectChara;

    /// <summary>
    /// Handle of the running WaitSumi, so a newer selection can stop it; WaitSumi sets it back to
    /// null when it finishes.
    /// </summary>
    private IEnumerator m_waitSumiIEnumerator;
    private void Awake()
    {
        m_I = this;
    }

    private void OnEnable()
    {
        StartCoroutine(OnEnableWait());
    }

    //キャラ選択呼び出し用
    private IEnumerator OnEnableWait()
    {
        // Runs the setup one frame after enabling rather than inside OnEnable itself.
        yield return null;
        m_selectChara = GameManager.I.useChara;
        //トグル全て未選択
        for (int _cnt = 0; _cnt < m_toggle.Length; _cnt++)
        {
            m_toggle[_cnt].isOn = false;
        }
        //使用キャラトグルを選択
        m_toggle[(int)m_selectChara].Select();
        // Select gives the toggle UI navigation focus, while isOn marks it as the chosen one.
        m_toggle[(int)m_selectChara].isOn = true;
        //キャラクターアニメ初期化
        for (int i = 0; i < m_charaAnimator.Length; i++)
        {
            m_charaAnimator[i].Play("ground");
            // A y of -10 and 60% grey mark an unselected character; ChangeCharactor restores these
            // same values when deselecting.
            m_charaAnimator[i].GetComponent<RectTransform>().localPosition = new Vector3(m_charaAnimator[i].GetComponent<RectTransform>().localPosition.x, -10, 0);
            m_charaImage[i].color = new Color(0.6f, 0.6f, 0.6f, 1f);
        }
        // Reset to -1 so the next ChangeCharactor skips its early return, even though
        // m_selectChara already matches the toggle that is on.
        m_oldSelectChara = -1;
        // Centres the backing plate on the camera at z -500.
        m_blackPlate.transform.position = new Vector3(CameraController.I.transform.position.x, CameraController.I.transform.position.y, -500);

        //使用可能キャラ切替
        int _useChara = ES3.Load("isUseChara", 0);
        if (_useChara == 0)
        {
            ES3.Save("isUseChara", 1);
            _useChara = 1;
        }
        for (int i = 0; i < 5; i++)
        {
            // Tests bit i, because OR-ing in 2^i leaves the value unchanged only when that bit is
            // already set. For a mask of 5 (binary 101), toggles 0 and 2 are shown, and 1, 3 and 4
            // show their lock icons.
            if (_useChara == (_useChara | Mathf.RoundToInt(Mathf.Pow(2, i))))
            {
                m_toggle[i].gameObject.SetActive(true);
                m_toggleRockIcon[i].gameObject.SetActive(false);
            }
            else
            {
                m_toggle[i].gameObject.SetActive(false);
                m_toggleRockIcon[i].gameObject.SetActive(true);
            }
        }
        ChangeCharactor();
    }

    /// <summary>
    /// Applies whichever toggle is on: it deselects the previous character, plays a per-character
    /// pose, then restarts the ink, mask, name and face animations and the status refresh. If no
    /// toggle is on, no character changes, but the effects still replay for the current
    /// m_selectChara.
    /// </summary>
    public void ChangeCharactor()
    {
        //使用キャラクターを決める
        for (int i = 0; i < m_toggle.Length; i++)
        {
            if (m_toggle[i].isOn)
            {
                //前回と同じキャラを指定した場合は戻す
                if (m_selectChara == (Player.CharaEnum)i && m_oldSelectChara >= 0)
                {
                    return;
                }
                if (m_oldSelectChara >= 0) 
                {//前回選択を削除
                    m_charaAnimator[m_oldSelectChara].Play("ground");
                    m_charaAnimator[m_oldSelectChara].GetComponent<RectTransform>().localPosition = new Vector3(m_charaAnimator[m_oldSelectChara].GetComponent<RectTransform>().localPosition.x, -10, 0);
                    m_charaImage[m_oldSelectChara].color = new Color(0.6f, 0.6f, 0.6f, 1f);
                }
                //キャラクターのアニメーションを変える
                m_selectChara = (Player.CharaEnum)i;
                // Default pose and height, kept if the switch below matches no case.
                string _anim = "jumpEnd";
                int _y = 10;
                switch (m_selectChara)
                {
                    case Player.CharaEnum.Ninja:
                        _anim = "groundSubWepon";
                        _y = -10;
                        break;
                    case Player.CharaEnum.Geisya:
                        _anim = "jumpEnd";
                        _y = 10;
                        break;
                    case Player.CharaEnum.Musya:
                        _anim = "attack0";
                        _y = 10;
                        break;
                    case Player.CharaEnum.Magician:
                        _anim = "magic";
                        _y = -10;
                        break;
                    case Player.CharaEnum.Master:
                        _anim = "attack0";
                        _y = 0;
                        break;
                }
                // The chosen character gets the pose and y picked in the switch and is lit at full
                // white.
                m_charaAnimator[i].Play(_anim);
                m_charaAnimator[i].GetComponent<RectTransform>().localPosition = new Vector3(m_charaAnimator[i].GetComponent<RectTransform>().localPosition.x, _y, 0);
                m_charaImage[i].color = new Color(1f, 1f, 1f, 1f);
                m_oldSelectChara = i;
                // Stops at the first toggle that is on.
                break;
            }
        }
        SoundManager.I.PlaySE(SELabel.push);
        // Random rotations make each switch's ink look different. Playing with normalized time 0
        // restarts each animation even if it is already running.
        m_sumi.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        m_sumi2.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        m_mask.Play("mask", 0, 0);
        m_sumi.Play("sumi", 0, 0);
        m_sumi2.Play("sumi2", 0, 0);
        m_name.Play("name", 0, 0);
        m_faceWhiteAnimator.Play("faceWhite", 0, 0);
        m_face.sprite = m_faceSprite[(int)(m_selectChara)];
        //Spriteのサイズ取得
        m_face.SetNativeSize();
        // Native pixel size divided by 100, so a 200x100 sprite becomes 2x1. The pivot then
        // becomes the sprite's own pivot as a 0..1 fraction: a pivot of (100, 0) on that sprite
        // gives (0.5, 0).
        m_face.rectTransform.sizeDelta = new Vector2(m_face.rectTransform.sizeDelta.x / 100, m_face.rectTransform.sizeDelta.y / 100);
        Sprite _sprite = m_face.sprite;
        m_face.rectTransform.pivot = new Vector2(_sprite.pivot.x / _sprite.rect.width, _sprite.pivot.y / _sprite.rect.height);

        // Both page arrows stay hidden until WaitSumi brings the window back.
        m_sideArrow[0].SetActive(false);
        m_sideArrow[1].SetActive(false);

        m_faceWhite.sprite = m_faceSprite[(int)(m_selectChara)];


        // Stops an unfinished WaitSumi, so rapid switching lets only the latest one fill the
        // stats.
        if (m_waitSumiIEnumerator != null)
        {
            StopCoroutine(m_waitSumiIEnumerator);
        }
        m_waitSumiIEnumerator = WaitSumi();
        StartCoroutine(m_waitSumiIEnumerator);
    }

    /// <summary>
    /// Hides the status window and waits 0.05 s of unscaled time. It then writes the selected
    /// character's initial stats into status and the texts, sets the localized name and
    /// description, resets to page 0 and shows the window again.
    /// </summary>
    private IEnumerator WaitSumi()
    {
        m_statusWindow.Play("windowOut", 0, 0);

        yield return new WaitForSecondsRealtime(0.05f);
        PlayerInitStatus _status = status.EnhanceInitStatus(m_selectChara);
        status.HPMaxInit = _status.hp;
        m_statusNum[0].text = StringWidthConverter.ConvertToFullWidth(_status.hp.ToString());
        status.attackInit = _status.attack;
        // Displayed values are scaled, rounded and turned into full-width digits. An attack of 1.3
        // shows as 13, while magic attack, jump power, attack count and inventory size show
        // unscaled.
        m_statusNum[1].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.attack * 10 * 1).ToString());
        status.subAttackInit = _status.subAttack;
        m_statusNum[2].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.subAttack * 10 * 1).ToString());
        status.magicAttackInit = _status.magicAttack;
        m_statusNum[3].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.magicAttack * 1).ToString());
        status.deffenceInit = _status.deffence;
        m_statusNum[4].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.deffence * 10 * 1).ToString());
        status.jumpPowerInit = _status.jumpPower;
        m_statusNum[5].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.jumpPower * 1).ToString());
        status.frictionInit = _status.friction;
        m_statusNum[6].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.friction * 10).ToString());
        status.tameJumpScale = _status.tameJumpScale;
        status.tameTimeInit = _status.tameTime;
        // Rounds charge time to hundredths and prints two decimals: 0.456 becomes 45.6, rounds to
        // 46, and shows as 0.46.
        m_statusNum[7].text = StringWidthConverter.ConvertToFullWidth((((Mathf.RoundToInt(_status.tameTime * 10 * 10) / 10f) / 10f).ToString("F2")));
        status.luckInit = _status.luck;
        m_statusNum[8].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.luck * 10 * 1).ToString());
        status.HPhealSpeedInit = _status.HPhealSpeed;
        status.jumpNumMaxInit = _status.jumpNumMax;
        status.extraLife = _status.extraLife;
        status.minimapWidthInit = _status.minimapWidth;
        status.ComboTimeInit = _status.comboTime;
        status.ComboScaleInit = _status.comboScale;
        status.LvPowerUpScale = _status.lvPowerUpScale;
        status.nextExpScale = _status.nextExpScale;
        status.attackNumMaxInit = _status.attackNumMax;
        status.InventorySizeInit = _status.inventorySize;
        m_statusNum[9].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.attackNumMax * 1).ToString());
        m_statusNum[10].text = StringWidthConverter.ConvertToFullWidth(Mathf.RoundToInt(_status.inventorySize * 1).ToString());
        // Localization keys are built from the enum name, e.g. SelectCharaNinja and
        // SelectCharaNinjaEx.
        string _name = "SelectChara" + m_selectChara.ToString();
        m_charaName.text = LocalizationManager.I.GetLocalizedString(_name);
        m_charaNameShadow.text = LocalizationManager.I.GetLocalizedString(_name);
        m_exText.text = LocalizationManager.I.GetLocalizedString(_name + "Ex");

        // Every refresh returns to page 0 with only the forward arrow shown.
        m_page = 0;
        for (int i = 0; i < m_pageObj.Length; i++)
        {
            m_pageObj[i].SetActive(false);
        }
        m_sideArrow[0].SetActive(false);
        m_sideArrow[1].SetActive(true);
        m_pageObj[0].SetActive(true);
        m_statusWindow.Play("windowIn", 0, 0);
        m_waitSumiIEnumerator = null;
    }

    /// <summary>
    /// Each frame, every character image is re-sized to the sprite it currently shows, using the
    /// same divide-by-100 and pivot rule as the face.
    /// </summary>
    private void LateUpdate()
    {
        for (int i = 0; i < m_charaAnimator.Length; i++)
        {
            //Spriteのサイズ取得
            m_charaImage[i].SetNativeSize();
            m_charaImage[i].rectTransform.sizeDelta = new Vector2(m_charaImage[i].rectTransform.sizeDelta.x / 100, m_charaImage[i].rectTransform.sizeDelta.y / 100);
            Sprite _sprite = m_charaImage[i].sprite;
            m_charaImage[i].rectTransform.pivot = new Vector2(_sprite.pivot.x / _sprite.rect.width, _sprite.pivot.y / _sprite.rect.height);

            if (m_selectChara == (Player.CharaEnum)i)
            {
                // Random flip of the chosen character. At 60 fps the range is about 0..100, so the
                // chance is roughly 1 in 100 per frame. Range(0, 2) returns 0 or 1, which makes
                // the x scale -1 or 1.
                if (UnityEngine.Random.Range(0, 60f * Time.deltaTime * 100) < 1f)
                {
                    m_charaImage[i].rectTransform.localScale = new Vector3(UnityEngine.Random.Range(0, 2) * 2 - 1, 1, 1);
                }
            }
            else
            {
                // Unselected characters are always set back to unflipped.
                m_charaImage[i].rectTransform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Commits the choice by saving it under useChara and setting GameManager first, since the next
    /// two calls read GameManager.I.useChara. It then hides the screen and puts the menu back in
    /// its MainMenu state.
    /// </summary>
    public void PushBackButton()
    {
        SoundManager.I.PlaySE(SELabel.push);
        ES3.Save("useChara", m_selectChara);
        GameManager.I.useChara = m_selectChara;
        m_statusButton.ChangeCharactor(GameManager.I.useChara);
        Player.I.Init(GameManager.I.useChara);
        this.gameObject.SetActive(false);
        MainMenu.I.state = MainMenu.StateEnum.MainMenu;
    }

    /// <summary>
    /// Moves to the toggle right of the chosen one only if that neighbour is active, so a locked
    /// neighbour blocks the move rather than being skipped. The i &lt; 4 guard stops at the fifth
    /// toggle. The break keeps the loop from reaching the toggle it just turned on and stepping
    /// again.
    /// </summary>
    public void PushRight()
    {
        for (int i = 0; i < m_toggle.Length; i++)
        {
            if (m_toggle[i].isOn)
            {
                if(i < 4)
                {
                    if (m_toggle[i + 1].gameObject.activeSelf)
                    {
                        m_toggle[i + 1].isOn = true;
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same as PushRight, stepping toward index 0.
    /// </summary>
    public void PushLeft()
    {
        for (int i = 0; i < m_toggle.Length; i++)
        {
            if (m_toggle[i].isOn)
            {
                if (i > 0)
                {
                    if (m_toggle[i - 1].gameObject.activeSelf)
                    {
                        m_toggle[i - 1].isOn = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Steps the page by the given amount and ignores any step that would leave 0..1, so +1 on page
    /// 1 does nothing. A running page transition is stopped before the new one starts.
    /// </summary>
    public void ChangePage(int _changePageNum)
    {
        if (m_page + _changePageNum < 0||m_page + _changePageNum > 1)
        {
            return;
        }
        m_page += _changePageNum;
        if (m_changePageIEnumerator != null)
        {
            StopCoroutine(m_changePageIEnumerator);
        }
        m_changePageIEnumerator = ChangePageIEnumerator();
        StartCoroutine(m_changePageIEnumerator);
    }

    /// <summary>
    /// Hides all pages and arrows, plays windowOut and waits 5/60 s of unscaled time. It then shows
    /// the new page with windowIn, waits again, and shows only the arrow toward the other page.
    /// </summary>
    private IEnumerator ChangePageIEnumerator()
    {
        for (int i = 0; i < m_pageObj.Length; i++)
        {
            m_pageObj[i].SetActive(false);
        }
        m_sideArrow[0].SetActive(false);
        m_sideArrow[1].SetActive(false);
        m_statusWindow.Play("windowOut", 0, 0);
        yield return new WaitForSecondsRealtime(5f/60f);
        m_statusWindow.Play("windowIn", 0, 0);
        m_pageObj[m_page].SetActive(true);
        yield return new WaitForSecondsRealtime(5f / 60f);
        if (m_page <= 0)
        {
            m_page = 0;
            m_sideArrow[1].SetActive(true);
        }
        else if (m_page >= 1)
        {
            m_page = 1;
            m_sideArrow[0].SetActive(true);
        }
        else
        {
            m_sideArrow[0].SetActive(true);
            m_sideArrow[1].SetActive(true);
        }
        m_changePageIEnumerator = null;
    }

    private IEnumerator m_changePageIEnumerator;
}
