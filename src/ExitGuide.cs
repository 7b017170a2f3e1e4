/*
 * Shows an arrow toward an exit position relative to the main camera. Init and UpdateStatus decide
 * visibility: a zero position hides the arrow. Otherwise it is shown only if the player has at
 * least one ExitGuide skill level or the guide was set up for an item. Update then places it every
 * frame at the target's offset from the camera, pins it inside the screen edge and turns it toward
 * the target.
 */
using UnityEngine.UI;

public class ExitGuide : UnityEngine.MonoBehaviour
{
    UnityEngine.Vector2 m_targetPos;
    UnityEngine.Vector2 m_iconPos;
    [UnityEngine.SerializeField] Image m_image;

    /// <summary>
    /// Margin kept between a pinned icon and the screen edge.
    /// </summary>
    static int ICONOFFSET = 15;

    /// <summary>
    /// Set in Init and kept for later UpdateStatus calls.
    /// </summary>
    bool m_isItem = false;

    public void Init(UnityEngine.Vector2 _exitPos, bool _isItem = false)
    {
        m_isItem = _isItem;
        // A zero vector is treated as no exit, so an exit at the world origin also hides the
        // guide.
        if (_exitPos == UnityEngine.Vector2.zero)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (Player.I.status.skillNum[(int)ItemData.Skill.ExitGuide] >= 1 || m_isItem)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }

        }
        m_targetPos = _exitPos;
    }

    /// <summary>
    /// Applies the same visibility rule as Init, but keeps the m_isItem value set there.
    /// </summary>
    public void UpdateStatus(UnityEngine.Vector2 _exitPos)
    {
        if (_exitPos == UnityEngine.Vector2.zero)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (Player.I.status.skillNum[(int)ItemData.Skill.ExitGuide] >= 1 || m_isItem)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        m_targetPos = _exitPos;
    }

    void Update()
    {
        float x = 0f;
        float y = 0f;

        int xFlag = 0;
        int yFlag = 0;
        // If the target is farther than half the initial screen width less the margin, the icon is
        // pinned at that edge and xFlag records the side; otherwise it sits at the true horizontal
        // offset.
        if (UnityEngine.Mathf.Abs(UnityEngine.Camera.main.transform.position.x - m_targetPos.x) > (Settings.SCREEN_RESOLUTION_INIT.x / 2) - (ExitGuide.ICONOFFSET))
        {
            if (UnityEngine.Camera.main.transform.position.x > m_targetPos.x)
            {
                x = -((Settings.SCREEN_RESOLUTION_INIT.x / 2) - (ExitGuide.ICONOFFSET));
                xFlag = -1;
            }
            else
            {
                x = (Settings.SCREEN_RESOLUTION_INIT.x / 2) - (ExitGuide.ICONOFFSET);
                xFlag = 1;
            }
        }
        else
        {
            x = m_targetPos.x - UnityEngine.Camera.main.transform.position.x;
        }

        // Applies the same rule vertically, with half the initial screen height.
        if (UnityEngine.Mathf.Abs(UnityEngine.Camera.main.transform.position.y - m_targetPos.y) > (Settings.SCREEN_RESOLUTION_INIT.y / 2) - (ExitGuide.ICONOFFSET))
        {
            if (UnityEngine.Camera.main.transform.position.y > m_targetPos.y)
            {
                y = -((Settings.SCREEN_RESOLUTION_INIT.y / 2) - (ExitGuide.ICONOFFSET));
                yFlag = -1;
            }
            else
            {
                y = (Settings.SCREEN_RESOLUTION_INIT.y / 2) - (ExitGuide.ICONOFFSET);
                yFlag = 1;
            }
        }
        else
        {
            y = m_targetPos.y - UnityEngine.Camera.main.transform.position.y;
        }


        transform.localPosition = new UnityEngine.Vector3(x, y, 0);
        m_image.enabled = true;
        float _rot = 0f;

        // The flags map to angles in 45 degree steps, with 0 pointing right; for example, xFlag 1
        // with yFlag 1 gives 45, and xFlag -1 with yFlag -1 gives -135. With both flags 0 the
        // target is on screen and the image is hidden.
        if (xFlag == 0)
        {
            if (yFlag == 0)
            {
                m_image.enabled = false;
            }
            else if (yFlag == -1)
            {
                _rot = -90;
            }
            else
            {
                _rot = 90;
            }
        }

        else if (xFlag == -1)
        {
            if (yFlag == 0)
            {
                _rot = 180;
            }
            else if (yFlag == -1)
            {
                _rot = -135;
            }
            else
            {
                _rot = 135;
            }
        }
        else
        {
            if (yFlag == 0)
            {
                _rot = 0;
            }
            else if (yFlag == -1)
            {
                _rot = -45;
            }
            else
            {
                _rot = 45;
            }
        }
        transform.rotation = UnityEngine.Quaternion.Euler(0, 0, _rot);
    }
}
