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
            Obj("SelectChara", t, typeof(SelectCharactor));
            Obj("SetRebirth", t, typeof(SetRebirth));
            Obj("CharaEnhance", t, typeof(CharaEnhance));
            Obj("Log", t, typeof(Log));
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
            // the facility and build buttons show their cursor (buttonScript) when selected
            foreach (var b in new[] { "facilityButton", "buildUpButton" }) With<buttonScript>(t.Find(b).gameObject);
            return root;
        }
    }
}
