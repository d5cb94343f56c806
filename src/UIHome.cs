/*
 * Home screen view that shows the coin balance and best score in yards, while its button handlers
 * open other views or start a game.
 */
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

public class UIHome : UIView
{
    [SerializeField]
    Text T_Coin;
    [SerializeField]
    Text T_Record;

    void OnEnable()
    {
        Calibrate();
    }

    void Awake()
    {
        // Each coin change animates the label from the number it currently displays to the new
        // balance; other currency types are ignored.
        SingletonMono<Currency>.Instance.OnValueChanged += (t, v) =>
        {
            if (t == CurrencyType.COIN)
                SYLELIX.Animations.ScrollValue(T_Coin, Currency.Get(CurrencyType.COIN), T_Coin.text.Parse<int>(), 0.3f, 0, "{0}");
        };
    }

    void Calibrate()
    {
        // Enabling sets the labels directly, without animation.
        T_Coin.text = Currency.Get(CurrencyType.COIN).ToString();
        T_Record.text = string.Format("{0} YD.",ValueManager<GameVals,BR.GV,object>.Get<int>(BR.GV.HIGHSCORE));
    }

    public void ButtonDaily()
    {
        UI.Show<UIChallenges>();
    }

    public void ButtonTrophy()
    {
        UI.Show<UITrophyRoom>();
    }

    public void ButtonPlay()
    {
        SingletonMono<App>.Instance.GameStart();
    }

    public void ButtonPSelect()
    {
        UI.Show<UICostume>();
    }

    public void ButtonGC()
    {
        
    }

    public void ButtonShop()
    {
        UI.Show<UIShop>();
        
    }

    public void ButtonSettings()
    {
        UI.Show<UISettings>();
    }
}
