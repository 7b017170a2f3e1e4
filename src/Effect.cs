/*
 * Plays one animation state on a pooled effect object and deactivates the object when that state
 * completes. StartEffect picks the state whose index equals the effect type and resets it. Update
 * checks for completion, can advance the state by unscaled time, and keeps the object on a
 * followed transform's x and y.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class Effect : MonoBehaviour {
    public EffectManager.effectType type;
    Animator m_animator;
    SimpleAnimation m_simpleAnimation;

    [SerializeField] SpriteRenderer m_shadowSpeite;

    bool m_isUnscalseTime;
    Transform m_traceTranceform;
    void Awake() {
        m_animator = GetComponent<Animator>();
        m_simpleAnimation = GetComponent<SimpleAnimation>();
    }

    public void StartEffect(EffectManager.effectType _type, bool _isUnscaleTime, Transform _traceTransform) {
        type = _type;
        m_isUnscalseTime = _isUnscaleTime;
        m_traceTranceform = _traceTransform;

        switch (type) {
            case EffectManager.effectType.Shadow:
            case EffectManager.effectType.ShadowZoom:
                // Shadow types copy the player's current first sprite, so the effect shows the
                // pose the player had when it started.
                m_shadowSpeite.sprite = Player.I.spriteRenderer[0].sprite;
                break;

        }
        // Resetting speed and normalizedTime lets a reused object play its clip again from the
        // start.
        m_simpleAnimation.GetStateIndex((int)type).speed = 1f;

        m_simpleAnimation.GetStateIndex((int)type).normalizedTime = 0;
        m_simpleAnimation.PlayIndex((int)type);
        


    }

    // Update is called once per frame
    void Update() {

        if (m_simpleAnimation.GetStateIndex((int)type).normalizedTime >= 1.0f) {
            gameObject.SetActive(false);
        }
        if (m_isUnscalseTime) {
            // Adds real time to the state each frame, so the effect can still finish while
            // Time.timeScale is zero.
            m_simpleAnimation.GetStateIndex((int)type).time += Time.unscaledDeltaTime;
        }
        //特定のものを追跡する
        if (m_traceTranceform!=null) {
            transform.position = new Vector3(m_traceTranceform.position.x, m_traceTranceform.position.y, transform.position.z);

        }

    }
}
