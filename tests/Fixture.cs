using System;
using System.IO;
using System.Linq;
using Host;
using SYLELIX;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test plays the scene the host builds (Scene.Build), saved in its own temporary folder,
    /// through typed commands and the game's own objects.
    /// </summary>
    public abstract class Fixture : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected App app;

        protected Fixture()
        {
            UnityEngine.Random.InitState(7);
            app = Scene.Build(folder);
        }

        public void Dispose()
        {
            Store.Paid = false;
            SingletonSO<BRTestSettings>.Instance.playerInvincible = false;
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        protected BR_Game Game => app.game;
        protected BR_Player Player => app.game.player;
        protected static float Coins => Currency.Get(CurrencyType.COIN);

        /// <summary>The coins a stage boundary may grant.</summary>
        protected static readonly float[] StageRewards = { 10, 15, 20, 25 };

        /// <summary>Runs host commands in turn; returns what they printed.</summary>
        protected static string Run(params string[] lines) => string.Join("\n", lines.Select(Commands.Run).Where(o => o != null));

        protected static string Show() => Host.Screen.Text();

        /// <summary>Plays frames until done holds, at most max.</summary>
        protected static void PlayUntil(Func<bool> done, int max = 2000)
        {
            for (int i = 0; i < max && !done(); i++) Run("frames 1");
        }

        /// <summary>A restart of the host on the same save folder.</summary>
        protected void Restart()
        {
            app = Scene.Build(folder);
        }

        /// <summary>The player's box, on the part that jumps.</summary>
        protected Transform Body => Player.GetComponentsInChildren<Transform>().First(t => t.tag == "Player");

        /// <summary>A copy of a game prefab where the player is: the next frame it touches the player.</summary>
        protected T Drop<T>(T prefab) where T : Component
        {
            var copy = Object.Instantiate(prefab);
            copy.transform.position = Body.position;
            return copy;
        }

        protected BR_Food Snack() => Drop(BR_ConsumableManager.Instance.food_prefabs[0]);
        protected BR_Coin Coin() => Drop(BR_ConsumableManager.Instance.currency_prefabs[0]);

        /// <summary>Runs into a block for one frame, then takes the block away.</summary>
        protected void Hit()
        {
            var block = Drop(BR_ObstacleManager.Instance.obstaclePrefabs[0]);
            Run("frames 1");
            Object.Destroy(block.gameObject);
        }

        /// <summary>Starts a run from the shown screen, plays frames and runs into a block.</summary>
        protected void RunAndHit(string start, int frames)
        {
            Run("press " + start, "frames " + frames);
            Hit();
        }

        /// <summary>What the action printed (the stand-ins print the store, links, share and logs).</summary>
        protected static string Output(Action action)
        {
            var writer = new StringWriter();
            var (stdout, stderr) = (Console.Out, Console.Error);
            Console.SetOut(writer);
            Console.SetError(writer);
            try { action(); }
            finally { Console.SetOut(stdout); Console.SetError(stderr); }
            return writer.ToString();
        }
    }
}
