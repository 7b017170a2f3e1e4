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
            FixedStageParts(root);
            return root;
        }

        /// <summary>What a floor is built from: a wall cell (solid, 60 units, its extra sprite on a child), items that the player touches, traps, and the floor curtain.</summary>
        static void FixedStageParts(GameObject root)
        {
            var wall = Prefab("Wall", typeof(Wall));
            wall.layer = (int)Maingame.LayerEnum.GroundBlock;
            wall.GetComponent<BoxCollider2D>().size = new Vector2(Maingame.BLOCKSIZE, Maingame.BLOCKSIZE);
            Set(wall.GetComponent<Wall>(), "m_addSpriteRenderer", Obj("addSprite", wall.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            root.GetComponent<Maingame>().WallOriginal = wall.GetComponent<Wall>();
            var item = Prefab("Item", typeof(Item)).GetComponent<BoxCollider2D>();
            item.isTrigger = true;
            item.size = new Vector2(40, 40);
            Set(root.GetComponentInChildren<ItemManager>(true), "m_itemOriginal", item.GetComponent<Item>());
            // a trap plays its kind as the state of its own SimpleAnimation
            var trap = Prefab("Trap", typeof(SimpleAnimation), typeof(Trap));
            Link(trap, new List<GameObject>());
            Set(root.GetComponentInChildren<TrapManager>(true), "m_trapOriginal", trap.GetComponent<Trap>());
            // the floor curtain hands on from its start to its wait, as the title's curtain does
            var curtain = new RuntimeAnimatorController { name = "floorNum" };
            curtain.AddTransition("nowLoadingStart", "nowLoadingWait");
            root.GetComponent<Maingame>().m_floorNumAnimator.runtimeAnimatorController = curtain;
        }
    }
}
