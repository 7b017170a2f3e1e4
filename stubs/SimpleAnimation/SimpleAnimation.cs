// Stand-in for the SimpleAnimation component: states by index whose speed, time and normalizedTime
// the game sets; the playing state advances its time each frame. Written for this project.
using System.Collections.Generic;
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public class State
    {
        public string name;
        public float speed = 1;
        public float length = 1;
        public float time;
        public bool enabled;
        public float weight = 1;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
    }

    readonly List<State> m_states = new List<State>();
    public AnimatorCullingMode cullingMode { get; set; }
    public int playingIndex { get; private set; } = -1;
    public bool isPlaying => playingIndex >= 0 && m_states[playingIndex].enabled;

    public State GetStateIndex(int index)
    {
        while (m_states.Count <= index) m_states.Add(new State { name = "State" + m_states.Count });
        return m_states[index];
    }

    public void PlayIndex(int index)
    {
        var s = GetStateIndex(index);
        foreach (var o in m_states) if (o != s) o.enabled = false;
        s.enabled = true;
        playingIndex = index;
    }

    public void Stop() { foreach (var s in m_states) s.enabled = false; playingIndex = -1; }

    static readonly List<SimpleAnimation> s_all = new List<SimpleAnimation>();
    public SimpleAnimation() { s_all.Add(this); }
    internal static void TickAll()
    {
        s_all.RemoveAll(a => !a);
        foreach (var a in s_all.ToArray())
            if (a.isActiveAndEnabled && a.cullingMode != AnimatorCullingMode.CullCompletely && a.isPlaying)
            {
                var s = a.m_states[a.playingIndex];
                s.time += Time.deltaTime * s.speed;
            }
    }
}
