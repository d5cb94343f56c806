using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Sharing;
using SYLELIX;

/// <summary>
/// The game's entry point: brings up the managers and the Home screen, wraps BR_Game's runs with
/// the screens around them, and fronts purchases, sharing and external links.
/// </summary>
public class App : SingletonMono<App>
{
    const string URL_FACEBOOK = "https://example.com/facebook";
    const string URL_TWITTER = "https://example.com/twitter";
    const string URL_GAME = "https://example.com/game";
    const string URL_DEVELOPER = "https://example.com/developer";

    /// <summary>
    /// Seconds a pickup takes to fly to its HUD target.
    /// </summary>
    const float CONSUMABLE_FLY_TIME = 0.4f;

    public BR_Game game;
    public UIMessageNotification banner;
    public BR_MusicController musicController;
    /// <summary>
    /// HUD icons that coins and snacks fly to.
    /// </summary>
    public Transform coin_animation_target;
    public Transform food_animation_target;

    /// <summary>
    /// The record when the run started, so a continued run does not beat itself.
    /// </summary>
    int m_bestBeforeRun;

    void Start()
    {
        Audio.Initialize();
        Currency.Initialize();
        GameVals.Initialize();
        CostumeManager.Initialize();
        PYAdServer.Initialize();
        RewardController.Initialize();
        RequirementController.Initialize();
        ChallengeManager.Initialize();
        TrophyManager.Initialize();
        DressPlayer();

        // UI's first use loads the views' lists; Localisation then hooks every Text, cloned rows
        // included.
        UI.Show<UIHome>();
        Localisation.Initialize();
    }

    #region Game

    /// <summary>
    /// Starts a fresh run.
    /// </summary>
    public void GameStart()
    {
        m_bestBeforeRun = GameVals.Get<int>(BR.GV.HIGHSCORE);
        game.GameStart(true);
    }

    /// <summary>
    /// Ends the run and shows the results; false when there was no run to end (already over, or
    /// the player is invincible). The caller plays its hit sound on true.
    /// </summary>
    public bool GameOver(GameObject cause, string reason)
    {
        if (!game.GameOver())
            return false;

        print(string.Format("Game over: {0}", reason ?? (cause != null ? cause.name : "unknown")));

        // BR_Game stores LASTSCORE; the best of it is kept here.
        var last = GameVals.Get<int>(BR.GV.LASTSCORE);
        if (last > GameVals.Get<int>(BR.GV.HIGHSCORE))
            GameVals.Set(BR.GV.HIGHSCORE, last);
        if (m_bestBeforeRun > 0 && last > m_bestBeforeRun)
            RequirementController.Instance.Feed(RR.RequirementType.NewHighscore, 1);
        RequirementController.Instance.Save();

        musicController.SetMuffled(true);
        UI.Show<UIResults>();
        return true;
    }

    /// <summary>
    /// Resumes an ended run.
    /// </summary>
    public void GameContinue(bool byAd)
    {
        game.GameContinue(byAd);
    }

    public bool CanContinueByAd
    {
        get { return game.continuesByAd < SingletonSO<BRConfig>.Instance.continuesByAd; }
    }

    #endregion

    #region Costumes and pickups

    public void SelectCostume(BR.CostumeItem item)
    {
        CostumeManager.Instance.SelectCostume(item);
        DressPlayer();
    }

    void DressPlayer()
    {
        var costume = CostumeManager.Instance.SelectedCostume;
        if (costume != null)
            game.player.SetSkin(costume.skinName);
    }

    /// <summary>
    /// Flies a picked up item to its HUD target, returns it to its pool, counts it for the
    /// challenges and then calls onArrived.
    /// </summary>
    public void GetConsumable(BR_Base_Consumable item, Transform target, Action onArrived)
    {
        StartCoroutine(FlyTo(item, target, onArrived));
    }

    IEnumerator FlyTo(BR_Base_Consumable item, Transform target, Action onArrived)
    {
        // The collider is off in flight so the item cannot be picked up twice.
        var collider = item.m_Collider;
        if (collider != null) collider.enabled = false;

        var from = item.transform.position;
        for (float t = 0; t < CONSUMABLE_FLY_TIME; t += Time.deltaTime)
        {
            if (target != null)
                item.transform.position = Vector3.Lerp(from, target.position, t / CONSUMABLE_FLY_TIME);
            yield return null;
        }

        // A group refills its missing items when its section is reused; a loose item is shown
        // again by the section's layout.
        // Counted before the item goes back, as a despawned item compares equal to null.
        var coin = item as BR_Coin;
        if (coin != null)
        {
            game.coins += coin.value;
            RequirementController.Instance.Feed(RR.RequirementType.Currency, coin.value);
        }
        else if (item is BR_Food)
        {
            RequirementController.Instance.Feed(RR.RequirementType.Food, 1);
        }

        if (collider != null) collider.enabled = true;
        if (item.transform.parent != null && item.transform.parent.GetComponent<ItemGroup>() != null)
            item.gameObject.Despawn();
        else
            item.gameObject.SetActive(false);

        if (onArrived != null)
            onArrived();
    }

    #endregion

    #region Store, share and links

    /// <summary>
    /// Buys the item's product in the store; done gets whether it was paid.
    /// </summary>
    public static void Purchase(Purchasable item, Action<bool> done)
    {
        Store.Purchase(item.productId, item.consumable, paid =>
        {
            if (done != null)
                done(paid);
        });
    }

    /// <summary>
    /// Shares the run's yards with BRConfig.shareDialogue (the share sheet stand-in prints it).
    /// </summary>
    public void ShareScreenshot()
    {
        ShareSheet.Share(string.Format(SingletonSO<BRConfig>.Instance.shareDialogue, game.yards));
    }

    public static void ShowFacebook() { Application.OpenURL(URL_FACEBOOK); }
    public static void ShowTwitter() { Application.OpenURL(URL_TWITTER); }
    public static void ShowBumRun() { Application.OpenURL(URL_GAME); }
    public static void ShowObdaTia() { Application.OpenURL(URL_DEVELOPER); }

    #endregion
}
