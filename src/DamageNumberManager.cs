using UnityEngine;

public class DamageNumberManager : MonoBehaviour {
    static DamageNumberManager m_I;
    public static DamageNumberManager I { get { if (!m_I) { m_I = GameObject.Find("DamageNumberManager").GetComponent<DamageNumberManager>(); } return m_I; } }

    [SerializeField] DamageNumber m_damageNumberOriginal;

    [HideInInspector] public DamageNumber[] damageNumberObj;

    int m_setCount;

    void Awake() {
        m_I = this;

        damageNumberObj = new DamageNumber[50];

        for(int i = 0; i < damageNumberObj.Length; i++) {
            damageNumberObj[i] = Instantiate(m_damageNumberOriginal);
            damageNumberObj[i].transform.parent = transform;
            damageNumberObj[i].gameObject.SetActive(false);
        }
        m_setCount = 0;
    }

    public void SetDamage(int _damage, Vector2 _pos, int _isCritical, Color _color) {

        int c = m_setCount;
        for (int i = 0; i < damageNumberObj.Length; i++) {
            // Example: with m_setCount 48, the scan checks 48, 49, 0, 1 and so on; if all 50 are
            // active, nothing is shown and m_setCount stays the same.
            int n = i + c;
            if (n >= damageNumberObj.Length) n -= damageNumberObj.Length;
            if (!damageNumberObj[n].gameObject.activeSelf) {
                damageNumberObj[n].gameObject.SetActive(true);
                damageNumberObj[n].transform.position = new Vector3(_pos.x, _pos.y + 30, -300f);
                // A value of 2 or 1 replaces the caller's colour with a fixed colour; any other
                // value keeps _color.
                if (_isCritical == 2) _color = new Color(0.5f, 0.5f, 0.5f, 1f);
                if (_isCritical == 1) _color = new Color(0.55f, 0.55f, 0f, 1f);
                damageNumberObj[n].Damage(_damage, _isCritical, _color);
                m_setCount = n + 1;
                break;
            }

        }

    }
}
