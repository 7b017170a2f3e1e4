/*
 * Shows one of several child particle objects, picked by type, for a set time, and can follow a
 * transform. StartEffect sets the type, lifetime and target that Update then counts down and
 * tracks.
 */
using UnityEngine;

//パーティクルエフェクトクラス

public class ParticleEffect : MonoBehaviour
{
    private float m_endTime;
    [SerializeField] private GameObject[] m_particleObj = null;     //パーティクルオブジェクト
    public ParticleManager.TypeEnum type;
    private Transform m_traceTranceform;

    public void StartEffect(ParticleManager.TypeEnum _type,float _endTime,Transform _traceTranceform)
    {
        type = _type;
        m_endTime = _endTime;
        for (int i = 0; i < m_particleObj.Length; i++)
        {
            m_particleObj[i].SetActive(false);
        }
        // Only the child whose index equals the enum value stays active.
        m_particleObj[(int)type].SetActive(true);

        m_traceTranceform = _traceTranceform;
    }

    private void Update()
    {
        // Counts in scaled time. Once the time drops below zero the whole object is deactivated,
        // which also stops this Update until the object is reactivated.
        m_endTime -= Time.deltaTime;
        if(m_endTime < 0)
        {
            gameObject.SetActive(false);
        }
        if(m_traceTranceform != null)
        {
            // Follows the target in x and y but keeps its own z.
            transform.position = new Vector3(m_traceTranceform.position.x, m_traceTranceform.position.y, transform.position.z);
        }
    }
}
