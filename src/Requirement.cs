using System;
using UnityEngine;
using SYLELIX;

/// <summary>
/// A challenge goal such as "run 300 yards"; shared through RequirementController by UID.
/// </summary>
[Serializable]
public class Requirement : IEncodable
{
    public string UID;
    public RR.RequirementType type;
    /// <summary>
    /// The target amount.
    /// </summary>
    public int value;
    /// <summary>
    /// Set while the challenge waits for an earlier one; a disabled goal gets no progress.
    /// </summary>
    public bool isDisabled;
    [SerializeField] int progress;

    public int Progress { get { return Mathf.Min(progress, value); } }
    /// <summary>
    /// Progress towards the next repeat of the goal.
    /// </summary>
    public int ProgressRepeatable { get { return value > 0 ? progress % value : progress; } }
    public bool isComplete { get { return progress >= value; } }

    /// <summary>
    /// Adds amount, or keeps the larger of the two when best is set (a best run).
    /// </summary>
    public void Add(int amount, bool best)
    {
        progress = best ? Mathf.Max(progress, amount) : progress + amount;
    }

    public string Encode()
    {
        return KJEncode.Join(new string[] { UID, type.ToString(), value.ToString(), progress.ToString() });
    }

    public void Decode(string code)
    {
        if (string.IsNullOrEmpty(code)) return;
        var values = code.Break();
        UID = values[0];
        type = (RR.RequirementType)Enum.Parse(typeof(RR.RequirementType), values[1]);
        value = int.Parse(values[2]);
        progress = int.Parse(values[3]);
    }
}
