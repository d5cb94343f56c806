/*
 * Tests the game's core rules by driving a running game through the shared Fixture. Each test
 * sends scripted commands to Run, such as "press ButtonPlay" or "frames 90", and checks the result
 * through game state, saved GameVals, PlayerPrefs or the screen text returned by Show. Helpers
 * such as Hit, RunAndHit, PlayUntil, Drop and Restart move the game between runs. Some tests call
 * singletons directly (Currency, CostumeManager, RequirementController, ChallengeManager) to check
 * refusals that the buttons alone would not reach.
 */
using System.Collections.Generic;
using System.Linq;
using SYLELIX;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using GV = BR.GV;

namespace Game.Tests
{
    /// <summary>The rules the jobs rest on, with their branches and refusals.</summary>
    public class RuleTests : Fixture
    {
        /// <summary>
        /// The numbers fix the scale at 46 units per yard: 460 / 46 = 10 yards, and 25 yards × 46 =
        /// 1150. The round trip must give back every whole yard count unchanged, and a position is
        /// that distance added to the 0-yard starting point.
        /// </summary>
        [Fact]
        public void YardsAndPositions()
        {
            // One mark gap (460) is 10 yards; positions count from the starting point.
            Assert.Equal(10, Game.POSITION_TO_YARDS(460));
            Assert.Equal(1150f, Game.YARDS_TO_DISTANCE(25));
            foreach (var yards in new[] { 0, 7, 150, 300 })
                Assert.Equal(yards, Game.POSITION_TO_YARDS(Game.YARDS_TO_DISTANCE(yards)));
            var start = Game.YARDS_TO_POSITION(0);
            Assert.Equal(Game.YARDS_TO_DISTANCE(40), Game.YARDS_TO_POSITION(40) - start, 2);

            // 90 frames after Play, the shown yards must equal the yards computed from the live
            // position and fall between 10 and 15.
            Run("press ButtonPlay", "frames 90");
            Assert.Equal(Game.POSITION_TO_YARDS(Game.position), Game.yards);
            Assert.InRange(Game.yards, 10, 15);
        }

        [Fact]
        public void Difficulty_RisesWithTimeAndSpawnRequestsUseTheirLists()
        {
            var d = Game.difficulty;
            // With ten items, a count of 4 and 0.5, the expected result is the consecutive run 3,
            // 4, 5, 6, not a scattered sample, so Take returns a slice whose place moves with the
            // last argument.
            Assert.Equal(new[] { 3, 4, 5, 6 }, d.Take(Enumerable.Range(0, 10).ToList(), 4, 0.5f));
            // When the count equals the list length, all five items come back even at 0.
            Assert.Equal(5, d.Take(Enumerable.Range(0, 5).ToList(), 5, 0).Count);

            // Stage 2's pool mixes Punchers with static sections; coin and food runs draw static ones.
            Game.stages.Next();
            Game.stages.CalibrateStage();
            List<SectionMechanic> Next(int n) => Enumerable.Range(0, n).Select(_ => d.GetSection().Mechanic).ToList();
            // Thirteen plain draws are expected to include at least one Punchers section.
            Assert.Contains(SectionMechanic.Punchers, Next(13));
            // Each request of 14 queues static sections, so the next 28 draws (14 for coin plus 14
            // for food) must all be static.
            d.SpawnCoin(14);
            d.SpawnFood(14);
            Assert.All(Next(28), m => Assert.Equal(SectionMechanic.Static, m));
            // Refused during the five-second cooldown (which runs only while playing).
            d.SpawnCoin(14);
            Assert.Contains(SectionMechanic.Punchers, Next(13));
            Assert.Equal(3, d.section_history.Count);

            Run("press ButtonPlay");
            // The player is made invincible so the 600 frames can pass without the run ending.
            Player.SetInvincible(0);
            Run("frames 600");
            // After 10 s: the linear ramp (0.033) plus the sawtooth (a third of 0.2).
            Assert.InRange(d.difficulty, 0.095f, 0.105f);
            // Reset must put difficulty back to exactly 0.
            Game.Reset();
            Assert.Equal(0, d.difficulty);
        }

