using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GV = BR.GV;

namespace Game.Tests
{
    /// <summary>One test a job, played as the player plays it.</summary>
    public class JobTests : Fixture
    {
        /// <summary>
        /// The save folder is new, so the home screen must read zero coins and a zero record.
        /// </summary>
        [Fact]
        public void Start_ShowsHomeWithCoinsAndRecord()
        {
            var screen = Show();
            Assert.StartsWith("[Home]", screen);
            Assert.Contains("T_Coin \"0\"", screen);
            Assert.Contains("T_Record \"0 YD.\"", screen);
        }

        [Fact]
        public void Run_ScrollsSpawnsAndRecycles()
        {
            Run("press ButtonPlay");
            Player.SetInvincible(0);
            Run("frames 800");
            var screen = Show();
            Assert.Contains("[Game]", screen);
            Assert.True(Game.yards > 90, "yards " + Game.yards);
            Assert.Contains("T_Yards \"" + Game.yards + "\"", screen);
            Assert.Contains("T_Stage \"01\"", screen);
            var live = Game.GetComponentsInChildren<BR_FieldSection>();
            // InRange is inclusive, so at most sectionsSpawned - 1 sections may still be live: at
            // least one spawned section has been recycled away after 800 frames.
            Assert.InRange(live.Length, 1, Game.sectionsSpawned - 1);
            // The first stage spawns only Static sections.
            Assert.All(live, s => Assert.Equal(SectionMechanic.Static, s.Mechanic));
            // The first label of each yard mark is parsed as a number. One past 80 shows that the
            // marks follow the yards run rather than staying at their start values.
            var labels = Game.GetComponentsInChildren<P_GameMark>().Select(m => int.Parse(m.labels[0].text)).ToList();
            Assert.Contains(labels, l => l > 80);
        }

