/*
 * A Unity screen that shows costumes in a scrolling carousel, keeps a panel of title, price, lock
 * and buttons in step with the centred costume, and handles selecting, buying with coins or real
 * money, and starting play. InitShop fills a pool of B_CostumeItem views from CostumeManager,
 * unlocked costumes first. The scroll view's index-change event drives Calibrate and each item's
 * selected state. Coin purchases go through a popup: the focused item is moved out of the grid
 * next to the popup and put back at its index on close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SYLELIX;
using BR;
using System.Linq;
using UnityEngine.Analytics;

public class UICostume : UIView, ILoadable {
    [SerializeField] GameObject item;
    [SerializeField] PYScrollView sv;
    [SerializeField] Image I_Lock;
    [SerializeField] Text T_Title;
    [SerializeField] Text T_Price;
    [SerializeField] Text T_Coin;
    [SerializeField] Button B_Select;
    [SerializeField] Button B_Play;
    [SerializeField] Transform purchase;

    /// <summary>
    /// Pooled item views, reused in order; their positions match the scroll view's item index, and
    /// surplus entries stay inactive.
    /// </summary>
    List<B_CostumeItem> items = new List<B_CostumeItem>();

    #region APP
    public void Load() {
        InitShop();
        sv.onIndexChanged += onIndexChanged;
        // This reads items[0] directly, so at least one costume must have a sprite by the time
        // Load runs.
        onIndexChanged(0);
    }

    void OnEnable() {
        sv.grid.GetComponent<RectTransform>().anchoredPosition = new Vector2(5000, 0);
        InitShop();
        InitSelected();
    }

    public void ButtonPlay () {
        // Only acts when the scroll index points at an existing pooled item.
        if (items.HasIndex(sv.itemIndex)) {
            var item = items[sv.itemIndex];
            App.Instance.SelectCostume(item._data);
            App.Instance.GameStart();
        }
    }
    #endregion

    #region SELECTED
    void InitSelected () {
        var selected = CostumeManager.Instance.SelectedCostume;
        for (int i=0; i<items.Count; i++) {
            // Costumes are matched by title, not by reference.
            var isSelected = items[i]._data.title == selected.title;
            if (isSelected) sv.SetIndex(i, true);
            items[i].SetSelected(isSelected, true);
        }
    }
    #endregion

    #region SHOP
    void onIndexChanged (int index) {
        Calibrate(items[index]._data);
        for (int i=0; i< items.Count; i++) {
            // Only the item at the new index is marked selected; all others are cleared.
            items[i].SetSelected(i == index, false);
        }
    }

    public void ButtonLeft() {sv.SetIndex(sv.itemIndex -1);}
    public void ButtonRight() {sv.SetIndex(sv.itemIndex +1);}

    void InitShop () {
        // The local list shadows the field; this.items is the pool. Ordering by !isUnlocked puts
        // unlocked costumes (false) first, and OrderBy is stable, so each group keeps its manager
        // order.
        var items = CostumeManager.Instance.items.OrderBy(o=>!o.isUnlocked).ToList();

        foreach (var i in this.items) {i.gameObject.SetActive(false);}

        var index = 0;
        foreach (var d in items) {
            // Costumes without a sprite are skipped and use no index, so item.index counts only
            // shown costumes.
            if(d.sprite == null)
                continue;
            // The pool grows by one view only when there are more shown costumes than views.
            if (index >= this.items.Count) _AddShopItem();
            var item = this.items[index];
            item.gameObject.SetActive(true);
            item.index = index;
            item.Calibrate(d);
            index++;
        }

        sv.ResetPosition(true);
    }

    void _AddShopItem () {
        // The template is activated so the clone starts active, then hidden again so the template
        // never shows.
        item.SetActive(true);
        var go = GameObject.Instantiate(item);
        var newItem = go.GetComponent<B_CostumeItem>();
        // Clicking an item scrolls the carousel to its index.
        newItem.OnSelect += Focus;
        sv.AddItem(newItem.gameObject);
        items.Add(newItem);
        item.SetActive(false);
    }

    void Focus(int index) {
        sv.SetIndex(index);
    }
    #endregion

    #region MAIN
    public void ButtonBack () {
        UI.Back();
    }
    #endregion

    #region BUTTONS
    public void ButtonSelect() {
        var item = items.Get(sv.itemIndex);
        ButtonSelect(item._data);
    }

    public void ButtonSelect(CostumeItem c) {
        // Looks up by title, so a CostumeItem from elsewhere works too; if no shown item matches,
        // nothing happens.
        var item = items.Find(o=>o._data.title == c.title);
        if (item != null) {
            sv.SetIndex(item.index);
            App.Instance.SelectCostume(item._data);
            Calibrate(item._data);
        }
    }

    public void ButtonPurchaseMoney() {
        var index = sv.itemIndex;
        var item = items[index];
        // On success the captured item is redrawn as unlocked and then selected.
        CostumeManager.Instance.UnlockMoney(item._data.title, ()=>{ 
            FireAnalytics(item._data.title, true);
            item.Calibrate();
            ButtonSelect(item._data);
        });
    }

    public void ButtonPurchase() {  
        var index = sv.itemIndex;
        var item = items[index];

        // Without enough coins, no popup opens; a disabled sound plays and the coin shop opens
        // instead.
        if (!Currency.HasEnough(CurrencyType.COIN, item._data.coin)) {
            Audio.Play("DISABLED BUTTON");
            UI.Show<UIShop>();
            return;
        }

        Audio.Play("BUTTON");
        
        var popup = UI.Show<UIAvatarPurchasePopUp>("Other", false);
        popup.Init("PURCHASE", string.Format("for {0} Balls?", item._data.coin), () => {
            // The costume is only refreshed and selected when Unlock reports success.
            if (CostumeManager.Instance.Unlock(item._data.title)) {
                FireAnalytics(item._data.title, false);
                item.Calibrate();
                ButtonSelect(item._data);
            }
        }, () => {
            // sv.itemIndex is read when the popup closes, not when it opens.
            OnItemPopUpClose(item, sv.itemIndex);
        });

        popup.SetAvatar(item._data.sprite, item._data.title);
        OnItemPopUp(item, popup);
    }
    #endregion

    #region POPUP
    void OnItemPopUp (B_CostumeItem item, UIAvatarPurchasePopUp popup) {
        // Centres and stops the carousel, hides the title, then moves the item under the popup's
        // parent so it is drawn beside the popup.
        sv.SetIndex(items.IndexOf(item), true);
        sv.Stop();
        T_Title.gameObject.SetActive(false);
        item.transform.ReparentAndReset(popup.transform.parent);
        item.SetHighlighted(true);
    }

    void OnItemPopUpClose (B_CostumeItem item, int index) {
        T_Title.gameObject.SetActive(true);
        // Returns the item to the grid at the given sibling index and lays the grid out again; the
        // highlight stays on only if the costume is now unlocked.
        item.transform.SetParent(sv.grid.transform);
        item.transform.SetSiblingIndex(index);
        sv.grid.Reposition(true);
        item.SetHighlighted(item._data.isUnlocked);
    }
    #endregion

    #region ANALYTICS
    void FireAnalytics(string title, bool didPurchaseWithMoney) {
        var key = "Buy Costume";
        // Money is sent as the string "TRUE" or "FALSE", not as a bool.
        var data = new Dictionary<string, object> {
            { "Name", title},
            { "Money", didPurchaseWithMoney ? "TRUE" : "FALSE"}
        };
        Analytics.CustomEvent(key, data);
    }
    #endregion

    #region CALIBRATE

    public void Calibrate(CostumeItem data) {
        var selected = CostumeManager.Instance.SelectedCostume;
        var isSelected = selected.title == data.title;
        // Spaces become line breaks, so "Red Fox" shows on two lines.
        T_Title.text = data.title.Replace(" ", "\n");
        T_Coin.text = data.coin.ToString();
        T_Price.text = data.price;
        // Locked: lock and purchase shown, neither button. Unlocked and selected: only Play.
        // Unlocked, not selected: only Select.
        I_Lock.gameObject.SetActive(!data.isUnlocked);
        purchase.gameObject.SetActive(!data.isUnlocked);
        B_Select.gameObject.SetActive(data.isUnlocked && !isSelected);
        B_Play.gameObject.SetActive(data.isUnlocked && isSelected);
    }
    #endregion
}
