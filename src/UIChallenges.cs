using System.Collections.Generic;
using BR;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily challenges screen: a row per challenge with its title, progress text and state.
/// The row template holds three Texts, in this order: title, description, state.
/// </summary>
public class UIChallenges : UIView
{
    [SerializeField] GameObject item;
    [SerializeField] PYGrid grid;

    List<GameObject> rows = new List<GameObject>();

    void OnEnable()
    {
        Calibrate();
    }

    void Calibrate()
    {
        var challenges = SingletonMono<ChallengeManager>.Instance.items;
        var repeatable = SingletonSO<BRConfig>.Instance.challengesRepeatable;

        // Rows are pooled like the shop's; leftover rows stay hidden.
        foreach (var r in rows) r.SetActive(false);

        for (var i = 0; i < challenges.Count; i++)
        {
            if (i >= rows.Count) _AddItem();
            var c = challenges[i];
            var texts = rows[i].GetComponentsInChildren<Text>(true);
            rows[i].SetActive(true);
            texts[0].text = c.title;
            texts[1].text = repeatable ? c.descriptionRepeatable : c.description;
            texts[2].text = State(c.progress);
        }

        grid.Reposition();
    }

    static string State(ChallengeProgress progress)
    {
        switch (progress)
        {
            case ChallengeProgress.Locked: return "LOCKED";
            case ChallengeProgress.Complete: return "COMPLETE";
            default: return "IN PROGRESS";
        }
    }

    void _AddItem()
    {
        // The template is switched on only for the copy, so clones start active.
        item.SetActive(true);
        var go = Instantiate(item);
        go.transform.ReparentAndReset(grid.transform);
        rows.Add(go);
        item.SetActive(false);
    }

    public void ButtonBack()
    {
        UI.Back();
    }
}
