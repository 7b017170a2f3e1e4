/*
 * Floating wisp that wanders around its parent's local origin. OnEnable randomizes its animation
 * phase and speed, start position, speed and turn rate. Update steers the Rigidbody2D toward a
 * random local target and picks a new target on arrival or by chance. Once the player dies,
 * targets move up to local y 400, so the wisps drift away.
 */
using UnityEngine;

public class Soul : MonoBehaviour
{
    [SerializeField]
    private Rigidbody2D m_rigidbody;
    private float m_curveSpeed;
    private float m_speed;
    private Vector2 m_target;

    private bool m_isDead;


    void OnEnable()
    {
        GetComponent<SimpleAnimation>().GetStateIndex(0).normalizedTime = UnityEngine.Random.Range(0.0f, 1.0f);
        GetComponent<SimpleAnimation>().GetStateIndex(0).speed = UnityEngine.Random.Range(0.75f, 1.25f);
        m_curveSpeed = UnityEngine.Random.Range(5.0f, 10.0f);
        m_speed = UnityEngine.Random.Range(50.0f, 200.0f);
        transform.localPosition = new Vector3(UnityEngine.Random.Range(-50.0f, 50.0f), UnityEngine.Random.Range(-50.0f, 50.0f), UnityEngine.Random.Range(-10.0f, 10.0f));
        m_target = new Vector2(UnityEngine.Random.Range(-30.0f, 30.0f), UnityEngine.Random.Range(-30.0f, 30.0f));
        m_isDead = false;
    }

    void Update()
    {
        if (Player.I.state == Player.StateEnum.Die && !m_isDead)
        {
            m_target = new Vector2(UnityEngine.Random.Range(-500.0f, 500.0f), 400.0f);
            m_isDead = true;
        }
        Vector2 _kyori = m_target - (Vector2)transform.localPosition;
        // The blend is between unit directions, so the speed comes from m_speed alone and never
        // exceeds it. Lerp clamps its factor, so the turn is instant whenever m_curveSpeed *
        // deltaTime reaches 1.
        m_rigidbody.velocity = Vector2.Lerp(m_rigidbody.velocity.normalized, _kyori.normalized, m_curveSpeed * Time.deltaTime) * m_speed;
        // 60 * deltaTime out of 300 gives a 20% chance per second at any frame rate; at 60 fps
        // that is 1/300 per frame.
        if (_kyori.magnitude < 3.0f || UnityEngine.Random.Range(0.0f, 300.0f) < 60.0f * Time.deltaTime)
        {
            m_target = new Vector2(UnityEngine.Random.Range(-30.0f, 30.0f), UnityEngine.Random.Range(-30.0f, 30.0f));
            m_curveSpeed = UnityEngine.Random.Range(5.0f, 10.0f);
            m_speed = UnityEngine.Random.Range(50.0f, 200.0f);
            if (Player.I.state == Player.StateEnum.Die)
            {
                m_target = new Vector2(UnityEngine.Random.Range(-500.0f, 500.0f), 400.0f);
            }
        }
    }
}
