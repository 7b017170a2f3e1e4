/*
 * Moves and shakes the camera rig with coroutines and sets the minimap zoom. Move eases this
 * component's own transform toward a target. It keeps the unrounded position in m_realPos and
 * writes whole-number coordinates with a fixed Z. Shake instead jitters Camera.main's local
 * position, so the two effects stack when the main camera is a child of this object. Starting
 * either effect stops any run of the same kind already in progress.
 */
using System.Collections;
using UnityEngine;

// =================================================================
// カメラの処理に関するスクリプト
// =================================================================
public class CameraController : MonoBehaviour
{
    //インスタンス化変数
    private static CameraController m_I;

    // 震える時間
    float m_shakeTime;

    // 震えるときの力
    float m_shakePower;

    //震えさせるコルーチン格納用
    IEnumerator m_ieShake;

    //移動のコルーチン格納用
    IEnumerator m_ieMove;

    //小数点の位置を丸める前
    private Vector3 m_realPos;

    //Zファイティングしないように、変えずに使うZ座標
    private int m_posZ;

    [SerializeField]
    private Camera m_minimapCamera;

    private void Awake()
    {
        m_ieShake = null;
        m_ieMove = null;
        m_shakePower = 0;
        m_shakeTime = 0;
        // The depth is read once here and reused on every write, so moving never changes the
        // camera's Z.
        m_posZ = (int)transform.position.z;
    }

    // インスタンス
    public static CameraController I
    {
        get
        {
            if (!m_I)
            {
                m_I = GameObject.Find("CameraNull").GetComponent<CameraController>();
            }


            return m_I;
        }
    }

    //スライド、引数1：ヌルオブジェ世界位置、引数2：かかる時間
    public void Move(Vector2 _v, float _time = 0)
    {
        if (m_ieMove != null)
        {
            StopCoroutine(m_ieMove);
        }

        // Stopping the previous move first keeps two lerps from pulling the position toward
        // different targets.
        m_ieMove = MoveIEnumerator(_time, _v);
        StartCoroutine(m_ieMove);
    }

    // カメラをよせるだけ
    private IEnumerator MoveIEnumerator(float _initTime, Vector2 _targetPos)
    {
        float _time = 0.0f;  // 処理の進行

        // With zero or negative time the loop is skipped and the camera snaps straight to the
        // target.
        if (_initTime > 0)
        {
            while (_time < _initTime)
            {
                _time += Time.deltaTime * GameManager.I.timeScale;
                float _normTime = ((_initTime - _time) / _initTime);
                // The blend factor grows from 0 to 1 as time runs out. For _initTime 1 at _time
                // 0.5, _normTime is 0.5 and value is 0.75, so 75% of the remaining gap closes this
                // frame.
                float value = 1 - Mathf.Pow(_normTime, 2);
                m_realPos = Vector2.Lerp(m_realPos, _targetPos, value);

                //丸めて誤差を消す
                transform.position = new Vector3Int(Mathf.RoundToInt(m_realPos.x),Mathf.RoundToInt(m_realPos.y),m_posZ);
                yield return null;
            }
        }

        // Snaps exactly to the target, so the rounded lerp never leaves a residual offset.
        m_realPos = _targetPos;
        transform.position = new Vector3Int(Mathf.RoundToInt(_targetPos.x), Mathf.RoundToInt(_targetPos.y), m_posZ);

        m_ieMove = null;

        yield break;
    }

    // 揺らす
    public void Shake(float _power, float _time)
    {
        // カメラ揺れの開始
        m_shakePower = _power;
        m_shakeTime = _time;

        if (m_ieShake != null)
        {
            StopCoroutine(m_ieShake);
        }

        m_ieShake = ShakeIEnumerator();
        StartCoroutine(m_ieShake);
    }

    // 揺れの処理
    IEnumerator ShakeIEnumerator()
    {
        // 揺れ時間がなくなるまで繰り返す
        while (m_shakeTime > 0.0f)
        {
            // 時間を減らす
            m_shakeTime -= Time.unscaledDeltaTime;
            // Clamped so Sqrt below never receives a negative value.
            if (m_shakeTime < 0)
            {
                m_shakeTime = 0;
            }

            // ランダムな位置に飛ばす
            // Sqrtで滑らかにおさめる、ゲームスピードに対応してスローでも揺れるように
            int x = (int)(Random.Range(-1.0f,1.0f) * m_shakePower * Mathf.Sqrt(m_shakeTime) * GameManager.I.timeScale);
            int y = (int)(Random.Range(-1.0f, 1.0f) * m_shakePower * Mathf.Sqrt(m_shakeTime) * GameManager.I.timeScale);
            Camera.main.transform.localPosition = new Vector3Int(x, y, 0);
            
            yield return null;
        }

        // カメラを初期位置へ戻す
        Camera.main.transform.localPosition = Vector3.zero;

        m_ieShake = null;

        yield break;
    }

    /// <summary>
    /// In the main game, width 0 hides the minimap and any other value shows it. Widths 1 to 3 set
    /// sizes 300, 450 and 600, and any other value sets 900. Outside the main game, 0 changes
    /// nothing.
    /// </summary>
    public void ChangeViweMiniMap(int _width)
    {
        if (GameManager.I.CheckMainGame())
        {
            Maingame.I.minimapObj.SetActive(true);
        }

        switch (_width)
        {
            // 消す
            case 0:
                if (GameManager.I.CheckMainGame())
                {
                    Maingame.I.minimapObj.SetActive(false);
                    return;
                }
                break;

            case 1:
                m_minimapCamera.orthographicSize = 300;
                break;

            case 2:
                m_minimapCamera.orthographicSize = 450;
                break;
            case 3:
                m_minimapCamera.orthographicSize = 600;
                break;

            default:
                m_minimapCamera.orthographicSize = 900;
                break;
        }
    }
}