        [Fact]
        public void Stages_CalibrationPoolsAndRewards()
        {
            var stages = Game.stages;
            // Pool samples 30 draws and keeps each distinct mechanic, so a rare mechanic could be
            // missed but a missing one never shows up.
            List<SectionMechanic> Pool() => Enumerable.Range(0, 30).Select(_ => stages.NextSectionConfig.Section.Mechanic).Distinct().ToList();
            Assert.Equal(new[] { SectionMechanic.Static }, Pool());
            // Stage 1 holds only static sections and ends at 300 yards; calibration reports false
            // while no new stage is waiting.
            Assert.Equal(300, stages.NextStageYards);
            Assert.False(stages.CalibrateStage());
            // Next succeeds once, then refuses until CalibrateStage consumes the pending stage,
            // after which stage 2 starts at 300 yards.
            Assert.True(stages.Next());
            Assert.False(stages.Next());
            Assert.True(stages.CalibrateStage());
            Assert.Equal(2, stages.CurrentStageNumber);
            Assert.Equal(300, stages.CurrentStageYards);
            Assert.Equal(new[] { SectionMechanic.Static, SectionMechanic.Punchers }, Pool().OrderBy(m => m));
            // Half the rest are the stage's own mechanic and half mixed from it, so it outnumbers the static ones.
            var draws = Enumerable.Range(0, 130).Select(_ => stages.NextSectionConfig.Section.Mechanic).ToList();
            Assert.True(draws.Count(m => m == SectionMechanic.Punchers) > draws.Count(m => m == SectionMechanic.Static));

            // Configs cycle: stage 17 is stage 1's again; the costume reward is given once only.
            for (int i = 0; i < 15; i++) { stages.Next(); stages.CalibrateStage(); }
            Assert.Same(SingletonSO<BRStageConfig>.Instance.StageConfigs[0], stages.CurrentStage);
            // After a restart, any unlock event fails the test, so reaching stage 2 again may pay
            // coins from StageRewards but must not hand out the costume a second time.
            Restart();
            CostumeManager.Instance.OnUnlock += c => Assert.Fail("unlocked again: " + c.title);
            var coins = Coins;
            Game.stages.Next();
            Game.stages.CalibrateStage();
            Assert.Contains(Coins - coins, StageRewards);
        }

        [Fact]
        public void Health_DrainsPickupHealsClampsAndEmptyEndsTheRun()
        {
            Run("press ButtonPlay", "frames 60");
            // Sixty frames drain about 0.05 of health from full.
            Assert.InRange(Player.Health, 0.94f, 0.96f);
            // Healing past full clamps at 1 and pauses the drain.
            Player.ModifyHealth(1);
            Assert.Equal(1f, Player.Health);
            Assert.True(Player.isHealthDegenPaused);

            // At 0.45, forty frames are enough for the low-health banner and its sound to appear
            // in the screen text.
            Player.Health = 0.45f;
            Run("frames 40");
            var screen = Show();
            Assert.Contains("banner: LOW HEALTH", screen);
            Assert.Contains("LOW HEALTH", screen.Split('\n').First(l => l.StartsWith("sounds:")));

            // With health at 0 and a short invincibility, the run survives one frame and has ended
            // within the next ten, reaching the results view.
            Player.SetInvincible(0.1f);
            Player.Health = 0;
            Run("frames 1");
            Assert.True(Game.isStarted);
            Run("frames 10");
            Assert.False(Game.isStarted);
            Assert.Contains("[Results]", Show());
        }

        [Fact]
        public void GameOver_CausesAndBestScore()
        {
            // No high-score banner shows before the first best exists; the first hit saves a
            // positive best, and a second GameOver on an already ended run returns false.
            Run("press ButtonPlay", "frames 90");
            Assert.DoesNotContain("NEW HIGH SCORE!", Show());
            Hit();
            var best = GameVals.Get<int>(GV.HIGHSCORE);
            Assert.True(best > 0);
            Assert.False(app.GameOver(null, "again"));

            // A shorter run by a hand keeps the best.
            Run("press ButtonRestart", "frames 30");
            // Dropping the base enemy onto the player ends this 30-frame run; the best is kept,
            // the last score is lower, and the screen shows the best in yards.
            var hand = Drop(Resources.Load<BR_Enemy>("Enemy/BaseEnemy"));
            Run("frames 1");
            Object.Destroy(hand.gameObject);
            Assert.False(Game.isStarted);
            Assert.Equal(best, GameVals.Get<int>(GV.HIGHSCORE));
            Assert.True(GameVals.Get<int>(GV.LASTSCORE) < best);
            Assert.Contains("T_Best \"" + best + " YD.\"", Show());

            // Invincible, a block is passed; beating the best shows the banner and counts for challenges.
            var req = RequirementController.Instance.Create(RR.RequirementType.NewHighscore);
            Run("press ButtonRestart");
            Player.SetInvincible(0);
            // Invincible, the hit does not end the run.
            Hit();
            Assert.True(Game.isStarted);
            PlayUntil(() => Game.yards > best);
            Run("frames 20");
            Assert.Contains("banner: NEW HIGH SCORE!", Show());
            // A very short invincibility lets the next hit end the run, which saves the higher
            // best and completes the requirement.
            Player.SetInvincible(0.001f);
            Run("frames 1");
            Hit();
            Assert.True(GameVals.Get<int>(GV.HIGHSCORE) > best);
            Assert.True(req.isComplete);

            // A kill zone ends the run too.
            Run("press ButtonRestart", "frames 5");
            Assert.True(Game.isStarted);
            var manager = BR_ObstacleManager.Instance;
            // A section with a kill zone is spawned far off to the side, then only its kill zone
            // is moved onto the player's body so one frame ends the run.
            var section = manager.Spawn(manager.sectionPrefabs.First(o => o.GetComponentInChildren<BR_KillZone>(true) != null));
            section.transform.position = new Vector3(5000, 0, 0);
            section.GetComponentInChildren<BR_KillZone>().transform.position = Body.position;
            Run("frames 1");
            Assert.False(Game.isStarted);
            Run("press ButtonBack");
            var marker = Game.GetComponentInChildren<UIBestRun>();
            // After Back, the best-run marker sits at the saved high score's position, within 1
            // unit.
            Assert.Equal(Game.YARDS_TO_POSITION(GameVals.Get<int>(GV.HIGHSCORE)), marker.transform.position.y, 1);
        }

