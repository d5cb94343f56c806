/*
 * Keeps the costume catalogue keyed by title and tracks which costumes are unlocked. OnInitialize
 * registers a clone of every enabled costume that has a sprite, forces "RED" unlocked as the
 * default, then calls Load, so saved state is applied after the default. Every unlock path goes
 * through UnlockItem, which raises OnUnlock and saves. The chosen costume is stored as its title
 * in GameVals.
 */
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Costume manager handles what costumes player has.
/// </summary>
public class CostumeManager : ValueManager<CostumeManager, string, BR.CostumeItem>
{
    public System.Action<BR.CostumeItem> OnUnlock;
    public BR.CostumeItem defaultItem;

    protected override void OnInitialize()
    {
        foreach (var obj in SYLELIX.SingletonSO<BRCostumeConfig>.Instance.costumeItems)
        {
            if (!obj.Disabled && obj.sprite != null)
            {
                // Cloned so that unlocking changes the registered copy, not the config asset's
                // entry.
                var costume = obj.Clone() as BR.CostumeItem;
                Set(costume.title, costume);
            }
        }
        // Requires an enabled costume titled "RED" with a sprite; otherwise defaultItem is null
        // and the next line fails.
        defaultItem = Get("RED");
        defaultItem.isUnlocked = true;

        Load();
    }

    // ****************** UNLOCKERS

    private BR.CostumeItem UnlockItem(BR.CostumeItem item)
    {
        if (item == null) return item;
        // An already unlocked item is returned without raising OnUnlock or saving.
        if (item.isUnlocked) { Debug.Log("Item already unlocked: " + item.title); return item; }

        item.isUnlocked = true;
        Debug.Log("Item Unlocked: " + item.title);

        if (OnUnlock != null)
            OnUnlock(item);

        Save();
        return item;
    }

    public BR.CostumeItem FreeUnlock(string name)
    {
        var item = Get(name);
        return UnlockItem(item);
    }

    public BR.CostumeItem FreeUnlockRandom()
    {
        var item = PYUtil.GetRandom(items);
        return UnlockItem(item);
    }

    public BR.CostumeItem FreeUnlockRandomLocked()
    {
        var locked = items.Where(o => !o.isUnlocked).ToList();
        if (locked.Count > 0)
        {
            var item = PYUtil.GetRandom(locked);
            return UnlockItem(item);
        }

        // When every costume is owned, this falls back to a random one, which UnlockItem returns
        // unchanged.
        return FreeUnlockRandom();
    }

    public bool Unlock(string name)
    {
        var item = Get(name);
        // Spend is only attempted for a locked item, so coins are never taken for a costume
        // already owned.
        if (item != null && !item.isUnlocked && Currency.Spend(CurrencyType.COIN, item.coin))

        {
            UnlockItem(item);
            return true;
        }

        return false;
    }

    public void UnlockMoney(string name, Action OnSuccess)
    {
        var item = Get(name);
        if (item != null && !item.isUnlocked)
            App.Purchase(item, (success) =>
            {
                // A failed purchase leaves the item locked, and OnSuccess is not called.
                if (success)
                {
                    UnlockItem(item);
                    if (OnSuccess != null)
                        OnSuccess();
                }
            });
    }

    public void SelectCostume(BR.CostumeItem item)
    {
        // A locked item is ignored and the previous selection stays.
        if (item.isUnlocked)
            ValueManager<GameVals, BR.GV, object>.Set(BR.GV.COSTUME, item.title);
    }

    public BR.CostumeItem SelectedCostume
    {
        get
        {
            var key = ValueManager<GameVals, BR.GV, object>.Get<string>(BR.GV.COSTUME);
            // An empty saved key selects the default costume and stores it.
            if (string.IsNullOrEmpty(key))
            {
                SelectCostume(defaultItem);
                return defaultItem;
            }
            return Get(key);
        }
    }
}
