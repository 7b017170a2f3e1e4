/*
 * Shows a full-screen colored sprite and fades it out over unscaled time, so the flash keeps
 * running while the game is paused. Callers reach the instance through I, which falls back to
 * finding an object named ScreenFlash. StartFlash places the sprite at the main camera and
 * restarts the Flash coroutine. Its handle, m_ienumerator, lets a new flash cut off the one still
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenFlash : MonoBehaviour
{
    static ScreenFlash m_I;

    [SerializeField] SpriteRenderer m_sprite;

    /// <summary>
    /// 点滅処理の停止用変数
    /// </summary>
    IEnumerator m_ienumerator = null;

    public static ScreenFlash I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("ScreenFlash").GetComponent<ScreenFlash>();
            }
            return m_I;
        }
    }

    private void Awake()
    {
        if (!m_I)
        {
            m_I = this;
        }

        m_sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// _colorの色で画面を点滅させる
    /// </summary>
    /// <param name="_color"></param>
    public void StartFlash(Color _color, float _time, float _opaqueTime,int _zpos = 900)
    {
        m_sprite.color = _color;

        // Only x and y follow the camera; z comes from _zpos, which is 900 unless the caller gives
        // another value.
        m_sprite.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, _zpos);

        //再生が終了していなかったら終了させる
        if (m_ienumerator != null)
        {
            StopCoroutine(m_ienumerator);
        }

        m_ienumerator = Flash(_time, _opaqueTime);
        StartCoroutine(m_ienumerator);
    }

    /// <summary>
    /// _endTimeの時間でm_spriteを点滅させる
    /// </summary>
    /// <param name="_endTime"></param>
    /// <returns></returns>
    IEnumerator Flash(float _endTime, float _opaqueTime)
    {
        float time = 0.0f;
        // The start color is the one StartFlash just set, and the end color keeps its RGB with
        // zero alpha, so Lerp only fades it. With _endTime 0.5, alpha is half after 0.25 seconds
        // of fading.
        Color startColor = m_sprite.color;
        Color endColor = m_sprite.color;
        endColor.a = 0.0f;

        m_sprite.gameObject.SetActive(true);
        m_sprite.color = startColor;

        //不透明の時間だぞ
        yield return new WaitForSecondsRealtime(_opaqueTime);
        //色を薄くしていく
        while (time < _endTime)
        {
            m_sprite.color = Color.Lerp(startColor, endColor, time / _endTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        m_sprite.gameObject.SetActive(false);
        m_ienumerator = null;
    }
}
