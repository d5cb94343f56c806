/*
 * Game-over view showing coins, best and last run in yards and the continue cost, offering
 * continuing by coins or rewarded video, restarting, returning home or opening other views.
 */
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class UIResults : UIView {
    [SerializeField]
    private Text T_Continue;
    [SerializeField]
    private Text T_Best;
    [SerializeField]
    private Text T_Run;
    [SerializeField]
    private Text T_Coin;
    [SerializeField]
    private Button B_Shop;
    [SerializeField]
    private Button B_ContinueAd;

    void OnEnable()
    {
        T_Coin.text = Currency.Get(CurrencyType.COIN).ToString();
        T_Best.text = string.Format("{0} YD.", ValueManager<GameVals,BR.GV,object>.Get<int>(BR.GV.HIGHSCORE));
        T_Run.text = string.Format("{0} YD.", ValueManager<GameVals, BR.GV, object>.Get<int>(BR.GV.LASTSCORE));

        T_Continue.text = Constants.CONTINUE_COST().ToString();
    }

    void Update()
    {
        // Polled every frame so the ad button follows the app's current ad availability.
        B_ContinueAd.interactable = SingletonMono<App>.Instance.CanContinueByAd;
    }

    public void ButtonBack()
    {
        UI.Show<UIHome>();
        SingletonMono<App>.Instance.game.Reset();
    }

    public void ButtonContinue()
    {
        // With the test setting freeContinues on, the || short-circuits and no coins are spent.
        if(SingletonSO<BRTestSettings>.Instance.freeContinues || Currency.Spend(CurrencyType.COIN, Constants.CONTINUE_COST()))
        {
            Audio.Play("BUTTON");
            SingletonMono<App>.Instance.GameContinue(false);

            FireAnalytics(false);
        }
        else
        {
            Audio.Play("DISABLED BUTTON");
            // When coins fall short, the shop button wobbles as a hint and the game does not
            // continue.
            Animations.Wobble(B_Shop.transform,0.05f,6,3);
        }
    }


    void FireAnalytics(bool withAd)
    {
        string eventKey = "Continue";
        Dictionary<string, object> param = new Dictionary<string, object> ();
        // Analytics receives one parameter, Ad, as the string TRUE or FALSE telling which continue
        // route was used.
        param.Add ("Ad", withAd ? "TRUE" : "FALSE");
        Analytics.CustomEvent (eventKey,param);
    }

    public void ButtonAd()
    {
        if (SingletonMono<App>.Instance.CanContinueByAd)
        {
            // The game continues only when the video reports Finished; any other result leaves the
            // results screen as it is.
            Ads.ShowVideo(result =>
            {
                if(result == UnityEngine.Advertisements.ShowResult.Finished)
                {
                    SingletonMono<App>.Instance.GameContinue(true);
                    FireAnalytics(true);
                }
            });
        }
    }

    public void ButtonRestart()
    {
        SingletonMono<App>.Instance.GameStart();
    }

    public void ButtonShop()
    {
        UI.Show<UIShop>();
    }

    public void ButtonFacebook()
    {
        App.ShowFacebook();
    }

    public void ButtonTwitter()
    {
        App.ShowTwitter();
    }

    public void ButtonGC()
    {
        
    }

    public void ButtonShare()
    {
        SingletonMono<App>.Instance.ShareScreenshot();
    }
}
