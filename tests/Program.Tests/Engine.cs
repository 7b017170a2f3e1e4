// Test helpers: each test gets a fresh engine, its own save folder, and the game started the way
// the start starts it.
using System;
using System.IO;
using ProgramStart;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>A fresh engine and an empty save folder (persistentDataPath) for one test.</summary>
    public class Fresh : IDisposable
    {
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        public Fresh()
        {
            Directory.CreateDirectory(SaveDir);
            Environment.SetEnvironmentVariable("PROGRAM_PERSISTENT_DATA_PATH", SaveDir);
            Application.systemLanguage = SystemLanguage.English;
            PlayerLoop.Reset();
            UnityEngine.Random.InitState(1);
        }

        /// <summary>Starts the game as the start does (the title screen is up).</summary>
        public Game Start() => Game.Start();

        public virtual void Dispose()
        {
            PlayerLoop.Reset();
            Environment.SetEnvironmentVariable("PROGRAM_PERSISTENT_DATA_PATH", null);
            try { Directory.Delete(SaveDir, true); } catch (IOException) { }
        }
    }

    public static class GameExtensions
    {
        /// <summary>Carries out command lines as the start reads them; returns what they printed.</summary>
        public static string Run(this Game game, params string[] lines)
        {
            var output = new StringWriter();
            foreach (var line in lines) game.Do(line, output);
            return output.ToString();
        }

        /// <summary>From the title screen into the village.</summary>
        public static void ToVillage(this Game game) => game.Run("click Title.PushStart", "wait 200");

        /// <summary>From the village through the stage select into the dungeon's first floor.</summary>
        public static void ToDungeon(this Game game)
        {
            game.ToVillage();
            game.Run("click MainMenu.PushShotCut false", "wait 30", "click MainMenuFacilittyButton.PushButton true", "wait 200",
                "click StageSelect.SelectStage", "wait 300");
        }
    }
}
