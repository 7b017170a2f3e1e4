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
            // an item on the floor: a trigger the size of its sprite
            var item = Prefab("Item", typeof(Item)).GetComponent<Item>();
            item.GetComponent<BoxCollider2D>().isTrigger = true;
            item.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
            Set(root.GetComponentInChildren<ItemManager>(true), "m_itemOriginal", item);
            return root;
        }
    }
}
