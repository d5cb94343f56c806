/// <summary>
/// Currencies; Currency indexes its lists by the value, so values run from 0.
/// </summary>
public enum CurrencyType
{
    COIN,
}

/// <summary>
/// Stage colours; the value indexes BRStageConfig.Colors and names skins and sprites ("TR_RED").
/// </summary>
public enum StageColor
{
    Red,
    Blue,
    Green,
    Yellow,
}

/// <summary>
/// Section mechanics. Sections are sorted into them in reverse order, each taking only sections
/// not yet taken, so the catch-alls Static and Dynamic come first and later mechanics win.
/// </summary>
public enum SectionMechanic
{
    Static,
    Dynamic,
    Punchers,
    Chasers,
    JumpBlocks,
    PushBlocks,
    AerialBlocks,
    Splitters,
    ChainHands,
    DashHands,
    PerimeterHands,
    TallBlocks,
    Giants,
    TackleRing,
    CircularTraps,
    Rotators,
}

/// <summary>
/// The mechanic each stage introduces, in stage order; names are SectionMechanic names.
/// </summary>
public enum SectionMechanicStageOrder
{
    Static,
    Punchers,
    Chasers,
    JumpBlocks,
    PushBlocks,
    AerialBlocks,
    Splitters,
    ChainHands,
    DashHands,
    PerimeterHands,
    TallBlocks,
    Giants,
    TackleRing,
    CircularTraps,
    Rotators,
    Dynamic,
}

public enum SortingMode
{
    Default,
}

/// <summary>
/// State of a challenge as shown in the list.
/// </summary>
public enum ChallengeProgress
{
    Locked,
    Requirement,
    Complete,
}
