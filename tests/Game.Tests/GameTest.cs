using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh scene, built by the start's own code, with its prefs in a
    /// temp folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Directory.CreateDirectory(PrefsFolder);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", PrefsFolder);
            Start();
        }

        /// <summary>A new run of the game on the same prefs folder.</summary>
        protected void Start()
        {
            EngineHost.Reset();
            Scene.Build();
            EngineHost.Step();
        }

        protected string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands) output += Commands.Execute(command);
            return output;
        }

        public void Dispose()
        {
            Directory.Delete(PrefsFolder, true);
        }
    }
}
