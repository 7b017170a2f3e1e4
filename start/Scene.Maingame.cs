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
            PlayerParts(PlayerObj(t));
            foreach (var (name, type) in new[] {
                ("EnemyManager", typeof(EnemyManager)), ("ItemManager", typeof(ItemManager)), ("TrapManager", typeof(TrapManager)),
                ("BulletManager", typeof(BulletManager)), ("SoulManager", typeof(SoulManager)), ("MinimapObj", typeof(MiniMap)),
                ("RandomRoom", typeof(RandomRoom)), ("FixedStage", typeof(FixedStage)), ("RiseRoom", typeof(RiseRoom)),
                ("RiseRoomInfinity", typeof(RiseRoomInfinity)), ("SideRoom", typeof(SideRoom)), ("SideRoomInfinity", typeof(SideRoomInfinity)),
                ("EnemyInfinity", typeof(EnemyInfinity)), ("BossShooter", typeof(BossShooter)), ("EventManager", typeof(EventManager)),
                ("CheckScreenTouch", typeof(CheckScreenTouch)), ("TimeAttack", typeof(TimeAttack)), ("Dark", typeof(Dark)),
                ("ExitGuide", typeof(ExitGuide)), ("StatusUI", typeof(StatusUI)) })
                Obj(name, t, type);
            FightPrefabs(t);
            // the pause menu's status button, which opens the status view (CheckStatus)
            Obj("statusButton", Get<GameObject>(root.GetComponent<Maingame>(), "m_pauseObj").transform, typeof(StatusButton), typeof(UnityEngine.UI.Button));
            EnemyInfinityRoom(t.Find("EnemyInfinity"));
            FixedStageParts(root);
            FloorParts(root);
            return root;
        }

        /// <summary>
        /// The player's hit boxes in the dungeon: the attack circle (Player.attack, attackCollider) and the
        /// parry circle (m_parry), both triggers; the player applies its own gravity.
        /// </summary>
        static void PlayerParts(GameObject player)
        {
            var p = player.GetComponent<Player>();
            player.GetComponent<Rigidbody2D>().gravityScale = 0;
            var attack = Get<CircleCollider2D>(p, "attackCollider");
            attack.isTrigger = true;
            p.attack = attack.gameObject.AddComponent<Attack>();
            var parry = Obj("Parry", player.transform, typeof(Parry), typeof(CircleCollider2D));
            parry.GetComponent<CircleCollider2D>().isTrigger = true;
            parry.GetComponent<CircleCollider2D>().radius = 30;
            p.m_parry = parry.GetComponent<Parry>();
        }

        /// <summary>
        /// The enemy and the bullet that EnemyManager and BulletManager copy: a body with its own gravity,
        /// and an Attack child whose trigger is the hit box (enemy attacks and bullets land on layer 12,
        /// the player's on 11, as Attack.Init sets).
        /// </summary>
        static void FightPrefabs(Transform maingame)
        {
            var enemy = Prefab("Enemy", typeof(Enemy));
            enemy.GetComponent<Rigidbody2D>().gravityScale = 0;
            enemy.GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
            enemy.GetComponent<Enemy>().status.abnormalConditionTimer = new float[50];
            enemy.GetComponent<Enemy>().minimapIcon = Obj("minimapIcon", enemy.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            var enemyAttack = Obj("Attack", enemy.transform, typeof(Attack), typeof(BoxCollider2D));
            enemyAttack.GetComponent<BoxCollider2D>().isTrigger = true;
            enemyAttack.GetComponent<BoxCollider2D>().size = new Vector2(30, 30);
            Set(enemy.GetComponent<Enemy>(), "attack", enemyAttack.GetComponent<Attack>());
            Set(maingame.Find("EnemyManager").GetComponent<EnemyManager>(), "m_enemyOriginal", enemy.GetComponent<Enemy>());

            var bullet = Prefab("Bullet", typeof(Bullet));
            var b = bullet.GetComponent<Bullet>();
            bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
            bullet.GetComponent<CircleCollider2D>().isTrigger = true;
            var hit = Obj("Attack", bullet.transform, typeof(Attack), typeof(PlayerAttack), typeof(CircleCollider2D));
            hit.GetComponent<CircleCollider2D>().isTrigger = true;
            b.m_attack = hit.GetComponent<Attack>();
            b.m_attack.parent = bullet;
            Set(b, "m_attackCollider", hit.GetComponent<CircleCollider2D>());
            Set(b, "m_playerAttack", hit.GetComponent<PlayerAttack>());
            Set(hit.GetComponent<PlayerAttack>(), "m_attack", b.m_attack);
            Set(hit.GetComponent<PlayerAttack>(), "m_bullet", b);
            Set(maingame.Find("BulletManager").GetComponent<BulletManager>(), "m_bulletOriginal", b);

            // a soul that floats about the player for each equipped accessory
            var soul = Prefab("Soul", typeof(Rigidbody2D), typeof(Soul));
            soul.GetComponent<Rigidbody2D>().gravityScale = 0;
            Set(maingame.Find("SoulManager").GetComponent<SoulManager>(), "m_soulOriginal", soul);

            // the boss shooter's car and its rider are prefabs it copies (its own children are cleared each floor)
            var shooter = maingame.Find("BossShooter").GetComponent<BossShooter>();
            Set(shooter, "m_carAnimatorOriginal", Prefab("car", typeof(Animator)).GetComponent<Animator>());
            Set(shooter, "m_playerAnimatorOriginal", Prefab("carPlayer", typeof(Animator)).GetComponent<Animator>());
        }

        /// <summary>The endless battle's arena: its falling floor below the spawn area and a wall on each side.</summary>
        static void EnemyInfinityRoom(Transform room)
        {
            var floor = Obj("fallingFloor", room, typeof(Trap));
            Set(room.GetComponent<EnemyInfinity>(), "m_fallingFloor", floor.GetComponent<Trap>());
            foreach (var (g, pos, size) in new[] {
                (floor, new Vector3(0, -180, 0), new Vector2(480, 60)),
                (Obj("wallLeft", room, typeof(BoxCollider2D)), new Vector3(-210, 0, 0), new Vector2(60, 600)),
                (Obj("wallRight", room, typeof(BoxCollider2D)), new Vector3(210, 0, 0), new Vector2(60, 600)) })
            {
                g.layer = (int)Maingame.LayerEnum.GroundBlock;
                g.transform.localPosition = pos;
                g.GetComponent<BoxCollider2D>().size = size;
            }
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
            // a trap plays its kind as the state of its own SimpleAnimation; its hit box is the size of its
            // tile, on the enemy attacks' layer (Attack.Init keeps a trap's layer)
            var trap = Prefab("Trap", typeof(SimpleAnimation), typeof(Trap));
            Link(trap, new List<GameObject>());
            var trapHit = Get<Attack>(trap.GetComponent<Trap>(), "attack").gameObject;
            trapHit.layer = (int)Maingame.LayerEnum.EnemyBullet;
            trapHit.AddComponent<BoxCollider2D>().size = new Vector2(Maingame.BLOCKSIZE, Maingame.BLOCKSIZE);
            Set(root.GetComponentInChildren<TrapManager>(true), "m_trapOriginal", trap.GetComponent<Trap>());
            // the floor curtain hands on from its start to its wait, as the title's curtain does
            var curtain = new RuntimeAnimatorController { name = "floorNum" };
            curtain.AddTransition("nowLoadingStart", "nowLoadingWait");
            root.GetComponent<Maingame>().m_floorNumAnimator.runtimeAnimatorController = curtain;
        }

        /// <summary>
        /// What the floor builders copy, as prefabs of their own (a room's children are cleared at
        /// each floor change): the rock block (a solid cell of 60 units on the ground layer, scaled to
        /// its run of cells) and the black fill, and the goal marker of the scrolling rooms and fixed floors.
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
                root.GetComponentInChildren<RiseRoomInfinity>(true), root.GetComponentInChildren<SideRoomInfinity>(true), root.GetComponentInChildren<FixedStage>(true) })
                Set(room, "m_targetPoint", goal);
        }

        /// <summary>
        /// Parts of what Link made: the hit boxes (Attack) of what is not the player sense what
        /// overlaps them and stop nothing (trigger colliders, made here where they have none); the far
        /// wall pieces are sprites that FarWallNull tints. (The sub-weapon icons, indexed up to 481, are
        /// covered by Build's sprite tables of 512.)
        /// </summary>
        static void LinkedFloorParts(List<GameObject> roots)
        {
            foreach (var hit in s_assets.GetComponentsInChildren<Attack>(true).Where(a => a.GetComponentInParent<Player>() == null))
                (hit.GetComponent<Collider2D>() ?? hit.gameObject.AddComponent<BoxCollider2D>()).isTrigger = true;
            foreach (var wallNull in roots.SelectMany(r => r.GetComponentsInChildren<FarWallNull>(true)))
                Set(wallNull, "m_farWallObjOriginal", Prefab("farWallObj", typeof(SimpleAnimation), typeof(SpriteRenderer), typeof(FarWallObj)).GetComponent<SimpleAnimation>());
        }
    }
}
