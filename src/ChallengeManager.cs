using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SYLELIX;

/// <summary>
/// The daily challenges: a new set each day, fed through RequirementController. A completed
/// challenge pays once; completing the whole set unlocks the next trophy.
/// </summary>
public class ChallengeManager : SingletonMono<ChallengeManager>
{
    const int COUNT = 3;
    const string KEY = "CHALLENGE_";

    public Action<BR.ChallengeItem> OnComplete;
    public Action<BR.TrophyItem> OnTrophy;

    public List<BR.ChallengeItem> items = new List<BR.ChallengeItem>();

    static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

    protected override void OnInitialize()
    {
        RequirementController.Instance.OnComplete += Complete;
        Load();
        if (items.Count < COUNT || PlayerPrefs.GetString(KEY + "DAY") != Today)
            CreateChallenges();
        Calibrate();
    }

    void Load()
    {
        items.Clear();
        for (int i = 0; i < COUNT; i++)
        {
            var item = new BR.ChallengeItem { number = i + 1 };
            item.Decode(PlayerPrefs.GetString(KEY + i));
            if (item.req == null) return;
            items.Add(item);
        }
    }

    void Save()
    {
        PlayerPrefs.SetString(KEY + "DAY", Today);
        for (int i = 0; i < items.Count; i++)
            PlayerPrefs.SetString(KEY + i, items[i].Encode());
    }

    /// <summary>
    /// Replaces the old set with COUNT challenges of different requirement types.
    /// </summary>
    void CreateChallenges()
    {
        foreach (var item in items)
            RequirementController.Instance.Remove(item.req);
        items = Util.GetEnumValues<RR.RequirementType>().ToList().Shuffle().Take(COUNT)
            .Select((type, i) => new BR.ChallengeItem { number = i + 1, req = RequirementController.Instance.Create(type) })
            .ToList();
        Save();
    }

    /// <summary>
    /// Unless challenges progress concurrently, only the first unfinished one is open.
    /// </summary>
    void Calibrate()
    {
        var concurrent = SingletonSO<BRConfig>.Instance.challengesProgressConcurrently;
        var locked = false;
        foreach (var item in items)
        {
            item.req.isDisabled = locked;
            if (!concurrent && !item.req.isComplete)
                locked = true;
        }
    }

    void Complete(Requirement req)
    {
        var item = items.Find(o => o.req == req);
        if (item == null || item.isUnlocked) return;

        item.Grant();
        if (OnComplete != null)
            OnComplete(item);

        Calibrate();
        Save();

        if (items.All(o => o.isUnlocked))
        {
            var trophy = TrophyManager.Instance.UnlockNext();
            if (trophy != null && OnTrophy != null)
                OnTrophy(trophy);
        }
    }
}
