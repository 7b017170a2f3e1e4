/*
 * Drives a menu button's sound, cursor and controller-icon feedback, and sends the game to another
 * screen when the button is chosen. Decide plays a sound and starts DecideWait, which asks
 * GameManager to change to m_transitScreen after m_waitTime. Select and DeSelect keep m_isSelect
 * and the cursor object in step. Both end in UpdateJoyStickButtonImage, which reads m_isSelect, so
 * the flag must be set before that call. With mouse input, selecting a button clears the
 * EventSystem selection a frame later instead of showing the cursor.
 */
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class buttonScript : MonoBehaviour
{
    [SerializeField] private float m_waitTime = 0.0f;//動作するまでの時間
    private Vector3 m_oldPosition;
    [SerializeField] private GameManager.ScreenEnum m_transitScreen = GameManager.ScreenEnum.Title;
    private Animator m_animator = null;

    public GameObject m_cursor = null;
    bool m_isSelect = false;

    [SerializeField] private Image m_joyStickButtonImage = null;  //表示for コントローラー
    /// <summary>
    /// When true, the controller icon shows only while this button is selected; when false, it
    /// shows whenever controller input is active.
    /// </summary>
    [SerializeField] private bool m_isButtonImageActiveCursor = false;

    void Awake()
    {
    }

    /// <summary>
    /// Each time the button becomes active it starts unselected, so a cursor left on from an
    /// earlier visit is hidden.
    /// </summary>
    void OnEnable()
    {
        if (m_cursor != null)
        {
            m_cursor.SetActive(false);
        }

        m_isSelect = false;
        UpdateJoyStickButtonImage();
    }

    public void Normal()
    {
        _ = GameManager.I.isChangeScreen;
    }
    public void Push()
    {
        _ = GameManager.I.isChangeScreen;
    }

    public void Decide()
    {
        //SE再生
        SoundManager.I.PlaySE(SELabel.push, 1.0f, 0.0f);
        StartCoroutine(DecideWait());
    }

    public void Select()
    {
        if (GameManager.ISMOUSEINPUT)
        {
            StartCoroutine(DeSelectWait());
        }
        else
        {
            SoundManager.I.PlaySE(SELabel.moveJoystick, 1.0f, 0.0f);

            if (m_cursor != null)
            {
                m_cursor.SetActive(true);
            }
            m_isSelect = true;

            UpdateJoyStickButtonImage();
        }
    }

    IEnumerator DeSelectWait()
    {
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void DeSelect()
    {
        if (m_cursor != null)
        {
            m_cursor.SetActive(false);
        }
        m_isSelect = false;

        UpdateJoyStickButtonImage();
    }


    public void PointerEnt()
    {
        //マウスが乗った時のSE再生
        SoundManager.I.PlaySE(SELabel.moveJoystick, 1.0f, 0.0f);
    }

    //ボタンを押した時にシーンを遷移
    IEnumerator DecideWait()
    {
        // Requests the screen change first, then waits three frames before calling Normal.
        GameManager.I.ScreenChange(m_transitScreen, false, m_waitTime);
        yield return null;
        yield return null;
        yield return null;
        Normal();
    }

    /// <summary>
    /// JoyStickボタンアイコンの表示/非表示を更新
    /// </summary>
    private void UpdateJoyStickButtonImage()
    {
        // Hides the icon first so every path below starts from hidden; with mouse input or no icon
        // assigned it stays hidden.
        if (m_joyStickButtonImage != null)
        {
            m_joyStickButtonImage.gameObject.SetActive(false);
        }

        if (GameManager.ISMOUSEINPUT)
        {
            return;
        }

        if (m_joyStickButtonImage == null)
        {
            return;
        }

        if (m_isButtonImageActiveCursor)
        {
            m_joyStickButtonImage.gameObject.SetActive(m_isSelect);
        }
        else
        {
            m_joyStickButtonImage.gameObject.SetActive(true);
        }

    }
}
