using UnityEngine;

public class RandomSimpleAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Each instance gets its own speed and start phase so that copies placed together do not
        // animate in lockstep; only the first state is changed.
        SimpleAnimation simpleAnimation = GetComponent<SimpleAnimation>();
        // Random.Range with float bounds includes both ends, so speed lies in [0.8, 1.2].
        simpleAnimation.GetStateIndex(0).speed = Random.Range(0.8f, 1.2f);
        simpleAnimation.GetStateIndex(0).normalizedTime = Random.Range(0f, 1f);
    }
}
