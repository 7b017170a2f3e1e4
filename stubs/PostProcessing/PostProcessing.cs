// Stand-in for the post-processing package (UnityEngine.Rendering.PostProcessing) and
// UnityEngine.Rendering: a volume holds its profile and weight. Nothing is rendered. Written for this project.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject { }
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile { get; set; }
        public PostProcessProfile sharedProfile { get => profile; set => profile = value; }
        public float weight { get; set; } = 1;
        public bool isGlobal { get; set; } = true;
        public float priority { get; set; }
    }
    public class PostProcessLayer : MonoBehaviour { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public class SortingGroup : Behaviour { public int sortingOrder { get; set; } public string sortingLayerName { get; set; } }
}

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
