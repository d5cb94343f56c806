/*
 * Fills a grid with one row per trophy from the trophy manager, refreshing on load and on enable.
 * Rows are pooled: all are hidden, then reused in order, and the template is cloned only when
 * trophies outnumber rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BR;
using SYLELIX;

public class UITrophyRoom : UIView, ILoadable
{
    [SerializeField] private GameObject item;
    [SerializeField] private GridLayoutGroup grid;

    public List<UITrophyRoomItem> items = new List<UITrophyRoomItem>();

    public void Load()
    {
        Calibrate();
    }

    void OnEnable()
    {
        Calibrate();
    }

    void Calibrate()
    {
        List<TrophyItem> trophyItems = SingletonMono<TrophyManager>.Instance.items;

        foreach (UITrophyRoomItem f in items)
        {
            f.gameObject.SetActive(false);
        }

        int i = 0;
        foreach (TrophyItem ti in trophyItems)
        {
            // Adds one row at the pool's end, so items[i] below exists.
            if (i >= items.Count)
                _AddItem();

            UITrophyRoomItem f = items[i];
            f.gameObject.SetActive(true);
            // Rank is one-based: the first trophy gets 1.
            f.Calibrate(i+1, ti);

            i++;
        }
    }

    void _AddItem()
    {
        // The template is activated so the clone starts active, then hidden again.
        item.SetActive(true);
        GameObject go = Instantiate(item);
        UITrophyRoomItem newItem = go.GetComponent<UITrophyRoomItem>();

        Util.ReparentAndReset(newItem.transform, grid.transform);

        items.Add(newItem);
        item.SetActive(false);
    }

    public void ButtonBack()
    {
        UI.Back();
    }
}
