using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SYLELIX;

/// <summary>
/// Creates, keeps and saves the challenge requirements, and feeds them from runs: yards from
/// BR_Game's events; snacks, coins and new highscores from App.
/// </summary>
public class RequirementController : SingletonMono<RequirementController>
{
    const string KEY = "REQ_";

    public Action<Requirement> OnComplete;

    readonly Dictionary<string, Requirement> requirements = new Dictionary<string, Requirement>();

    protected override void OnInitialize()
    {
        var game = SingletonMono<App>.Instance.game;
        game.OnYardsChanged += yards => Feed(RR.RequirementType.RunYards, yards, true);
        game.OnYardsChangedDifference += difference =>
        {
            if (difference > 0)
                Feed(RR.RequirementType.TotalYards, difference);
        };
    }

    /// <summary>
    /// The requirement with this UID, loaded from the save on first use; null if unknown.
    /// </summary>
    public Requirement Get(string uid)
    {
        Requirement req;
        if (!requirements.TryGetValue(uid, out req))
        {
            var code = PlayerPrefs.GetString(KEY + uid);
            if (string.IsNullOrEmpty(code)) return null;
            req = new Requirement();
            req.Decode(code);
            requirements[uid] = req;
        }
        return req;
    }

    /// <summary>
    /// A new saved requirement with its target from Constants.REQ_VALUE (at least 1).
    /// </summary>
    public Requirement Create(RR.RequirementType type)
    {
        var req = new Requirement
        {
            UID = Guid.NewGuid().ToString("N").Substring(0, 12),
            type = type,
            value = Mathf.Max(1, Constants.REQ_VALUE(type)),
        };
        requirements[req.UID] = req;
        Save(req);
        return req;
    }

    public void Remove(Requirement req)
    {
        requirements.Remove(req.UID);
        PlayerPrefs.DeleteKey(KEY + req.UID);
    }

    /// <summary>
    /// Adds progress to every enabled, unfinished requirement of the type; one that completes
    /// is saved and announced.
    /// </summary>
    public void Feed(RR.RequirementType type, int amount, bool best = false)
    {
        foreach (var req in requirements.Values.ToList())
        {
            if (req.type != type || req.isDisabled || req.isComplete) continue;
            req.Add(amount, best);
            if (req.isComplete)
            {
                Save(req);
                if (OnComplete != null)
                    OnComplete(req);
            }
        }
    }

    /// <summary>
    /// Saves every requirement's progress (at the end of a run).
    /// </summary>
    public void Save()
    {
        foreach (var req in requirements.Values)
            Save(req);
    }

    void Save(Requirement req)
    {
        PlayerPrefs.SetString(KEY + req.UID, req.Encode());
    }
}
