/*
 * Builds the coin shop list from BRShopConfig's shopItems each time the view loads or is enabled.
 * A pool of B_ShopItem views cloned from a template is reused in order; surplus views are hidden,
 * and the grid is laid out again after filling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;
using DG.Tweening;
using BR;


public class UIShop : UIView, ILoadable {
    [SerializeField] GameObject ad;
    [SerializeField] GameObject item;
    
    [SerializeField] Text T_Ad_description;
    [SerializeField] Text T_Ad;
    [SerializeField] Button B_Ad;
    [SerializeField] PYGrid grid;
    List<B_ShopItem> items = new List<B_ShopItem>();
    
    public void Load () {
        CalibrateShop();
    }

    void OnEnable () {
        CalibrateShop();
    }

    void CalibrateShop () {
        var shopItems = SingletonSO<BRShopConfig>.Instance.shopItems;

        foreach (var i in items) {i.gameObject.SetActive(false);}

        int index = 0;
        foreach (var d in shopItems) {
            // A new view is cloned only when entries outnumber existing views.
            if(index >= items.Count) _AddShopItem();
            items[index].gameObject.SetActive(true);
            items[index].Calibrate(d);
            index++;
        }

        grid.Reposition(false);
    }

    void _AddShopItem () {
        // The template is activated so the clone starts active, then hidden again.
        item.SetActive(true);
        var go = GameObject.Instantiate(item);
        var newItem = go.GetComponent<B_ShopItem>();
        newItem.transform.ReparentAndReset(grid.transform);
        items.Add(newItem);
        item.SetActive(false);
    }

    public void ButtonBack () {
        UI.Back();
    }
}
