/*
 * Shows frames per second, refreshed every half second. Each frame adds timeScale over deltaTime,
 * and when the interval runs out the sum is divided by the frame count and printed with two
 * decimals. For example, 30 frames of 1/60 s at time scale 1 sum to 1800, which gives 60.00.
 * m_timeleft starts at 0, so the first frame prints at once.
 */
using UnityEngine;
using TMPro;

public class FPS : MonoBehaviour
{
    private float m_updateInterval = 0.5f;
    private float m_accum = 0;
    private int m_frames = 0;
    private float m_timeleft;
    private float m_fps = 0;

    TextMeshProUGUI textObj;

    void Awake()
    {
        textObj = GetComponent<TextMeshProUGUI>();
    }


    private void Update()
    {
        m_timeleft -= Time.deltaTime;
        m_accum += Time.timeScale / Time.deltaTime;
        m_frames++;

        if (0 < m_timeleft) return;

        m_fps = m_accum / m_frames;
        m_timeleft = m_updateInterval;
        m_accum = 0;
        m_frames = 0;

        textObj.text = m_fps.ToString("f2");
    }
}
