/*
 * Fills the shop with six consumable packs whose value, price text and product id all come from
 * the loop index, then saves.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

public class BRShopConfig : SYLELIX.SingletonSO<BRShopConfig> 
{
    public List<ShopItem> shopItems = new List<ShopItem>();
    public SYLELIX.Purchasable adRemoval;
    public void DefaultSetup () {
        shopItems.Clear();
        for (var i = 0; i < 6; i++) {
            var shopItem = new ShopItem();
            shopItem.consumable = true;
            // For i = 0 to 5, the values are 1, 2.15, 3.3, 4.45, 5.6 and 6.75, and the prices run
            // from 0.99 to 5.99. Float ToString uses the current culture's decimal separator.
            shopItem.value = 1 + 1.15f * i;
            shopItem.price = (0.99f + i).ToString();
            shopItem.productId = "ball_pack_" + (i + 1);
            shopItems.Add(shopItem);
        }
        Save();
    }
}
