// The first scene: the dungeon screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProgramStart
{
    public static partial class Scene
    {
        /// <summary>The dungeon: the player, the managers of what a floor holds, and every kind of room.</summary>
        static GameObject MaingameScreen()
        {
            var root = Prefab("Maingame", typeof(Maingame));
            var t = root.transform;
            PlayerObj(t);
            foreach (var (name, type) in new[] {
                ("EnemyManager", typeof(EnemyManager)), ("ItemManager", typeof(ItemManager)), ("TrapManager", typeof(TrapManager)),
                ("BulletManager", typeof(BulletManager)), ("SoulManager", typeof(SoulManager)), ("MinimapObj", typeof(MiniMap)),
                ("RandomRoom", typeof(RandomRoom)), ("FixedStage", typeof(FixedStage)), ("RiseRoom", typeof(RiseRoom)),
                ("RiseRoomInfinity", typeof(RiseRoomInfinity)), ("SideRoom", typeof(SideRoom)), ("SideRoomInfinity", typeof(SideRoomInfinity)),
                ("EnemyInfinity", typeof(EnemyInfinity)), ("BossShooter", typeof(BossShooter)), ("EventManager", typeof(EventManager)),
                ("CheckScreenTouch", typeof(CheckScreenTouch)), ("TimeAttack", typeof(TimeAttack)), ("Dark", typeof(Dark)),
                ("ExitGuide", typeof(ExitGuide)), ("StatusUI", typeof(StatusUI)) })
                Obj(name, t, type);
            FloorParts(root);
            return root;
        }

        /// <summary>
        /// The floor's own curtain, and what the floor builders copy: the rock block (a solid cell of 60 units on the ground layer,
        /// scaled to its run of cells), and the goal marker of the scrolling rooms, a prefab of its own
        /// (a room's children are cleared at each floor change).
        /// </summary>
        static void FloorParts(GameObject root)
        {
            var main = root.GetComponent<Maingame>();
            // the floor curtain plays as the screen curtain does: each animation hands on to the next
            var curtain = new RuntimeAnimatorController { name = "floorNum" };
            curtain.AddTransition("nowLoadingStart", "nowLoadingWait");
            main.m_floorNumAnimator.runtimeAnimatorController = curtain;
            var block = main.wallBase;
            block.layer = (int)Maingame.LayerEnum.GroundBlock;
            With<BoxCollider2D>(block).size = new Vector2(Maingame.BLOCKSIZE, Maingame.BLOCKSIZE);
            var goal = Prefab("targetPoint");
            foreach (var room in new MonoBehaviour[] { root.GetComponentInChildren<RiseRoom>(true), root.GetComponentInChildren<SideRoom>(true),
                root.GetComponentInChildren<RiseRoomInfinity>(true), root.GetComponentInChildren<SideRoomInfinity>(true) })
                Set(room, "m_targetPoint", goal);
        }

        /// <summary>
        /// Hit boxes and pick-ups sense what overlaps them and stop nothing: their colliders are
        /// triggers. A pick-up is as big as the box it rests on the ground with (Item.Update).
        /// </summary>
        static void TriggerParts(GameObject assets)
        {
            foreach (var c in assets.GetComponentsInChildren<Attack>(true).Select(a => a.gameObject)
                .Concat(assets.GetComponentsInChildren<Item>(true).Select(i => i.gameObject)).SelectMany(g => g.GetComponents<Collider2D>()))
                c.isTrigger = true;
            foreach (var item in assets.GetComponentsInChildren<Item>(true)) item.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
        }
    }
}
