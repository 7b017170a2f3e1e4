/*
 * Stores an attack's status on its GameObject and puts that object on a collision layer chosen by
 * owner. It can also reset the status's recorded attack IDs so the same hit can register again.
 */
using UnityEngine;

public class Attack : MonoBehaviour
{
    public AttackStatus status;
    public GameObject parent;

    public void Init(AttackStatus _status, bool _isClearID)
    {
        status = _status;

        // Trap has no case, so a trap's object keeps whatever layer it already had.
        switch (status.owner)
        {
            case AttackStatus.OwnerEnum.Player:
            case AttackStatus.OwnerEnum.PlayerBullet:
                gameObject.layer = 11;
                break;

            case AttackStatus.OwnerEnum.Enemy:
            case AttackStatus.OwnerEnum.EnemyBullet:
                gameObject.layer = 12;
                break;
        }

        if (_isClearID) ClearAttackID();
    }

    public void ClearAttackID()
    {
        for (int i = 0; i < status.m_checkAttackID.Length; i++)
        {
            // Stops at the first zero, which assumes recorded IDs are packed from index 0. For
            // example, [5, 9, 0, 7] clears only 5 and 9.
            if (status.m_checkAttackID[i] == 0) break;
            status.m_checkAttackID[i] = 0;
        }
    }
}
