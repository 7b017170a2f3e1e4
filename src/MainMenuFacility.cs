/*
 * A facility in the main-menu world that reacts to the player walking over it through 2D trigger
 * callbacks. Init reads the facility's saved level and other ES3 values to decide whether it
 * appears and whether its action button may be shown. It also picks a sprite stage and minimap
 * collider from the level. Entering the trigger switches to the on sprite and animation and calls
 * Init on the facility and build-up buttons; leaving reverses this. TypeEnum names are used to
 * build save and localization keys, so renaming a member changes which keys are read.
 */
using UnityEngine;
using TMPro;

public class MainMenuFacility : MonoBehaviour
{
    /// <summary>
    /// Null is passed to the buttons' Init to mean that their current type should be kept.
    /// </summary>
    public enum TypeEnum
    {
        Maingame,
        Rebirth,
        RiseInfinity,
        SideInfinity,
        House,
        Smith,
        JudgeHouse,
        ToolShop,
        BattleLog,
        CharaEnhance,
        SelectChara,
        EnemyInfinity,
        DownInfinity,
        Null
    }
    public TypeEnum type;
    [SerializeField] MainMenu m_mainMenu;
    [SerializeField] MainMenuFacilittyButton m_button;
    [SerializeField] Sprite[] m_onSprite;
    [SerializeField] Sprite[] m_offSprite;
    [SerializeField] SpriteRenderer m_spriteRenderer;
    [SerializeField] Animator m_animator;
    /// <summary>
    /// Height above the facility at which its action button is placed.
    /// </summary>
    public float m_yOffset;
    [SerializeField] SpriteRenderer[] m_minimapIcon;

    /// <summary>
    /// Whether the player is inside the trigger; Init uses it to choose between the on and off
    /// sprites.
    /// </summary>
    public bool isOn;
    /// <summary>
    /// One object per sprite stage; Init leaves only the one at m_objNum active, and the
    /// DownInfinity launch leaves only the last one active.
    /// </summary>
    public GameObject[] minimapCollider;

    /// <summary>
    /// Stage index into the sprite arrays and minimapCollider; types Init does not stage keep their
    /// earlier value, initially 0.
    /// </summary>
    int m_objNum;

    /// <summary>
    /// When false, the facility button is not shown; the build-up button still appears, which is
    /// how a level-0 facility can be built.
    /// </summary>
    public bool isSelect;

    void Start()
    {
        // Both buttons start hidden and the facility starts dim until the player enters a trigger.
        m_button.gameObject.SetActive(false);
        MainMenuBuildUpButton.I.gameObject.SetActive(false);

        m_animator.Play("facilityOff", 0, 0f);

        isOn = false;

        for(int i=0;i<m_minimapIcon.Length;i++)
        {
            // Minimap icons are dimmed here and on exit, and brightened on entry.
            m_minimapIcon[i].color = new Color(0.2f, 0.2f, 0.2f, 1f);
        }
    }

    /// <summary>
    /// Resets isSelect, re-activates the object and loads the level saved under lv plus the type
    /// name before the per-type rules are applied.
    /// </summary>
    public void Init()
    {
        isSelect = false;

        gameObject.SetActive(true);

        int lv = ES3.Load<int>("lv"+type.ToString(),0);

        switch (type)
        {
            // Maingame, like BattleLog further down, is always selectable.
            case TypeEnum.Maingame:

                isSelect = true;
                break;

            case TypeEnum.Rebirth:

                // Rebirth exists only once the saved cleared-stage count reaches
                // GameManager.MAXSTAGE; otherwise the whole facility is deactivated.
                if (ES3.Load("ClearStageNum", -1) >= GameManager.MAXSTAGE)
                {
                    isSelect = true;
                }
                else
                {
                    gameObject.SetActive(false);
                }

                break;

            case TypeEnum.SelectChara:

                // Defaults to 1, so with no saved value this facility is hidden.
                if (ES3.Load("isUseChara", 1) > 1)
                {
                    isSelect = true;
                }
                else
                {
                    gameObject.SetActive(false);
                }

                break;

            case TypeEnum.RiseInfinity:

                // Level 0 keeps stage 0 and leaves isSelect false; each of the other staged types
                // below repeats this block.
                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    // Stage = level as a fraction of the build-up button's BuildUpMaxLv, times the
                    // on-sprite count minus one, floored, but at least 1. Worked example: level 5,
                    // maximum 10 and 4 sprites give floor(0.5·3) = 1; level 10 gives 3.
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView = false;

                // Activates only the collider at the stage index; if the index is past the end,
                // the last collider is used and m_objNum is clamped to it, so index 4 with 3
                // colliders becomes 2.
                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView = true;
                        m_objNum = i;
                    }
                }

