/*
 * Trigger handler on a player attack that, while isCheck is true, reacts only to colliders on
 * layer 12 that carry an Attack with a non-null parent. When the parent has a Bullet, that bullet
 * is erased, and this attack's own bullet is erased too unless m_attack.status.isBreak is nonzero.
 * When the parent has a Trap and this attack may destroy traps, the trap object is switched off,
 * and the sound and particle effect depend on the own bullet's type.
 */
using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
    [SerializeField]
    private Attack m_attack;

    [SerializeField]
    private Bullet m_bullet;

    public bool isCheck;

    private void OnTriggerEnter2D(Collider2D _col)
    {
        if (_col.gameObject.layer != 12)
        {
            return;
        }
        if (!isCheck)
        {
            return;
        }
        Attack _attack = _col.GetComponent<Attack>();
        if (_attack == null)
        {
            return;
        }
        if(_attack.parent == null)
        {
            return;
        }

        if (_attack.parent.GetComponent<Bullet>() != null)
        {
            _attack.parent.GetComponent<Bullet>().EraceBullet(true);
            // The fire sound and effect here play only when the own bullet is erased. In the trap
            // branch below they play whatever isBreak is.
            if(m_attack.status.isBreak == 0)
            {
                if(m_bullet.type == Bullet.TypeEnum.Fire || m_bullet.type == Bullet.TypeEnum.FireCar)
                {
                    SoundManager.I.PlaySE(SELabel.burnWall);
                    // The effect spawns 110 units along negative z from this object, with scale
                    // one.
                    ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Fire, transform.position - Vector3.forward * 110.0f, Vector3.one, 0.0f, 2.0f, null);
                }
                m_bullet.EraceBullet(false);
            }
        }
        else if(m_attack.status.isDestroyTrap && _attack.parent.GetComponent<Trap>() != null)
        {
            _attack.parent.SetActive(false);
            if(m_attack.status.isBreak == 0)
            {
                m_bullet.EraceBullet(false);
            }
            if(m_bullet.type == Bullet.TypeEnum.Fire || m_bullet.type == Bullet.TypeEnum.FireCar)
            {
                SoundManager.I.PlaySE(SELabel.burn);
                ParticleManager.I.StartEffect(ParticleManager.TypeEnum.Fire, transform.position - Vector3.forward * 110.0f, Vector3.one, 0.0f, 2.0f, null);
            }
            else
            {
                SoundManager.I.PlaySE(SELabel.destroy);
                ParticleManager.I.StartEffect(ParticleManager.TypeEnum.EnemyKill, transform.position - Vector3.forward * 110.0f, Vector3.one, 0.0f, 2.0f, null);
            }
        }
    }
}
