/*
 * Keeps a pool of 100 Effect objects cloned from a serialized template and starts an idle one on
 * request, using the given position, scale, z-angle and optional follow settings. The short
 * overload uses a scale of one. Each effect returns to the pool on its own by deactivating when
 * its animation ends.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {
    static EffectManager m_I;
    public static EffectManager I { get { if (!m_I) { m_I = GameObject.Find("EffectManager").GetComponent<EffectManager>(); } return m_I; } }
    [SerializeField] Effect m_effectOriginal;
    /// <summary>
    /// Effect plays the animation state at each value's integer index, so reordering these values
    /// changes which clip plays.
    /// </summary>
    public enum effectType {
        Jump,
        Shadow,
        Slash0,         //斬撃
        Slash1,
        EnemyKill,
        Rand,
        CoinGet,
        Critical0,      //会心2倍
        Critical1,      //会心小
        Smoke,          //スモーク
        Ring,           //召喚召喚時
        LevelUp0,
        TameWait,
        TameComplete,
        UseItem,
        Thunder,
        Explosion,
        ShadowZoom,
        LevelUp1,
        JumpRed,
        VillageBuildUp0,
        VillageBuildUp1,
        VillageBuildUp2,
        VillageBuildUp3,
        LightBig,
        LightSmall,
        PlayerDamage,
        Null,           //なし (placeholder before a type is chosen; has no clip)
    }
    Effect[] m_effect = new Effect[100];
    int m_count;

    void Awake() {
        if (!m_I)
            m_I = this;
        for (int i = 0; i < m_effect.Length; i++) {
            m_effect[i] = Instantiate(m_effectOriginal);
            m_effect[i].transform.parent = transform;
            m_effect[i].gameObject.SetActive(false);
        }

    }

    public void StartEffect(effectType _type, Vector3 _pos) => StartEffect(_type, _pos, Vector2.one);

    public void StartEffect(effectType _type, Vector3 _pos, Vector2 _scale, float _angle = 0, bool _isUnscaleTime = false, Transform _traceTranceform = null) {
        for (int i = 0; i < m_effect.Length; i++) {
            //一度全部のエフェクトにアクセスする
            int n = i + m_count;
            // Example: with m_count 99, the scan checks 99, then 0, 1 and so on; if every slot is
            // busy, no effect starts.
            if (n >= m_effect.Length) n -= m_effect.Length;

            if (!m_effect[n].gameObject.activeSelf) {
                // StartEffect runs before SetActive(true), so the clip is already chosen and reset
                // when the object's Update first runs.
                m_effect[n].StartEffect(_type, _isUnscaleTime, _traceTranceform);
                m_effect[n].transform.position = _pos;
                m_effect[n].transform.localScale = _scale;
                m_effect[n].transform.rotation = Quaternion.Euler(0, 0, _angle);
                m_effect[n].gameObject.SetActive(true);
                m_count = n + 1;
                break;
            }

        }

    }
}