        [Fact]
        public void Continue_AdOncePerRunShortCoinsRefused()
        {
            // Over ends the current run through the same short-invincibility-and-hit route.
            void Over() { Player.SetInvincible(0.001f); Run("frames 1"); Hit(); Assert.False(Game.isStarted); }
            RunAndHit("ButtonPlay", 30);
            // With no coins the paid continue stays disabled, since it costs 100.
            Run("press ButtonContinue");
            Assert.False(Game.isStarted);
            Assert.Contains("DISABLED BUTTON", Show());

            // The ad continue restarts play once; after the next game over the ad button is no
            // longer interactable.
            Run("press ButtonAd");
            Assert.True(Game.isStarted);
            Assert.Equal(100, Constants.CONTINUE_COST());
            Over();
            Assert.Equal("ButtonAd is not interactable", Run("frames 1", "press ButtonAd"));
            Assert.False(Game.isStarted);

            // A new run makes the ad continue available again.
            Run("press ButtonRestart");
            Assert.True(app.CanContinueByAd);

            // The invincible flash eases from 0 to 1 and back, whatever the interval.
            var flash = new FloatPingPong(SingletonSO<BRConfig>.Instance.playerFlashInterval);
            var values = Enumerable.Range(0, 120).Select(_ => { flash.Tick(1 / 60f); return flash.Value; }).ToList();
            Assert.InRange(values.Min(), -0.01f, 0.01f);
            Assert.InRange(values.Max(), 0.99f, 1.01f);
        }

        [Fact]
        public void Currency_SpendRefusesShortfall()
        {
            // Spending 80 of 50 coins fails, leaves the 50 untouched and reports a shortfall of
            // 30; spending exactly 50 leaves 0, and a negative gain does not push the balance
            // below 0.
            float shortfall = 0;
            Currency.Instance.OnNotEnough += (t, v) => shortfall = v;
            Currency.Gain(CurrencyType.COIN, 50);
            Assert.False(Currency.Spend(CurrencyType.COIN, 80));
            Assert.Equal(50, Coins);
            Assert.Equal(30, shortfall);
            Assert.True(Currency.Spend(CurrencyType.COIN, 50));
            Assert.Equal(0, Coins);
            Currency.Gain(CurrencyType.COIN, -10);
            Assert.Equal(0, Coins);
        }

        [Fact]
        public void Costumes_OnlyUnlockedAreSelectedAndOnlyAPaidStoreUnlocks()
        {
            var costumes = CostumeManager.Instance;
            // Selecting a locked costume keeps the red one.
            Assert.Equal("RED", costumes.SelectedCostume.title);
            app.SelectCostume(CostumeManager.Get("BLUE"));
            Assert.Equal("RED", costumes.SelectedCostume.title);

            var bought = 0;
            // Unlocking without a paid store answer neither unlocks nor runs the callback; with a
            // paid answer it runs once, and the costume can then be selected and saved.
            costumes.UnlockMoney("BLUE", () => bought++);
            Assert.False(CostumeManager.Get("BLUE").isUnlocked);
            Store.Paid = true;
            costumes.UnlockMoney("BLUE", () => bought++);
            Assert.Equal(1, bought);
            app.SelectCostume(CostumeManager.Get("BLUE"));
            Assert.Equal("BLUE", GameVals.Get<string>(GV.COSTUME));
        }

