/*
 * Runs the player through the endless battle, a floor the game builds without map data. The tests
 * drive it by pad stick and button commands, and Until advances frames until a condition holds or
 * a frame limit is reached. The Arena helpers enter that floor and wait until the player can be
 * hit. They also turn stick values into input commands and spawn enemies and knives at offsets
 * from the player. The tests then check movement, parry, level-up, death and game over, continuing
 * a save, invincibility, extra life, pause, an equipped soul and a mouse jump.
 */
using System;
using System.Globalization;
using System.Linq;
using ProgramStart;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The endless battle (a floor that needs no map data) as the place where the player's and the
    /// enemies' tests fight, with a pad connected so that JoyStickInput drives the player.
    /// </summary>
    public static class Arena
    {
        /// <summary>From the village into the endless battle; returns when the player stands on its floor, no longer invincible.</summary>
        public static Game Enter()
        {
            // The "pad" start connects a pad, so stick and button commands reach the player.
            var game = Game.Start("pad");
            game.ToVillage();
            // Changes screen directly to the endless battle instead of going through the village
            // menus.
            GameManager.I.ScreenChange(GameManager.ScreenEnum.EnemyInfinity);
            // Also waits until the invincibility from entering has run out, so the damage tests
            // start with a player who can be hit.
            game.Until(() => GameManager.I.screenState == GameManager.ScreenEnum.EnemyInfinity && Maingame.I.state == Maingame.StateEnum.Game
                && Player.I.state == Player.StateEnum.Ground && Player.I.m_invinceTime <= 0);
            return game;
        }

        /// <summary>Runs frames until done holds (at most the given number).</summary>
        public static void Until(this Game game, Func<bool> done, int frames = 1500)
        {
            // The condition is checked before each frame, so the loop runs no frames when it
            // already holds and never more than the given number.
            for (int i = 0; i < frames && !done(); i++) game.Run("wait 1");
            // Checks once more after the loop, so running out of frames fails with the frame count
            // in the message.
            Assert.True(done(), "not reached in " + frames + " frames");
        }

        /// <summary>
        /// The invariant culture always writes 0.3 as "0.3". A culture that writes a decimal comma
        /// would produce a command the input cannot parse.
        /// </summary>
        static string[] Stick(float x, float y) => new[] { "L_Stick_H=" + x.ToString(CultureInfo.InvariantCulture), "L_Stick_V=" + y.ToString(CultureInfo.InvariantCulture) };

        /// <summary>A holds for the given frames with the stick at (x, y); then A is let go with the stick still held.</summary>
        public static void Jump(this Game game, float x, float y, int frames = 3)
        {
            var stick = Stick(x, y);
            // Each frame sets both stick axes together with button 0. The final frame repeats the
            // stick without the button, which lets A go.
            for (int i = 0; i < frames; i++) game.Run("joystick button 0", stick[0], stick[1], "wait 1");
            game.Run(stick[0], stick[1], "wait 1");
        }

        /// <summary>An enemy of that type set by EnemyManager at the player's position plus offset.</summary>
        public static Enemy SetEnemy(EnemyStatus.TypeEnum type, float x, float y)
        {
            var p = Player.I.transform.position;
            // Rounds to whole units for the Vector2Int position. The enemy data is indexed by the
            // enum's int value, so the enum order has to match EnemyDataBase.data.
            return EnemyManager.I.SetEnemy(new Vector2Int(Mathf.RoundToInt(p.x + x), Mathf.RoundToInt(p.y + y)), EnemyDataBase.data[(int)type]);
        }

        /// <summary>An enemy's knife thrown from the player's position plus offset, at the angle given.</summary>
        public static Bullet Knife(float x, float y, float angle, float strength)
        {
            // Bullets that already exist are listed first. The new knife is then the first
            // EnemyKnife0 not on that list, since SetBullet's own result is not used.
            var before = UnityEngine.Object.FindObjectsOfType<Bullet>().ToList();
            BulletManager.I.SetBullet(Bullet.TypeEnum.EnemyKnife0, (Vector2)Player.I.transform.position + new Vector2(x, y), angle, strength,
                Bullet.MotionEnum.Straight, 0, AttackStatus.OwnerEnum.EnemyBullet, 0, false, new Color(0.5f, 0.5f, 0.5f, 1));
            return UnityEngine.Object.FindObjectsOfType<Bullet>().First(b => b.type == Bullet.TypeEnum.EnemyKnife0 && !before.Contains(b));
        }

        public static bool Grounded => Player.I.state == Player.StateEnum.Ground;
    }

    public class PlayerTests : Fresh
    {
        /// <summary>
        /// A jump with the stick up and to the right carries the player more than 50 units right,
        /// landing at about the starting height. A jump straight up into an enemy 100 units above
        /// then cuts it within 60 frames, and the battle log counts both jumps.
        /// </summary>
        [Fact]
        public void MovesJumpsAndCutsAnEnemy()
        {
            var game = Arena.Enter();
            var start = Player.I.transform.position;
            game.Jump(0.3f, 0.4f);
            Assert.Equal(Player.StateEnum.Jump, Player.I.state);
            game.Until(() => Arena.Grounded);
            Assert.True(Player.I.transform.position.x > start.x + 50 && Player.I.transform.position.y < start.y + 1);

            var enemy = Arena.SetEnemy(EnemyStatus.TypeEnum.Hung0, 0, 100);
            game.Jump(0, 1);
            game.Until(() => enemy.status.HP < enemy.status.HPMax, 60);
            Assert.Equal(Player.StateEnum.Attack, Player.I.state);
            Assert.Equal(2, Maingame.I.battleLog.jumpNum);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void ParryTurnsAnEnemyKnifeBack()
        {
            // The knife starts 150 units right and flies left. Once it is within 35 units, holding
            // A for 10 frames turns it into the player's bullet moving right, and the player loses
            // no HP.
            var game = Arena.Enter();
            var hp = Player.I.status.HP;
            var knife = Arena.Knife(150, 0, 180, 10);
            game.Until(() => knife.transform.position.x - Player.I.transform.position.x < 35);
            for (int i = 0; i < 10; i++) game.Run("joystick button 0", "wait 1");
            Assert.Equal(AttackStatus.OwnerEnum.PlayerBullet, knife.m_attack.status.owner);
            Assert.True(knife.m_rigidbody.velocity.x > 0);
            Assert.Equal(hp, Player.I.status.HP);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void LevelsUpFromTheEnemiesItCutsDown()
        {
            var game = Arena.Enter();
            // a charged jump straight up through a column of five spinning ninja (20 exp each)
            for (int i = 0; i < 70; i++) game.Run("joystick button 0", "L_Stick_V=1", "wait 1");
            Assert.True(Player.I.isTame);
            // Five enemies stand 40, 70, 100, 130 and 160 units above the player: 5 × 20 = 100
            // experience.
            var column = Enumerable.Range(0, 5).Select(i => Arena.SetEnemy(EnemyStatus.TypeEnum.Fly0, 0, 40 + 30 * i)).ToList();
            // This frame drops A and keeps the stick up, which releases the charged jump through
            // the column.
            game.Run("L_Stick_V=1", "wait 1");
            // Lv counts from 0, so Lv 1 is shown as level 2. The level-up raises HPMax to 120.
            game.Until(() => Player.I.status.Lv == 1, 400);
            Assert.All(column, e => Assert.Equal(Enemy.StateEnum.Die, e.state));
            Assert.Equal(120, Player.I.status.HPMax);
            Assert.Contains("Reached level <color=yellow>２</color>!", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void DiesAndTheGameIsOver()
        {
            var game = Arena.Enter();
            // A knife of strength 1000 kills the player outright. The game goes over, the result
            // screen shows scores of 0, and its end button returns to the main menu.
            Arena.Knife(60, 0, 180, 1000);
            game.Until(() => Player.I.state == Player.StateEnum.Die, 60);
            Assert.Equal(Maingame.StateEnum.GameOver, Maingame.I.state);
            game.Until(() => Maingame.I.m_gameOverEffect.activeSelf, 400);
            var shown = game.Run("show");
            Assert.Contains("m_gameOverScore: <color=#FFFF80FF>Score</color> ０", shown);
            Assert.Contains("m_recordScore: <color=#FFFF80FF>Best</color> ０", shown);
            game.Run("click Maingame.GameOverEndButton", "wait 200");
            Assert.Equal(GameManager.ScreenEnum.MainMenu, GameManager.I.screenState);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheSavedGameContinuesAfterARestart()
        {
            var game = Arena.Enter();
            // A strength-10 knife is used so the player survives with less HP, giving a value the
            // continued game must restore.
            Arena.Knife(60, 0, 180, 10);
            game.Until(() => Player.I.status.HP < 100, 60);
            var hp = Player.I.status.HP;
            // the floor is done: the next-floor window's Yes, then the save button of the floor change
            game.Run("click Maingame.YesNextFloor", "wait 120", "click Maingame.ChangeFloorSaveButton", "wait 200");
            Assert.Equal(GameManager.ScreenEnum.Title, GameManager.I.screenState);
            Assert.Equal(1, ES3.Load<int>("floorNum"));

            // A fresh start with the continue button resumes the saved floor, stage number and HP.
            // It also writes floorNum back to -1.
            game = Game.Start("pad");
            game.Run("click continueButton/buttonScript.Decide");
            game.Until(() => GameManager.I.screenState == GameManager.ScreenEnum.Maingame && Maingame.I.state == Maingame.StateEnum.Game);
            Assert.Equal(1, Maingame.I.floorNum);
            Assert.Equal(99997, Maingame.I.stageNum);
            Assert.Equal(hp, Player.I.status.HP);
            Assert.Contains("m_hpText: " + hp + "<color=#FFFF80FF>/</color>100", game.Run("show"));
            Assert.Equal(-1, ES3.Load<int>("floorNum"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AHitHurtsOnceAndTheInvincibilityAfterItHolds()
        {
            var game = Arena.Enter();
            Arena.Knife(60, 0, 180, 10);
            game.Until(() => Player.I.status.HP < 100, 60);
            var hp = Player.I.status.HP;
            Assert.InRange(hp, 90, 94);   // 10 against defence 10 (+ the sword's), scaled 0.8 to 1.2
            // Right after the hit, more than 0.9 of invincibility time remains. A second knife
            // within the next 40 frames therefore leaves HP unchanged.
            Assert.True(Player.I.m_invinceTime > 0.9f);
            Assert.Contains(DamageNumberManager.I.damageNumberObj, d => d.gameObject.activeSelf);
            Assert.Contains("m_hpText: " + hp + "<color=#FFFF80FF>/</color>100", game.Run("show"));
            Arena.Knife(60, 0, 180, 10);
            game.Run("wait 40");
            Assert.Equal(hp, Player.I.status.HP);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnExtraLifeTakesTheDeathAway()
        {
            var game = Arena.Enter();
            // One extra life is given, so a fatal knife uses it up instead of killing the player.
            // HP is refilled to HPMax and the floor stays in play.
            Player.I.status.extraLife = 1;
            Arena.Knife(60, 0, 180, 1000);
            game.Until(() => Player.I.status.extraLife == 0, 60);
            game.Run("wait 30");
            Assert.Equal(Player.I.status.HPMax, Player.I.status.HP);
            Assert.NotEqual(Player.StateEnum.Die, Player.I.state);
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            Assert.Contains("A decoy took the blow in your place!", game.Run("show"));
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void TheStickShowsTheJumpTrackAndStartPausesTheFloor()
        {
            var game = Arena.Enter();
            // A stick push of 0.1 leaves the jump track hidden, and 0.5 shows it.
            game.Run("L_Stick_H=0.1", "wait 1");
            Assert.False(Player.I.m_jumpTrack.gameObject.activeSelf);
            game.Run("L_Stick_H=0.5", "wait 1");
            Assert.True(Player.I.m_jumpTrack.gameObject.activeSelf);

            // Button 6 pauses the floor with timeScale 0, so the first active enemy keeps its
            // exact position over 30 frames.
            game.Run("joystick button 6", "wait 1");
            Assert.Equal(Maingame.StateEnum.Pause, Maingame.I.state);
            Assert.Equal(0, Time.timeScale);
            var pos = EnemyManager.I.enemyObj.First(e => e.gameObject.activeSelf).transform.position;
            game.Run("wait 30");
            Assert.Equal(pos, EnemyManager.I.enemyObj.First(e => e.gameObject.activeSelf).transform.position);
            // One frame runs without button 6 before it is pressed again to resume, after which
            // timeScale returns to 1.
            game.Run("wait 1", "joystick button 6", "wait 1");
            Assert.Equal(Maingame.StateEnum.Game, Maingame.I.state);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AnEquippedSoulFloatsAboutThePlayerAndFliesOffAtDeath()
        {
            var game = Arena.Enter();
            var id = ItemDataBase.data.FindIndex(d => d.itemKey == "剛力の魂");
            // The soul item is dropped already appraised (fifth argument true). The bag steps
            // below then equip it from row 2.
            ItemManager.I.SetItem(new ItemStatus(id, false, 0, false, true, 0), Player.I.transform.position);
            game.Run("wait 2", "click Inventory.ToggleInventory", "wait 1", "click Inventory.UpdateDetailWindow 2",
                "click Inventory.OpenConfirmWindow 0", "click Inventory.CheckUseItem", "wait 10", "click Inventory.ToggleInventory", "wait 1");
            Assert.True(Inventory.I.itemList[2].isEquip);
            Assert.Contains(ItemData.Skill.PowerUp, Player.I.status.allSkillList);
            // Equipping adds PowerUp to the player's skills and creates exactly one Soul under
            // SoulManager.
            var soul = Assert.Single(SoulManager.I.GetComponentsInChildren<Soul>());
            game.Run("wait 60");
            // After 60 frames the soul stays within 80 units of the player. After a fatal hit it
            // rises more than 150 units above.
            Assert.True(soul.transform.localPosition.magnitude < 80);

            Arena.Knife(60, 0, 180, 1000);
            game.Until(() => Player.I.state == Player.StateEnum.Die, 60);
            game.Until(() => soul.transform.localPosition.y > 150, 600);
            Assert.Empty(PlayerLoop.Exceptions);
        }

        [Fact]
        public void AMouseJumpGoesTowardThePointer()
        {
            // Starts without "pad", so the jump has to come from the mouse pointer.
            var game = Game.Start();
            game.ToDungeon();
            game.Until(() => Maingame.I.state == Maingame.StateEnum.Game && Arena.Grounded);
            // the left button pressed on the screen and let go, the pointer above the player
            game.Run("pointer 960 800", "mouse 0", "wait 1", "click CheckScreenTouch.PushDown", "mouse 0", "wait 1", "wait 1", "click CheckScreenTouch.PushUp");
            // A pointer above the player gives a jump that is mostly upward: the horizontal speed
            // is under a tenth of the vertical speed.
            var v = Player.I.rigbody.velocity;
            Assert.True(v.y > 0 && Mathf.Abs(v.x) < v.y / 10, "jump " + v);
            Assert.Empty(PlayerLoop.Exceptions);
        }
    }
}
