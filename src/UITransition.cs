/// <summary>
/// The side a UI element slides in from (see Animations.SlideInOut).
/// </summary>
public enum UITransition
{
    Right,
}
