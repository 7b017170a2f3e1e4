/*
 * Each flag records whether the left (0) or right (1) mouse button is held: PushDown sets it from
 * live input and PushUp clears it only if that button is up.
 */
using UnityEngine;

public class CheckScreenTouch : MonoBehaviour
{
    //入ってる間は左触ってる
    public bool isTouchLeft = false;

    //入ってる間は右触ってる
    public bool isTouchRight = false;

    public void PushDown()
    {
        if (Input.GetMouseButton(0))
        {
            isTouchLeft = true;
        }
        if (Input.GetMouseButton(1))
        {
            isTouchRight = true;
        }
    }

    public void PushUp()
    {
        if (!Input.GetMouseButton(0))
        {
            isTouchLeft = false;
        }
        if (!Input.GetMouseButton(1))
        {
            isTouchRight = false;
        }
    }
}
