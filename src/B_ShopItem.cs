using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One coin pack in the shop: the coins it gives and its price. Its button buys the pack from the
/// store, and the coins are granted only when the purchase succeeds.
/// </summary>
public class B_ShopItem : MonoBehaviour
{
    public Text title;
    public Text price;
    public Button button;

    BR.ShopItem m_item;

    void Awake()
    {
        button.onClick.AddListener(Buy);
    }

    public void Calibrate(BR.ShopItem item)
    {
        m_item = item;
        title.text = item.coin.ToString();
        price.text = item.price;
    }

    public void Buy()
    {
        var item = m_item;
        App.Purchase(item, success =>
        {
            if (success) Currency.Gain(CurrencyType.COIN, item.coin);
        });
    }
}