        [Fact]
        public void SteerAndJump()
        {
            Run("press ButtonPlay", "frames 5");
            var x = Player.transform.position.x;
            // The screen is 720 wide, so a touch at x 700 lies far right of the centre and twenty
            // of these commands must carry the player more than 50 units right. A touch at x 20
            // then carries it left.
            Run(Enumerable.Repeat("touch 700", 20).ToArray());
            Assert.True(Player.transform.position.x > x + 50);
            x = Player.transform.position.x;
            Run(Enumerable.Repeat("touch 20", 20).ToArray());
            Assert.True(Player.transform.position.x < x - 50);
            // Holding over the player (inside the dead zone) stops it.
            Run("release", "frames 30");
            x = Player.transform.position.x;
            for (int i = 0; i < 20; i++)
                Run("touch " + (360 + Player.transform.position.x - Camera.main.transform.position.x).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(x, Player.transform.position.x, 0);
            Run("release", "key space", "frames 10");
            // A jump lifts the body to negative local z, and time runs at half speed while it is
            // in the air.
            Assert.True(Body.localPosition.z < -20);
            Assert.Equal(0.5f, Time.timeScale);
            // A block on the ground passes under the jump.
            var block = Drop(BR_ObstacleManager.Instance.obstaclePrefabs[0]);
            // Subtracting the block's own z sets it at z 0, the ground, below the jumping body.
            block.transform.position -= new Vector3(0, 0, block.transform.position.z);
            Run("frames 1");
            Object.Destroy(block.gameObject);
            Assert.True(Game.isStarted);
            Run("frames 60");
            // After 60 more frames the body is back at z 0 (to one decimal) and time runs at full
            // speed again.
            Assert.Equal(0f, Body.localPosition.z, 1);
            Assert.Equal(1f, Time.timeScale);
            // Cooldown after landing, then the next jump.
            Run("key space");
            Assert.Equal(1f, Time.timeScale);
            Run("frames 40", "key space");
            Assert.Equal(0.5f, Time.timeScale);
        }

        [Fact]
        public void Eat_RestoresHealthAfterThePickup()
        {
            Run("press ButtonPlay", "frames 2");
            Player.Health = 0.5f;
            Snack();
            // One frame after the snack is dropped, health is still at or below 0.5. The gain
            // comes over the next 30 frames and must exceed 0.02, and healthGained must count it.
            Run("frames 1");
            var health = Player.Health;
            Assert.True(health <= 0.5f);
            Run("frames 30");
            Assert.True(Player.Health > health + 0.02f, "health " + Player.Health);
            Assert.True(Game.healthGained > 0);
        }

        [Fact]
        public void Coins_AddToTheSavedBalance()
        {
            Run("press ButtonPlay", "frames 2");
            Coin();
            Run("frames 1");
            // The touched coin is not counted on the first frame; after 30 frames it shows both in
            // the saved balance and in the run's coin count.
            Assert.Equal(0, Coins);
            Run("frames 30");
            Assert.Equal(1, Coins);
            Assert.Equal(1, Game.coins);
            // The rebuilt host reads the same save folder, so the home screen must show the coin
            // that was saved.
            Restart();
            Assert.Contains("T_Coin \"1\"", Show());
        }

        [Fact]
        public void GameOver_ShowsResultsAndSavesScores()
        {
            // The block is hit after 60 frames of running. This is the first run, so its yards
            // become both the last score and the high score, and the Continue offer reads 100.
            RunAndHit("ButtonPlay", 60);
            var screen = Show();
            Assert.Contains("[Results]", screen);
            Assert.False(Game.isStarted);
            Assert.True(Game.yards > 0);
            Assert.Contains("T_Run \"" + Game.yards + " YD.\"", screen);
            Assert.Contains("T_Best \"" + Game.yards + " YD.\"", screen);
            Assert.Contains("T_Continue \"100\"", screen);
            Assert.Contains("HIT OBSTACLE", screen);
            Assert.Equal(Game.yards, GameVals.Get<int>(GV.LASTSCORE));
            Assert.Equal(Game.yards, GameVals.Get<int>(GV.HIGHSCORE));
        }

        [Fact]
        public void Stages_HalfWayMarkerAndBoundaryReward()
        {
            Run("press ButtonPlay");
            Player.SetInvincible(0);
            // PlayUntil stops as soon as the condition holds or after 2000 frames. The HALF WAY
            // banner must be up by 155 yards, and by 305 yards the run must be in stage 2.
            PlayUntil(() => Game.yards >= 155);
            Assert.Contains("banner: HALF WAY!", Show());
            PlayUntil(() => Game.yards >= 305);
            var screen = Show();
            Assert.Equal(2, Game.stages.CurrentStageNumber);
            Assert.Contains("T_Stage \"02\"", screen);
            Assert.Equal("2", Game.stages.newStage.GetComponentInChildren<Text>().text);
            Assert.Contains("banner: REWARD!", screen);
            Assert.Contains("reward: BLUE", screen);
            // Coins minus the coins picked up in the run is what the stage boundary granted, and
            // it must be one of 10, 15, 20 or 25.
            Assert.Contains(Coins - Game.coins, StageRewards);
            Assert.True(CostumeManager.Get("BLUE").isUnlocked);
            // Yard labels climb to half a stage and count back down.
            Assert.All(Game.GetComponentsInChildren<P_GameMark>(), m => Assert.InRange(int.Parse(m.labels[0].text), 0, 150));
        }

        [Fact]
        public void Enemies_MoveByTheirBehaviours()
        {
            // The game's own debug switch lets one run pass every stage (Fixture.Dispose clears it).
            SingletonSO<BRTestSettings>.Instance.playerInvincible = true;
            Run("press ButtonPlay");
            var stages = SingletonSO<BRStageConfig>.Instance.StageConfigs;
            // Where the hands and blockers of each section on the field, and their parts, are in
            // it, and how they show (fading hands).
            Dictionary<BR_FieldSection, string[]> Places() => Game.GetComponentsInChildren<BR_FieldSection>()
                .ToDictionary(s => s, s => s.GetComponentsInChildren<Component>().Where(c => c is BR_Enemy || c is BR_Obstacle)
                    .SelectMany(c => c.GetComponentsInChildren<Transform>())
                    .Select(t => "" + (t.position - s.transform.position) + t.GetComponent<SpriteRenderer>()?.color).ToArray());
            var moved = new HashSet<SectionMechanic>();
            var before = Places();
            // Compares snapshots every 10 frames until the run passes the last stage or 40000
            // frames go by. A section counts as moved only if it was in the previous snapshot too,
            // so newly spawned or removed sections are skipped.
            for (int i = 0; i < 40000 && Game.stages.CurrentStageNumber <= stages.Count; i += 10)
            {
                Run("frames 10");
                var after = Places();
                moved.UnionWith(after.Where(o => before.TryGetValue(o.Key, out var b) && !b.SequenceEqual(o.Value)).Select(o => o.Key.Mechanic));
                before = after;
            }
            // With invincibility on, the run must pass every configured stage, stand on stage
            // count + 1 and still be running.
            Assert.Equal(stages.Count + 1, Game.stages.CurrentStageNumber);
            Assert.True(Game.isStarted);
            // Every mechanic whose sections hold a behaviour (E_FallingBlocker holds none).
            var behaving = stages.Select(o => o.Mechanic).Where(m => BR_ObstacleManager.Instance.GetSections(m)
                .Any(s => s.GetComponentInChildren<E_Behaviour>(true) != null || s.GetComponentInChildren<RotateGroup>(true) != null));
            // Both sides are in stage order, so the mechanics seen moving must be exactly those
            // whose sections hold an E_Behaviour or a RotateGroup, including inactive ones because
            // of the true argument.
            Assert.Equal(string.Join(" ", behaving), string.Join(" ", stages.Select(o => o.Mechanic).Where(moved.Contains)));
        }

        [Fact]
        public void Continue_SpendsTheCostAndResumesInvincible()
        {
            RunAndHit("ButtonPlay", 30);
            // The balance was zero before the 100 coins were granted, so a zero balance after the
            // continue means it cost 100. Once one continue is spent, the cost reads 200.
            Currency.Gain(CurrencyType.COIN, 100);
            Run("press ButtonContinue");
            Assert.True(Game.isStarted);
            Assert.True(Player.isInvincible);
            Assert.Equal(0, Coins);
            Assert.Equal(200, Constants.CONTINUE_COST());
        }

        [Fact]
        public void BackAndRestart()
        {
            RunAndHit("ButtonPlay", 60);
            var best = Game.yards;
            // Going back shows the run on the home record and resets the run's yards to 0.
            Run("press ButtonBack");
            var screen = Show();
            Assert.StartsWith("[Home]", screen);
            Assert.Contains("T_Record \"" + best + " YD.\"", screen);
            Assert.Equal(0, Game.yards);
            RunAndHit("ButtonPlay", 60);
            Run("press ButtonRestart", "frames 2");
            Assert.True(Game.isStarted);
            // Restart begins a new run at once, so two frames later the yards must be between 0
            // and 2.
            Assert.InRange(Game.yards, 0, 2);
            Assert.Contains("[Game]", Show());
        }

        [Fact]
        public void Costumes_BrowseBuySelectAndWear()
        {
            Run("press ButtonPSelect");
            Assert.Contains("Item#1 \"RED\"", Show());
            // At most five presses of the right arrow are made to reach the BLUE costume.
            for (int i = 0; i < 5 && !Show().Contains("T_Title \"BLUE\""); i++) Run("press ButtonRight");
            Assert.Contains("T_Title \"BLUE\"", Show());
            // With the store unpaid, the real-money button only prints "unpaid" and leaves BLUE
            // locked.
            Assert.Contains("unpaid", Output(() => Run("press ButtonPurchaseMoney")));
            Assert.False(CostumeManager.Get("BLUE").isUnlocked);
            Currency.Gain(CurrencyType.COIN, 1200);
            Run("press ButtonPurchase");
            Assert.Contains("[popup", Show());
            // Buying goes through a confirmation popup. Taking exactly 1200 coins to zero shows
            // the price, and the bought costume becomes the selected one, so the next run's
            // skeleton wears the BLUE skin.
            Run("press ButtonAccept");
            Assert.True(CostumeManager.Get("BLUE").isUnlocked);
            Assert.Equal(0, Coins);
            Assert.Equal("BLUE", CostumeManager.Instance.SelectedCostume.title);
            Run("press ButtonPlay");
            Assert.True(Game.isStarted);
            Assert.Equal("BLUE", Player.GetComponentInChildren<SkeletonAnimation>().skeleton.Skin.Name);
        }

        [Fact]
        public void Shop_PacksAdRowAndRemoveAds()
        {
            Run("press ButtonShop");
            var screen = Show();
            Assert.Contains("[Shop]", screen);
            Assert.Contains("\"1200 / 0.99\"", screen);
            // The pack button prints its product id, but no coins arrive because the purchase is
            // not paid.
            Assert.Contains("ball_pack_1", Output(() => Run("press Item 1")));
            Assert.Equal(0, Coins);
            Run("press ButtonAd");
            Assert.Equal(SingletonSO<BRConfig>.Instance.adReward, Coins);
            Run("press ButtonRemoveAds");
            Assert.NotNull(Object.FindObjectOfType<BR_RemoveAdsButton>());
            // After the remove-ads press the button is still in the scene and the saved flag stays
            // false.
            Assert.False(GameVals.Get<bool>(GV.ADS_REMOVED));
        }

        [Fact]
        public void Gifts_AnAdGrantsAWeightedGift()
        {
            Run("press ButtonShop", "press ButtonGift");
            // The gift comes from one ad and must be a multiple of 5 between 50 and 345, shown in
            // the reward banner.
            Assert.InRange(Coins, 50, 345);
            Assert.Equal(0, Coins % 5);
            Assert.Contains("reward: +" + Coins, Show());
        }

        [Fact]
        public void DailyChallenges_RunsAdvanceAndPayOnce()
        {
            Run("press ButtonDaily");
            var screen = Show();
            // Three challenge rows: the first is in progress and at least one is locked.
            Assert.Equal(3, screen.Split("T_State").Length - 1);
            Assert.Contains("T_State \"IN PROGRESS\"", screen);
            Assert.Contains("T_State \"LOCKED\"", screen);
            var first = ChallengeManager.Instance.items[0];
            // The first challenge is rewritten to 10 total yards, so a 120-frame run completes it
            // and pays challengeReward exactly once into an empty balance.
            first.req.type = RR.RequirementType.TotalYards;
            first.req.value = 10;
            Run("press ButtonBack");
            RunAndHit("ButtonPlay", 120);
            Assert.True(first.isUnlocked);
            Assert.Equal(SingletonSO<BRConfig>.Instance.challengeReward, Coins);
            Run("press ButtonBack", "press ButtonDaily");
            screen = Show();
            // After completing, the first row reads 10/10 and COMPLETE, and another challenge is
            // in progress.
            Assert.Contains("T_Description \"10/10 YARDS TOTAL!\"  T_State \"COMPLETE\"", screen);
            Assert.Contains("T_State \"IN PROGRESS\"", screen);
        }

        [Fact]
        public void Trophies_NumberedAndUnlockedInOrder()
        {
            Run("press ButtonTrophy");
            var count = TrophyManager.Instance.items.Count;
            Assert.True(count > 0);
            // Every trophy starts locked, and they are numbered from 1.
            Assert.Equal(count, Show().Split("T_Locked \"LOCKED\"").Length - 1);
            Assert.Contains("T_Number \"1\"", Show());
            // Completing the day's challenges unlocks the first trophy.
            foreach (var challenge in ChallengeManager.Instance.items)
                RequirementController.Instance.Feed(challenge.req.type, challenge.req.value);
            Assert.True(TrophyManager.Instance.items[0].isUnlocked);
            Assert.Equal(3 * SingletonSO<BRConfig>.Instance.challengeReward + SingletonSO<BRConfig>.Instance.trophyReward, Coins);
            Run("press ButtonBack", "press ButtonTrophy");
            Assert.Equal(count - 1, Show().Split("T_Locked \"LOCKED\"").Length - 1);
        }

        [Fact]
        public void Settings_TogglesAndLinks()
        {
            // Both toggles start on, so one press each mutes them; a second press turns sound back
            // on.
            Run("press ButtonSettings", "press ButtonSound", "press ButtonMusic");
            Assert.True(Audio.SoundMuted);
            Assert.True(Audio.MusicMuted);
            Assert.Contains("ButtonSound \"SOUND / OFF\"  ButtonMusic \"MUSIC / OFF\"", Show());
            Run("press ButtonSound");
            Assert.False(Audio.SoundMuted);
            Assert.Contains("ButtonSound \"SOUND / ON\"", Show());
            var links = Output(() => Run("press ButtonDesign", "press ButtonDeveloper", "press ButtonFacebook"));
            // Each of the three link buttons prints one https URL.
            Assert.Equal(3, links.Split("OpenURL: https://").Length - 1);
        }

        [Fact]
        public void Share_RunAndLinks()
        {
            RunAndHit("ButtonPlay", 60);
            // Sharing prints the config's share text formatted with the run's yards, and each
            // social button prints its link.
            var printed = Output(() => Run("press ButtonShare", "press ButtonFacebook", "press ButtonTwitter"));
            Assert.Contains(string.Format(SingletonSO<BRConfig>.Instance.shareDialogue, Game.yards), printed);
            Assert.Contains("OpenURL: https://example.com/facebook", printed);
            Assert.Contains("OpenURL: https://example.com/twitter", printed);
        }

        [Fact]
        public void Quit_EscapeOpensTheDialog()
        {
            // Escape opens the quit dialog. Cancel closes it without quitting; only Accept sets
            // quitRequested.
            Run("key escape");
            Assert.StartsWith("[dialog Quit]", Show());
            Run("press Cancel");
            Assert.DoesNotContain("dialog Quit", Show());
            Assert.False(Application.quitRequested);
            Run("key escape", "press Accept");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void Language_SwitchesEveryText()
        {
            Run("press ButtonSettings", "press Language_es");
            Assert.Equal("es", Localisation.CurrentLanguage);
            Assert.Contains("\"SONIDO / ON\"", Show());
            Run("press ButtonBack");
            Assert.Contains("ButtonPlay \"JUGAR\"", Show());
            // Switching the language saves it under the LANGUAGE preference. Switching back in
            // code changes the shown texts without pressing anything.
            Assert.Equal("es", PlayerPrefs.GetString("LANGUAGE"));
            Localisation.SetLanguage("en");
            Assert.Contains("ButtonPlay \"PLAY\"", Show());
        }

        [Fact]
        public void SavedState_SurvivesARestart()
        {
            Currency.Gain(CurrencyType.COIN, 1300);
            // Unlocking GREEN must succeed with 1300 coins.
            Assert.True(CostumeManager.Instance.Unlock("GREEN"));
            app.SelectCostume(CostumeManager.Get("GREEN"));
            Game.stages.Next();
            Game.stages.CalibrateStage();
            var challenge = ChallengeManager.Instance.items[0];
            RequirementController.Instance.Feed(challenge.req.type, challenge.req.value);
            TrophyManager.Instance.UnlockNext();
            Audio.MuteSound(true);
            RunAndHit("ButtonPlay", 60);
            // Coins, high score and the challenge's UID are taken after the run, so the restart
            // must reproduce exactly these values.
            var (coins, best, uid) = (Coins, GameVals.Get<int>(GV.HIGHSCORE), challenge.req.UID);

            Restart();
            Assert.Equal(coins, Coins);
            Assert.Contains("T_Record \"" + best + " YD.\"", Show());
            Assert.Equal("GREEN", CostumeManager.Instance.SelectedCostume.title);
            Assert.Equal("GREEN", Player.GetComponentInChildren<SkeletonAnimation>().skeleton.Skin.Name);
            // After the stage was advanced by hand, BLUE is expected unlocked and the stage reward
            // flag saved, while YELLOW stays locked.
            Assert.True(CostumeManager.Get("BLUE").isUnlocked);
            Assert.False(CostumeManager.Get("YELLOW").isUnlocked);
            Assert.Equal(uid, ChallengeManager.Instance.items[0].req.UID);
            Assert.True(ChallengeManager.Instance.items[0].isUnlocked);
            Assert.True(TrophyManager.Instance.items[0].isUnlocked);
            Assert.True(Saver.Get<bool>("STAGE_REWARD_COSTUME_1"));
            Assert.True(Audio.SoundMuted);
            Assert.False(Audio.MusicMuted);
        }

        [Fact]
        public void MusicAndSound_TracksInTurnMuffledAndNamedSounds()
        {
            var tracks = new List<string>();
            // Samples the last playing music track every 30 frames, twelve times, and records each
            // change of track, so at least two entries mean the tracks play one after another.
            for (int i = 0; i < 12; i++)
            {
                var playing = Audio.Instance.musicList.Where(s => s != null && s.isPlaying).Select(s => s.clip.name).LastOrDefault();
                if (playing != null && tracks.LastOrDefault() != playing) tracks.Add(playing);
                Run("frames 30");
            }
            Assert.True(tracks.Count >= 2, string.Join(",", tracks));
            Assert.Contains("CROWED CHEER", Show().Split('\n').First(l => l.StartsWith("playing:")));
            Run("press ButtonPlay", "frames 30");
            Assert.Contains("FOOTSTEP", Show());
            // After the hit, the hit sound is shown and the screen marks the sound as muffled.
            Hit();
            Run("frames 30");
            var screen = Show();
            Assert.Contains("HIT OBSTACLE", screen);
            Assert.Contains("(muffled)", screen);
        }

        [Fact]
        public void EditorTools_FillTheListsAndAssets()
        {
            var manager = BR_ObstacleManager.Instance;
            Assert.NotEmpty(manager.sectionPrefabs);
            // Each section is in one mechanic list, stamped with it; Static ones hold no enemy.
            foreach (var section in manager.sectionPrefabs)
            {
                // Each section prefab must be in exactly one mechanic list, have that list's
                // mechanic, and be named by a colour and a number.
                var lists = manager.sectionsByMechanic.Where(d => d.Sections.Contains(section)).ToList();
                Assert.Single(lists);
                Assert.Equal(lists[0].Mechanic, section.Mechanic);
                Assert.Matches("^(Red|Blue|Green|Yellow)_[0-9]+$", section.name);
            }
            Assert.All(manager.GetSections(SectionMechanic.Static), s => Assert.Empty(s.GetComponentsInChildren<E_Behaviour>(true)));
            Assert.Contains(manager.sectionsByMechanic, d => d.Mechanic == SectionMechanic.Punchers && d.Sections.Count > 0);
            // The food and coin section lists must be sorted from the most items to the fewest.
            Assert.Equal(manager.sectionsByFood.Select(s => s.foodCount).OrderByDescending(n => n), manager.sectionsByFood.Select(s => s.foodCount));
            Assert.Equal(manager.sectionsByCoin.Select(s => s.coinCount).OrderByDescending(n => n), manager.sectionsByCoin.Select(s => s.coinCount));
            // Low-health and coin spawns draw from the top five.
            Assert.All(manager.sectionsByFood.Take(5).Concat(manager.sectionsByCoin.Take(5)), s => Assert.True(s.foodCount > 0 && s.coinCount > 0));
            // Groups were respawned with their items.
            Assert.All(manager.sectionPrefabs.SelectMany(s => s.GetComponentsInChildren<ItemGroup>(true)), g => Assert.Equal(g.count, g.transform.childCount));
            // Each obstacle colour entry must hold a sprite named BLOCK_ followed by that colour.
            Assert.All(manager.obstacleSprites, d => Assert.Contains(d.Sprites, s => s.name == "BLOCK_" + d.Color));

            Assert.Equal(6, SingletonSO<BRShopConfig>.Instance.shopItems.Count);
            // The gift weights come in this order: 10, 5 and 2.
            Assert.Equal(new[] { 10, 5, 2 }, SingletonSO<BRGiftConfig>.Instance.giftItems.Select(g => g.Weight));
            var costumes = SingletonSO<BRCostumeConfig>.Instance.costumeItems;
            Assert.Equal("RED", costumes[0].title);
            Assert.Contains(costumes, c => c.title == "GOLD" && c.productId == "skin_brl_1" && c.value == 2);
            // One stage per mechanic, in stage order.
            Assert.Equal(Util.GetEnumValues<SectionMechanicStageOrder>().Select(o => o.ToString()),
                SingletonSO<BRStageConfig>.Instance.StageConfigs.Select(c => c.Mechanic.ToString()));
            Assert.NotEmpty(SingletonSO<BRConfig>.Instance.trophySprites);
        }
    }
}
