using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SYLELIX;

/// <summary>
/// The trophies, one per BRConfig.trophySprites entry, unlocked in order; the count is saved.
/// </summary>
public class TrophyManager : SingletonMono<TrophyManager>
{
    const string KEY = "TROPHIES";

    public List<BR.TrophyItem> items = new List<BR.TrophyItem>();

    protected override void OnInitialize()
    {
        var unlocked = PlayerPrefs.GetInt(KEY);
        var sprites = SingletonSO<BRConfig>.Instance.trophySprites;
        items = sprites.Select((sprite, i) => new BR.TrophyItem
        {
            ID = (i + 1).ToString(),
            sprite = sprite,
            isUnlocked = i < unlocked,
        }).ToList();
    }

    /// <summary>
    /// Unlocks the first locked trophy, paying trophyReward once; null when all are unlocked.
    /// </summary>
    public BR.TrophyItem UnlockNext()
    {
        var trophy = items.Find(o => !o.isUnlocked);
        if (trophy == null) return null;
        trophy.Grant();
        PlayerPrefs.SetInt(KEY, items.Count(o => o.isUnlocked));
        return trophy;
    }
}
