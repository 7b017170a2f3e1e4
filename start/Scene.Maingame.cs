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
            FloorParts(root);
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

        /// <summary>
        /// What the floor builders copy, as prefabs of their own (a room's children are cleared at
        /// each floor change): the rock block (a solid cell of 60 units on the ground layer, scaled to
        /// its run of cells) and the black fill, the goal marker of the scrolling rooms, the boss
        /// shooter's car and rider; and the endless battle's arena floor.
        /// </summary>
        static void FloorParts(GameObject root)
        {
            var main = root.GetComponent<Maingame>();
            main.wallBase = Prefab("wallBase", typeof(SpriteRenderer), typeof(BoxCollider2D));
            main.wallBase.layer = (int)Maingame.LayerEnum.GroundBlock;
            main.wallBase.GetComponent<BoxCollider2D>().size = new Vector2(Maingame.BLOCKSIZE, Maingame.BLOCKSIZE);
            main.wallBaseBlack = Prefab("wallBaseBlack", typeof(SpriteRenderer));
            var goal = Prefab("targetPoint");
            foreach (var room in new MonoBehaviour[] { root.GetComponentInChildren<RiseRoom>(true), root.GetComponentInChildren<SideRoom>(true),
                root.GetComponentInChildren<RiseRoomInfinity>(true), root.GetComponentInChildren<SideRoomInfinity>(true) })
                Set(room, "m_targetPoint", goal);
            var shooter = root.GetComponentInChildren<BossShooter>(true);
            Set(shooter, "m_carAnimatorOriginal", Prefab("car", typeof(SpriteRenderer), typeof(Animator)).GetComponent<Animator>());
            Set(shooter, "m_playerAnimatorOriginal", Prefab("carRider", typeof(SpriteRenderer), typeof(Animator)).GetComponent<Animator>());
            // the arena's floor, below where its enemies appear (EnemyInfinity.SetEnemy: y down to -130)
            var arena = Obj("arenaFloor", root.GetComponentInChildren<EnemyInfinity>(true).transform, typeof(BoxCollider2D));
            arena.layer = (int)Maingame.LayerEnum.GroundBlock;
            arena.transform.localPosition = new Vector3(0, -150 - Maingame.BLOCKSIZE / 2, 0);
            arena.GetComponent<BoxCollider2D>().size = new Vector2(10 * Maingame.BLOCKSIZE, Maingame.BLOCKSIZE);
        }

        /// <summary>
        /// Parts of what Link made: the hit boxes of enemies, traps and bullets sense what overlaps
        /// them and stop nothing (trigger colliders); all the sub-weapon icons; the far wall pieces
        /// are sprites that FarWallNull tints.
        /// </summary>
        static void LinkedFloorParts(List<GameObject> roots)
        {
            foreach (var hit in s_assets.GetComponentsInChildren<Attack>(true).Where(a => a.GetComponentInParent<Player>() == null))
                With<BoxCollider2D>(hit.gameObject).isTrigger = true;
            // the sub-weapon icons go up to the car's flamethrower, 481
            var inventory = roots.Select(r => r.GetComponent<Inventory>()).First(i => i != null);
            var icons = inventory.m_subWeponIconSprite;
            inventory.m_subWeponIconSprite = Enumerable.Range(0, Math.Max(icons.Length, 482)).Select(i => i < icons.Length ? icons[i] : new Sprite { name = "m_subWeponIconSprite" + i }).ToArray();
            foreach (var wallNull in roots.SelectMany(r => r.GetComponentsInChildren<FarWallNull>(true)))
                Set(wallNull, "m_farWallObjOriginal", Prefab("farWallObj", typeof(SimpleAnimation), typeof(SpriteRenderer), typeof(FarWallObj)).GetComponent<SimpleAnimation>());
        }
    }
}
