/*
 * Reports contact with objects on layer 8 to the linked Trap: isTouchPlayer becomes 1 when contact
 * starts and 2 when it ends.
 */
using UnityEngine;
public class FallingFloorCollider : UnityEngine.MonoBehaviour
{

    [UnityEngine.SerializeField] Trap m_trap;

    void OnCollisionEnter2D(Collision2D _c)
    {
        if (_c.gameObject.layer != 8) return;
        m_trap.isTouchPlayer = 1;
    }

    void OnCollisionExit2D(Collision2D _c)
    {
        if (_c.gameObject.layer != 8) return;
        m_trap.isTouchPlayer = 2;
    }
}