        [Fact]
        public void Store_PaidAnswerGrantsThePackAndRemovesAds()
        {
            Store.Paid = true;
            // "Item 2" maps to index 1 of the shop items; removing ads is saved, so its button
            // stays hidden after a restart even with the store no longer paying.
            Run("press ButtonShop", "press Item 2", "press ButtonRemoveAds");
            Assert.Equal(SingletonSO<BRShopConfig>.Instance.shopItems[1].coin, Coins);
            Assert.True(GameVals.Get<bool>(GV.ADS_REMOVED));
            Assert.DoesNotContain("ButtonRemoveAds", Show());
            Store.Paid = false;
            Restart();
            Run("press ButtonShop", "frames 1");
            Assert.DoesNotContain("ButtonRemoveAds", Show());
        }

        [Fact]
        public void Challenges_InOrderAndPaidOnce()
        {
            var items = ChallengeManager.Instance.items;
            var controller = RequirementController.Instance;
            var reward = SingletonSO<BRConfig>.Instance.challengeReward;
            void Complete(BR.ChallengeItem c) => controller.Feed(c.req.type, c.req.value);
            // The three daily challenges have different types, and only the first starts enabled.
            Assert.Equal(3, items.Select(c => c.req.type).Distinct().Count());
            Assert.Equal(new[] { false, true, true }, items.Select(c => c.req.isDisabled));

            // Feeding a disabled challenge adds no progress.
            controller.Feed(items[1].req.type, 100000);
            Assert.Equal(0, items[1].req.Progress);
            // Finishing the first pays the reward and enables the second; feeding it again and
            // granting it again pay nothing more.
            Complete(items[0]);
            Assert.Equal(reward, Coins);
            Assert.Equal(ChallengeProgress.Complete, items[0].progress);
            Assert.False(items[1].req.isDisabled);
            controller.Feed(items[0].req.type, 100000);
            items[0].Grant();
            Assert.Equal(reward, Coins);

            // Run yards keep the best run; total yards add up.
            var run = controller.Create(RR.RequirementType.RunYards);
            var total = controller.Create(RR.RequirementType.TotalYards);
            Run("press ButtonPlay", "frames 60");
            Hit();
            Run("press ButtonRestart", "frames 30");
            Hit();
            Assert.Equal(GameVals.Get<int>(GV.HIGHSCORE), run.Progress);
            Assert.InRange(total.Progress, run.Progress + 2, run.Progress + 6);
        }

        [Fact]
        public void Challenges_ANewDayBringsANewSet()
        {
            // A restart on the same day keeps the same challenge UIDs.
            var uids = ChallengeManager.Instance.items.Select(c => c.req.UID).ToList();
            Restart();
            Assert.Equal(uids, ChallengeManager.Instance.items.Select(c => c.req.UID));
            // An old saved day makes the next restart draw three new challenges and delete the
            // saved progress of the old ones.
            PlayerPrefs.SetString("CHALLENGE_DAY", "2000-01-01");
            Restart();
            Assert.Empty(ChallengeManager.Instance.items.Select(c => c.req.UID).Intersect(uids));
            Assert.All(uids, uid => Assert.False(PlayerPrefs.HasKey("REQ_" + uid)));
            Assert.Equal(3, ChallengeManager.Instance.items.Count);
        }

        [Fact]
        public void Gifts_FollowTheirWeights()
        {
            // Each gift pays a multiple of 5 coins and is sorted into three bands at 70 and 140
            // coins.
            var picks = new int[3];
            for (int i = 0; i < 200; i++)
            {
                var before = Coins;
                Constants.AD_REWARD_HANDLE(PYAdServer.AdType.Gift);
                var got = Coins - before;
                Assert.Equal(0, got % 5);
                picks[got <= 70 ? 0 : got <= 140 ? 1 : 2]++;
            }
            // Weights 10, 5 and 2 from Gifts.csv.
            Assert.True(picks[0] > 1.5f * picks[1] && picks[1] > 1.5f * picks[2] && picks[2] > 0, string.Join(",", picks));
        }

        [Fact]
        public void Views_SwitchOneAtATimeAndBackFollowsTheHistory()
        {
            // Views open one at a time, Back retraces the order Home, Costume, Shop, and Back on
            // Home stays on Home.
            Run("press ButtonSettings");
            Assert.StartsWith("[Settings]", Show());
            Run("press ButtonBack");
            Assert.StartsWith("[Home]", Show());

            Run("press ButtonPSelect", "press ButtonRight", "press ButtonPurchase");
            Assert.StartsWith("[Shop]", Show());
            Assert.Single(Show().Split('\n'), l => l.StartsWith("["));
            Run("press ButtonBack");
            Assert.StartsWith("[Costume]", Show());
            Run("press ButtonBack");
            Assert.StartsWith("[Home]", Show());
            UI.Back();
            Assert.StartsWith("[Home]", Show());

            // A shop opened from results returns to results on Back.
            RunAndHit("ButtonPlay", 30);
            Run("press ButtonShop", "press ButtonBack");
            Assert.StartsWith("[Results]", Show());
        }
    }
}
