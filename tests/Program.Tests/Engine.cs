// Test helpers: each test gets a fresh engine and its own save folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>A fresh engine and an empty save folder (persistentDataPath) for one test.</summary>
    public sealed class Fresh : IDisposable
    {
        public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));

        public Fresh()
        {
            Directory.CreateDirectory(SaveDir);
            Environment.SetEnvironmentVariable("PROGRAM_PERSISTENT_DATA_PATH", SaveDir);
            PlayerLoop.Reset();
            UnityEngine.Random.InitState(1);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            Environment.SetEnvironmentVariable("PROGRAM_PERSISTENT_DATA_PATH", null);
            try { Directory.Delete(SaveDir, true); } catch (IOException) { }
        }
    }
}
