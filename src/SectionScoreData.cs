using System;

/// <summary>
/// The difficulty one object adds to a section layout (see SectionScoringUtil).
/// </summary>
[Serializable]
public class SectionScoreData
{
    public string name;
    public float score;
}
