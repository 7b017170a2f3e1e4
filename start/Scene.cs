// The first scene, as the editor would have laid it out: the objects that the code finds by name,
// each with its own class, and the screen prefabs that GameManager instantiates. Engine-type
// references are blank placeholders (made by the stand-in); references to the game's own classes
// are linked here. No scene or prefab file is read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ProgramStart
{
    public static partial class Scene
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>Holds the prefabs: inactive, so nothing in it wakes until it is instantiated.</summary>
        static GameObject s_assets;

        /// <summary>The engine components that an object of a game class carries beside it in its prefab.</summary>
        static readonly Dictionary<Type, Type[]> s_parts = new Dictionary<Type, Type[]>
        {
            { typeof(Effect), new[] { typeof(SimpleAnimation), typeof(Animator), typeof(SpriteRenderer) } },
            { typeof(ParticleEffect), new[] { typeof(ParticleSystem) } },
            { typeof(Soul), new[] { typeof(SimpleAnimation), typeof(SpriteRenderer) } },
            { typeof(BGObj), new[] { typeof(SimpleAnimation), typeof(SpriteRenderer) } },
            { typeof(BreakObj), new[] { typeof(SimpleAnimation), typeof(SpriteRenderer), typeof(BoxCollider2D) } },
            { typeof(RandomSimpleAnimation), new[] { typeof(SimpleAnimation) } },
            { typeof(Enemy), new[] { typeof(Animator), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D) } },
            { typeof(Player), new[] { typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D) } },
            { typeof(Item), new[] { typeof(SpriteRenderer), typeof(BoxCollider2D) } },
            { typeof(Bullet), new[] { typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(CircleCollider2D) } },
            { typeof(Wall), new[] { typeof(SpriteRenderer), typeof(BoxCollider2D) } },
            { typeof(Trap), new[] { typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D) } },
        };

        public static void Build()
        {
            Placeholders.ObjectArrayLength = 16;
            // sprite tables as the editor filled them: the sub-weapon icons are indexed up to 481
            Placeholders.AssetArrayLength = 512;
            s_assets = new GameObject("Assets");
            s_assets.SetActive(false);
            var roots = new List<GameObject>();
            GameObject Root(string name, params Type[] types)
            {
                var g = Obj(name, null, types);
                g.SetActive(false);
                roots.Add(g);
                return g;
            }

            Root("LocalizationManager", typeof(LocalizationManager), typeof(_Project.Scripts.LocalizationManagerStarter));
            Root("SoundManager", typeof(SoundManager));
            Root("EventSystem", typeof(EventSystem), typeof(JoyStickInput));
            var camera = Root("CameraNull", typeof(CameraController));
            var mainCamera = Obj("Main Camera", camera.transform, typeof(Camera));
            mainCamera.tag = "MainCamera";
            // the game draws into a render texture of its base resolution
            mainCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Settings.SCREEN_RESOLUTION_INIT.x, Settings.SCREEN_RESOLUTION_INIT.y, 24);
            Root("ItemDataBase", typeof(ItemDataBase));
            Root("EnemyDataBase", typeof(EnemyDataBase));
            InventoryParts(Root("Inventory", typeof(Inventory), typeof(GetItemMessage)).GetComponent<Inventory>());
            Root("Message", typeof(Message));
            Root("Tutorial", typeof(Tutorial));
            Root("EffectManager", typeof(EffectManager));
            Root("ParticleManager", typeof(ParticleManager));
            Root("DamageNumberManager", typeof(DamageNumberManager));
            Root("ScreenFlash", typeof(ScreenFlash));
            Root("Combo", typeof(Animator), typeof(Combo));
            Root("BGObjManager", typeof(BGObjManager));
            var far = Root("FarObjManager", typeof(FarObjManager));
            far.GetComponent<FarObjManager>().m_farObjOriginal = Prefab("farObj", typeof(SimpleAnimation), typeof(SpriteRenderer), typeof(FarObj)).GetComponent<SimpleAnimation>();
            Set(far.GetComponent<FarObjManager>(), "m_FarNull", Enumerable.Range(0, 4).Select(i => Obj("FarNull" + i, far.transform, typeof(FarNull)).GetComponent<FarNull>()).ToArray());
            Root("SpecialObjManager", typeof(SpecialObjManager));
            CheckStatusObj(Root("CheckStatus", typeof(CheckStatus)));
            var gameManager = Root("GameManager", typeof(GameManager));

            // The loading curtain's controller: each animation hands on to the next when it has played once.
            var loading = new RuntimeAnimatorController { name = "nowLoading" };
            loading.AddTransition("nowLoadingStart", "nowLoadingWait");
            gameManager.GetComponent<GameManager>().m_nowloadingAnimator.runtimeAnimatorController = loading;

            var screens = new GameObject[(int)GameManager.ScreenEnum.Null];
            screens[(int)GameManager.ScreenEnum.Title] = TitleScreen();
            screens[(int)GameManager.ScreenEnum.MainMenu] = MainMenuScreen();
            var maingame = MaingameScreen();
            foreach (var e in new[] { GameManager.ScreenEnum.Maingame, GameManager.ScreenEnum.MaingameContinue, GameManager.ScreenEnum.DebugMaingame,
                GameManager.ScreenEnum.TutorialMaingame, GameManager.ScreenEnum.EnemyInfinity, GameManager.ScreenEnum.RiseInfinity,
                GameManager.ScreenEnum.SideInfinity, GameManager.ScreenEnum.DownInfinity })
                screens[(int)e] = maingame;
            screens[(int)GameManager.ScreenEnum.StageSelect] = StageSelectScreen();
            screens[(int)GameManager.ScreenEnum.Settings] = SettingsScreen();
            screens[(int)GameManager.ScreenEnum.Event] = Prefab("Event");
            Obj("EventManager", screens[(int)GameManager.ScreenEnum.Event].transform, typeof(EventManager));
            Set(gameManager.GetComponent<GameManager>(), "m_screenObjOriginal", screens);

            foreach (var r in roots) Link(r, roots);
            foreach (var g in screens) if (g != null) Link(g, roots);
            foreach (var g in roots.Append(s_assets))
                foreach (var b in g.GetComponentsInChildren<buttonScript>(true)) With<ButtonScriptTrigger>(b.gameObject);
            LinkedFloorParts(roots);
            SceneObjects.Load(roots);
        }

        /// <summary>The title: the confirmation window holding its No button, the settings and tutorial buttons.</summary>
        static GameObject TitleScreen()
        {
            var root = Prefab("Title", typeof(Title));
            var title = root.GetComponent<Title>();
            title.m_confumeNoButton.transform.SetParent(title.m_confumeWindow.transform, false);
            // the continue button takes the saved run up again
            var cont = Obj("continueButton", root.transform, typeof(buttonScript));
            Set(cont.GetComponent<buttonScript>(), "m_transitScreen", GameManager.ScreenEnum.MaingameContinue);
            Set(title, "m_continueButton", cont);
            foreach (var (name, to) in new[] { ("settingsButton", GameManager.ScreenEnum.Settings), ("tutorialButton", GameManager.ScreenEnum.TutorialMaingame) })
                Set(Obj(name, root.transform, typeof(buttonScript)).GetComponent<buttonScript>(), "m_transitScreen", to);
            return root;
        }

        /// <summary>The player as both the village and the dungeon hold it, found by the name "Player".</summary>
        static GameObject PlayerObj(Transform parent)
        {
            var player = Obj("Player", parent, typeof(Player), typeof(ScarfController), typeof(WeponSprite));
            var track = Obj("JumpTrack", player.transform, typeof(JumpTrack));
            Set(track.GetComponent<JumpTrack>(), "m_trackOriginal", Prefab("track", typeof(SpriteRenderer)));
            return player;
        }

        /// <summary>The inventory's prefab row (a UI element) and the skill panels of its detail window.</summary>
        static void InventoryParts(Inventory inventory)
        {
            Set(inventory, "m_InventoryListTextOriginal", Prefab("InventoryListText", typeof(RectTransform), typeof(InventoryListText)).GetComponent<InventoryListText>());
            // a skill panel shows the skill's name; its description is a text of its own, in the panel's window
            foreach (var panel in Get<GameObject[]>(inventory, "m_skillObj").Select(With<SkillPanel>))
                Set(panel, "m_skillEx", Placeholders.Make(typeof(TMPro.TextMeshProUGUI), "m_skillEx", panel.m_skillExWindow));
            // the windows hold their texts: the list window its rows and the other windows
            void Under(string window, params string[] parts)
            {
                foreach (var part in parts) Get<Component>(inventory, part).transform.SetParent(Get<GameObject>(inventory, window).transform, false);
            }
            Under("m_confirmWindow", "m_confirmWindowText", "m_confirmWindowButtonText");
            Under("m_detailWindow", "m_detailWindowItemName", "m_leftButtonText", "m_centerButtonText");
            Under("m_itemListWindow", "m_InventoryListTextParent", "m_InventoryListCursor", "m_ListTitle", "m_inventorySizeText", "m_inventorySizeMaxText");
            foreach (var w in new[] { "m_confirmWindow", "m_detailWindow", "m_nameWindow" })
                Get<GameObject>(inventory, w).transform.SetParent(Get<GameObject>(inventory, "m_itemListWindow").transform, false);
        }

        /// <summary>A new object with the given components, under parent.</summary>
        public static GameObject Obj(string name, Transform parent, params Type[] types)
        {
            var g = new GameObject(name);
            g.SetActive(false);
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (var t in types)
            {
                if (s_parts.TryGetValue(t, out var parts)) foreach (var p in parts) if (g.GetComponent(p) == null) g.AddComponent(p);
                g.AddComponent(t);
            }
            if (parent != null) g.SetActive(true);
            return g;
        }

        /// <summary>A prefab: kept under the inactive asset holder, active itself so that its copies wake.</summary>
        static GameObject Prefab(string name, params Type[] types) => Obj(name, s_assets.transform, types);

        static T Get<T>(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Gives a placeholder object the component that the code expects beside it.</summary>
        static T With<T>(GameObject g) where T : Component => g.GetComponent<T>() ?? g.AddComponent<T>();

        static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static bool Serialized(FieldInfo f) => !f.IsStatic && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
        static bool GameType(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly == typeof(GameManager).Assembly;

        /// <summary>
        /// Links the serialized references of the game's own classes under root, as the editor would:
        /// to the component of that class in the same hierarchy, else elsewhere in the scene, else to
        /// a new child object holding it.
        /// </summary>
        static void Link(GameObject root, List<GameObject> scene)
        {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (var t = c.GetType(); t != null && GameType(t); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    {
                        if (!Serialized(f)) continue;
                        if (f.FieldType.IsArray && GameType(f.FieldType.GetElementType()) && f.GetValue(c) == null)
                            f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        if (!GameType(f.FieldType) || (f.GetValue(c) as UnityEngine.Object)) continue;
                        if (f.Name.IndexOf("original", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // a prefab that the owner copies
                            var prefab = Prefab(f.FieldType.Name, f.FieldType);
                            Link(prefab, scene);
                            f.SetValue(c, prefab.GetComponent(f.FieldType));
                            continue;
                        }
                        var found = c.gameObject.GetComponentsInChildren(f.FieldType, true).FirstOrDefault(x => x != c)
                            ?? root.GetComponentsInChildren(f.FieldType, true).FirstOrDefault(x => x != c)
                            ?? scene.Select(g => g.GetComponentsInChildren(f.FieldType, true).FirstOrDefault()).FirstOrDefault(x => x != null)
                            ?? Obj(f.FieldType.Name, c.transform, f.FieldType).GetComponent(f.FieldType);
                        f.SetValue(c, found);
                    }
        }

        static Component[] GetComponentsInChildren(this GameObject g, Type t, bool includeInactive)
            => g.GetComponentsInChildren<Component>(includeInactive).Where(t.IsInstanceOfType).ToArray();
    }

    /// <summary>
    /// The event trigger that the editor puts beside a buttonScript: selecting the button shows its
    /// cursor (buttonScript.Select), deselecting hides it.
    /// </summary>
    public class ButtonScriptTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public void OnSelect(BaseEventData e) => GetComponent<buttonScript>().Select();
        public void OnDeselect(BaseEventData e) => GetComponent<buttonScript>().DeSelect();
    }
}