                if (!isRightView)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }
                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.SideInfinity:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView2 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView2 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView2)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }
                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.House:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView3 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView3 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView3)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }

                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.Smith:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView4 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView4 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView4)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }

                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.JudgeHouse:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView5 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView5 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView5)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }
                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.ToolShop:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView6 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView6 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView6)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }
                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.CharaEnhance:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1,Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv()*(m_onSprite.Length-1)));
                }

                bool isRightView7 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView7 = true;

                        m_objNum = i;
                    }
                }

                if(!isRightView7)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }
                minimapCollider[m_objNum].SetActive(true);

                break;


            case TypeEnum.BattleLog:

                isSelect = true;
                break;


            case TypeEnum.EnemyInfinity:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView8 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView8 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView8)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }

                minimapCollider[m_objNum].SetActive(true);

                break;

            case TypeEnum.DownInfinity:

                if (lv == 0)
                {
                    m_objNum = 0;
                }
                else
                {
                    isSelect = true;
                    m_objNum = Mathf.Max(1, Mathf.FloorToInt(lv / (float)MainMenuBuildUpButton.I.BuildUpMaxLv() * (m_onSprite.Length - 1)));
                }

                bool isRightView9 = false;

                for (int i = 0; i < minimapCollider.Length; i++)
                {
                    minimapCollider[i].SetActive(false);

                    if (i == m_objNum)
                    {
                        minimapCollider[i].SetActive(true);
                        isRightView9 = true;

                        m_objNum = i;
                    }
                }

                if (!isRightView9)
                {
                    minimapCollider[minimapCollider.Length - 1].SetActive(true);
                    m_objNum = minimapCollider.Length - 1;
                }

                minimapCollider[m_objNum].SetActive(true);

                break;

            // Only Null reaches this branch; it keeps the earlier m_objNum.
            default:
                break;
        }

        // m_objNum must also be a valid index for m_onSprite and m_offSprite, since it is clamped
        // only to the collider count.
        if(isOn)
        {
            m_spriteRenderer.sprite = m_onSprite[m_objNum];
        }
        else
        {
            m_spriteRenderer.sprite = m_offSprite[m_objNum];
        }
    }

    /// <summary>
    /// Ignored once a mode launch has set isDecide. The facility button is shown only when isSelect
    /// is true, but both buttons are re-initialised so they follow this facility.
    /// </summary>
    void OnTriggerEnter2D()
    {
        if (MainMenu.I.isDecide) return;

        m_spriteRenderer.sprite = m_onSprite[m_objNum];

        if(isSelect)
        {
            m_button.gameObject.SetActive(true);
        }

        m_button.Init(type, transform.position+Vector3.up*m_yOffset);
        // The build-up button is placed 20 units below the facility; its Init hides it again when
        // the level is at maximum.
        MainMenuBuildUpButton.I.Init(type, transform.position + Vector3.down * 20);

        m_animator.Play("facilityOn", 0, 0f);

        isOn = true;

        for (int i = 0; i < m_minimapIcon.Length; i++)
        {
            m_minimapIcon[i].color = new Color(0.5f, 0.25f, 0f, 1f);
        }
    }
    /// <summary>
    /// Public because the facility button calls it directly when launching a mode.
    /// </summary>
    public void OnTriggerExit2D()
    {
        m_animator.Play("facilityOff", 0, 0f);

        m_spriteRenderer.sprite = m_offSprite[m_objNum];

        // The buttons are hidden only while m_button still holds this facility's type. If another
        // facility has since re-initialised it with a different type, this exit leaves it showing.
        if (m_button.type == type)
        {
            MainMenuBuildUpButton.I.gameObject.SetActive(false);
            m_button.gameObject.SetActive(false);
        }

        isOn = false;

        for (int i = 0; i < m_minimapIcon.Length; i++)
        {
            m_minimapIcon[i].color = new Color(0.2f,0.2f,0.2f, 1f);
        }
    }
}
