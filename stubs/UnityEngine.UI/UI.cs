// Stand-in for Unity's UI (UnityEngine.UI), EventSystems, SceneManagement and Events: Button
// (onClick, Select), Toggle, Slider, ScrollRect, Image, Text hold their values; EventSystem keeps the
// selected object. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction a) => m_calls.Add(a);
        public void RemoveListener(UnityAction a) => m_calls.Remove(a);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => m_calls.Add(a);
        public void RemoveListener(UnityAction<T0> a) => m_calls.Remove(a);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke(T0 v) { foreach (var c in m_calls.ToArray()) c(v); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; public int buildIndex; }
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = "Main" };
        /// <summary>
        /// Loading a scene does nothing in this stub, and the active scene is always named Main
        /// with build index 0; Unity's SceneManager really loads the scene.
        /// </summary>
        public static void LoadScene(string name) { }
        public static void LoadScene(int index) { }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
    public class BaseEventData { public GameObject selectedObject { get; set; } }
    public enum PointerButton { Left, Right, Middle }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem es) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public PointerButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module { get; set; }
        public float distance { get; set; }
        public Vector2 screenPosition { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData e); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera => null;
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    /// <summary>Keeps the selected object and sends select/deselect messages.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        public static EventSystem current { get => s_current; set => s_current = value; }
        GameObject m_selected;
        public GameObject currentSelectedGameObject => m_selected;
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public bool alreadySelecting { get; private set; }
        void OnEnable() { if (s_current == null) s_current = this; }
        public void SetSelectedGameObject(GameObject go) => SetSelectedGameObject(go, null);
        public void SetSelectedGameObject(GameObject go, BaseEventData data)
        {
            if (go == m_selected) return;
            alreadySelecting = true;
            var old = m_selected;
            m_selected = go;
            if (old) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(data ?? new BaseEventData());
            if (go) foreach (var h in go.GetComponents<ISelectHandler>()) h.OnSelect(data ?? new BaseEventData());
            alreadySelecting = false;
        }
        public void RaycastAll(PointerEventData e, List<RaycastResult> results)
        {
            // Results are appended in the order the raycasters are found and are not sorted,
            // whereas Unity sorts them by depth and sorting order.
            foreach (var r in FindObjectsOfType<BaseRaycaster>()) r.Raycast(e, results);
        }
        /// <summary>
        /// Always false in this stub, where Unity reports whether the pointer is over an object hit
        /// by a raycast.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        /// <summary>
        /// Both fades take effect at once and ignore duration; CrossFadeAlpha writes the color's
        /// alpha, while Unity tweens the CanvasRenderer's alpha and leaves color as set.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
        public virtual void SetAllDirty() { }
        public virtual void SetNativeSize() { }
    }
    public class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }
    /// <summary>
    /// GetAlpha always gives 1 and SetAlpha is ignored in this stub, unlike Unity, which stores the
    /// renderer's alpha.
    /// </summary>
    public class CanvasRenderer : Component { public float GetAlpha() => 1; public void SetAlpha(float a) { } }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        /// <summary>
        /// Starts as a sprite named blank rather than null as in Unity, and overrideSprite is the
        /// same value here, whereas in Unity setting it leaves sprite unchanged.
        /// </summary>
        public Sprite sprite { get; set; } = new Sprite { name = "blank" };
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        float m_fill = 1;
        public float fillAmount { get => m_fill; set => m_fill = Mathf.Clamp01(value); }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
    }
    public class RawImage : MaskableGraphic { public Texture texture { get; set; } public Rect uvRect { get; set; } }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public class Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public float preferredWidth => text.Length * fontSize * 0.6f;
        public float preferredHeight => fontSize * (1 + text.Count(c => c == '\n'));
    }
    public class Outline : UIBehaviour { public Color effectColor { get; set; } public Vector2 effectDistance { get; set; } }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } public Vector2 effectDistance { get; set; } }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, selectedColor = Color.white, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f };
    }
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Transition transition { get; set; } = Transition.ColorTint;
        public bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnSelect(BaseEventData e) { }
        public virtual void OnDeselect(BaseEventData e) { }
        /// <summary>
        /// These return only the explicit neighbours, in any navigation mode; Unity searches for
        /// the nearest Selectable in that direction unless the mode is Explicit.
        /// </summary>
        public Selectable FindSelectableOnUp() => navigation.selectOnUp;
        public Selectable FindSelectableOnDown() => navigation.selectOnDown;
        public Selectable FindSelectableOnLeft() => navigation.selectOnLeft;
        public Selectable FindSelectableOnRight() => navigation.selectOnRight;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button clicks here; Unity's Button reacts only to the left button.
        /// </summary>
        public void OnPointerClick(PointerEventData e) { if (IsInteractable()) onClick.Invoke(); }
        public void OnSubmit(BaseEventData e) { if (IsInteractable()) onClick.Invoke(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }
        internal readonly List<Toggle> m_toggles = new List<Toggle>();
        public bool AnyTogglesOn() => m_toggles.Any(t => t && t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_toggles.Where(t => t && t.isOn);
        public void SetAllTogglesOff() { foreach (var t in m_toggles.ToArray()) t.isOn = false; }
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        ToggleGroup m_group;
        public ToggleGroup group { get => m_group; set { m_group?.m_toggles.Remove(this); m_group = value; value?.m_toggles.Add(this); } }
        bool m_isOn;
        public bool isOn
        {
            get => m_isOn;
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                // allowSwitchOff is not consulted: clicking the only toggle that is on turns it
                // off even when switching off is not allowed, which Unity prevents.
                if (value && m_group != null) foreach (var t in m_group.m_toggles.ToArray()) if (t != this) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        public void SetIsOnWithoutNotify(bool v) { m_isOn = v; }
        public void OnPointerClick(PointerEventData e) { if (IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; } = 0;
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        float m_value;
        public float value
        {
            get => m_value;
            set
            {
                float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
        /// <summary>
        /// Unlike the value setter and Unity's slider, this does not round when wholeNumbers is
        /// set, so 2.4 stays 2.4.
        /// </summary>
        public void SetValueWithoutNotify(float v) { m_value = Mathf.Clamp(v, minValue, maxValue); }
    }
    public class Scrollbar : Selectable { public float value { get; set; } public float size { get; set; } }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        float m_v = 1, m_h;
        public float verticalNormalizedPosition { get => m_v; set => m_v = Mathf.Clamp01(value); }
        public float horizontalNormalizedPosition { get => m_h; set => m_h = Mathf.Clamp01(value); }
        public Vector2 normalizedPosition { get => new Vector2(m_h, m_v); set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; } }
        public Vector2 velocity { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { public float spacing { get; set; } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize { get; set; } public Vector2 spacing { get; set; } }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float preferredHeight { get; set; } public float preferredWidth { get; set; } }
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform rt) { } }
    public class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080); }

    /// <summary>Finds the Selectables under a screen point by their RectTransform's world rect.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera => GetComponent<Canvas>()?.worldCamera;
        /// <summary>
        /// Compares the screen point with the world corners directly, so hits match only where
        /// world and screen units agree, as on an overlay canvas at scale 1; results keep hierarchy
        /// order with distance 0, unlike Unity's raycaster, which sorts them by depth.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var corners = new Vector3[4];
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                if (!g.raycastTarget || g.rectTransform == null) continue;
                g.rectTransform.GetWorldCorners(corners);
                var r = new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[1].y - corners[0].y);
                if (r.Contains(eventData.position)) resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, module = this, screenPosition = eventData.position });
            }
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1;
        public bool overrideSorting { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
