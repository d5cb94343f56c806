using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rates how hard a section layout is: the sum of what each object holds.
/// An obstacle or kill zone counts 1, a hand 2, and each moving behaviour 1 more.
/// Snacks and coins count nothing.
/// </summary>
public static class SectionScoringUtil
{
    public static float GetScore(List<GameObject> objects, out List<SectionScoreData> scores)
    {
        scores = new List<SectionScoreData>();
        float total = 0;
        foreach (var o in objects)
        {
            var score = GetScore(o);
            scores.Add(new SectionScoreData { name = o.name, score = score });
            total += score;
        }
        return total;
    }

    static float GetScore(GameObject o)
    {
        return o.GetComponentsInChildren<BR_Obstacle>().Length
            + o.GetComponentsInChildren<BR_KillZone>().Length
            + 2 * o.GetComponentsInChildren<BR_Enemy>().Length
            + o.GetComponentsInChildren<E_Behaviour>().Length;
    }
}
