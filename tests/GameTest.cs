using System;
using System.IO;
using System.Linq;
using CrossbarChallenge.Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrossbarChallenge.Tests
{
    /// <summary>
    /// Starts the game through the example host on a saved-values file of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "crossbar-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        protected GameHost Game;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("CROSSBAR_PREFS", PrefsFile);
            MainMenuScene.PackUnlockMinutes = 60f;
        }

        /// <summary>
        /// Saves values before a launch, as an earlier run would have (values: key, value, key, value...).
        /// </summary>
        protected void Saved(params object[] values)
        {
            EngineHost.Reset();
            for (int i = 0; i < values.Length; i += 2)
            {
                string key = (string)values[i];
                if (values[i + 1] is int number)
                {
                    PlayerPrefs.SetInt(key, number);
                }
                else
                {
                    PlayerPrefs.SetString(key, (string)values[i + 1]);
                }
            }
        }

        /// <summary>
        /// Starts the game; unless firstLaunch, the tutorial counts as already seen.
        /// </summary>
        protected GameHost Launch(bool firstLaunch = false)
        {
            if (!firstLaunch && !File.Exists(PrefsFile))
            {
                Saved(GameData.FirstGameEntry, "no");
            }
            Game = new GameHost(line => { });
            Game.Start();
            return Game;
        }

        protected void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Game.Do(command);
            }
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected bool Printed(string text)
        {
            return Game.Lines.Any(line => line.Contains(text));
        }

        protected static int Coins => PlayerPrefs.GetInt(GameData.CoinsGlobal, 0);

        protected static void AssertNoScriptErrors()
        {
            Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
        }

        public void Dispose()
        {
            File.Delete(PrefsFile);
        }
    }
}
