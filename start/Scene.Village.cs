// The first scene: the village and the stage select screens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProgramStart
{
    public static partial class Scene
    {
        /// <summary>The stage select: the start button and one animated sprite a stage.</summary>
        static GameObject StageSelectScreen()
        {
            var root = Prefab("StageSelect", typeof(StageSelect));
            var select = root.GetComponent<StageSelect>();
            With<UnityEngine.UI.Button>(Get<Component>(select, "m_startButton").gameObject);
            foreach (var r in Get<SpriteRenderer[]>(select, "m_stageSpriteRenderer")) With<Animator>(r.gameObject);
            return root;
        }

        /// <summary>The village: its facilities in a row, the player, and the facility screens.</summary>
        static GameObject MainMenuScreen()
        {
            var root = Prefab("MainMenu", typeof(MainMenu));
            var t = root.transform;
            PlayerObj(t);
            var select = Obj("SelectChara", t, typeof(SelectCharactor), typeof(UnityEngine.UI.ToggleGroup)).GetComponent<SelectCharactor>();
            // one toggle, image and animator a character, in one group; the status window's eleven numbers on two pages
            foreach (var f in new[] { "m_toggle", "m_toggleRockIcon", "m_charaImage", "m_charaAnimator" }) SizeParts(select, f, 5);
            SizeParts(select, "m_statusNum", 11);
            SizeParts(select, "m_pageObj", 2);
            SizeParts(select, "m_sideArrow", 2);
            // each toggle's change calls ChangeCharactor, as the editor's event does (the screen's copies share the event: it calls the open one)
            foreach (var toggle in Get<UnityEngine.UI.Toggle[]>(select, "m_toggle"))
            {
                toggle.group = select.GetComponent<UnityEngine.UI.ToggleGroup>();
                toggle.onValueChanged.AddListener(_ => SelectCharactor.I.ChangeCharactor());
            }
            // a window that MainMenu.OpenRebirth opens
            Obj("SetRebirth", t, typeof(SetRebirth)).SetActive(false);
            // a menu row for each upgrade kind
            var enhance = Obj("CharaEnhance", t, typeof(CharaEnhance)).GetComponent<CharaEnhance>();
            foreach (var f in new[] { "m_menu", "m_menuNameText", "m_menuLvText" }) SizeParts(enhance, f, CharaEnhance.ENHANCESTATUS[0].enhanceStatus.Length);
            // two tabs: the records and the enemies
            var log = Obj("Log", t, typeof(Log)).GetComponent<Log>();
            SizeParts(log, "tab", 2);
            SizeParts(log, "m_page", 2);
            Obj("facilityButton", t, typeof(MainMenuFacilittyButton), typeof(UnityEngine.UI.Button));
            Obj("buildUpButton", t, typeof(MainMenuBuildUpButton), typeof(UnityEngine.UI.Button));
            Obj("statusButton", t, typeof(StatusButton), typeof(UnityEngine.UI.Button));
            Obj("CheckScreenTouch", t, typeof(CheckScreenTouch));
            var facilities = new List<MainMenuFacility>();
            for (var type = MainMenuFacility.TypeEnum.Maingame; type < MainMenuFacility.TypeEnum.Null; type++)
            {
                var f = Obj("facility" + type, t, typeof(BoxCollider2D), typeof(MainMenuFacility)).GetComponent<MainMenuFacility>();
                f.type = type;
                var area = f.GetComponent<BoxCollider2D>();
                area.isTrigger = true;
                area.size = new Vector2(120, 200);
                f.transform.localPosition = new Vector3(-600 + 200 * (int)type, 0, 0);
                facilities.Add(f);
            }
            var menu = root.GetComponent<MainMenu>();
            menu.m_facilityObj = facilities.ToArray();
            // the village street: solid ground along y = 0, and the wall at its end
            menu.ground = Obj("ground", t, typeof(BoxCollider2D));
            menu.ground.layer = (int)Maingame.LayerEnum.GroundBlock;
            menu.ground.transform.localPosition = new Vector3(0, -50, 0);
            menu.ground.GetComponent<BoxCollider2D>().size = new Vector2(20000, 100);
            menu.m_endWall.size = new Vector2(100, 2000);
            menu.m_endWall.gameObject.layer = (int)Maingame.LayerEnum.GroundBlock;
            // the facility and build buttons and the build confirmation's Yes/No show their cursor (buttonScript) when selected
            foreach (var b in new[] { "facilityButton", "buildUpButton" }) With<buttonScript>(t.Find(b).gameObject);
            var build = t.Find("buildUpButton").GetComponent<MainMenuBuildUpButton>();
            foreach (var b in new[] { build.m_confirmYesButton, build.m_confirmNoButton })
                Set(With<buttonScript>(b.gameObject), "m_joyStickButtonImage", Placeholders.Make(typeof(UnityEngine.UI.Image), "m_joyStickButtonImage", b.gameObject));
            return root;
        }

        /// <summary>The character status view (persistent): eleven numbers on two pages.</summary>
        static GameObject CheckStatusObj(GameObject g)
        {
            var status = g.GetComponent<CheckStatus>();
            SizeParts(status, "m_statusNum", 11);
            SizeParts(status, "m_pageObj", 2);
            SizeParts(status, "m_sideArrow", 2);
            return g;
        }

        /// <summary>The settings: the labels that name each setting in the chosen language.</summary>
        static GameObject SettingsScreen()
        {
            var root = Prefab("Settings", typeof(Settings));
            var keys = new[] { "SettingSEVolume", "SettingBGMVolume", "SettingScreenSize", "SettingFullScreen", "SettingInput", "SettingLanguage" };
            Set(root.GetComponent<Settings>(), "m_text", keys.Select(k =>
            {
                var label = Obj(k, root.transform, typeof(TMPro.TextMeshProUGUI), typeof(LocalizedText));
                label.GetComponent<LocalizedText>().key = k;
                return label.GetComponent<TMPro.TextMeshProUGUI>();
            }).ToArray());
            return root;
        }

        /// <summary>Gives an array of placeholder parts the length that the screen holds.</summary>
        static void SizeParts(Component owner, string field, int n)
        {
            var parts = Get<Array>(owner, field);
            var type = parts.GetType().GetElementType();
            var sized = Array.CreateInstance(type, n);
            for (int i = 0; i < Math.Max(n, parts.Length); i++)
            {
                if (i >= n) UnityEngine.Object.DestroyImmediate(parts.GetValue(i) is Component c ? c.gameObject : (UnityEngine.Object)parts.GetValue(i));
                else sized.SetValue(i < parts.Length ? parts.GetValue(i) : Placeholders.Make(type, field + i, owner.gameObject), i);
            }
            Set(owner, field, sized);
        }
    }
}
