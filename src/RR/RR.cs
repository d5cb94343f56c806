namespace RR
{
    /// <summary>
    /// What a reward pays; RewardController.Grant handles each type.
    /// </summary>
    public enum RewardType
    {
        Coin,
    }

    /// <summary>
    /// What a challenge Requirement counts.
    /// </summary>
    public enum RequirementType
    {
        NewHighscore,
        RunYards,
        TotalYards,
        Food,
        Currency,
    }
}
