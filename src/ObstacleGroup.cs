/// <summary>
/// A layout group of obstacles; all of its behaviour comes from ItemGroup.
/// </summary>
public class ObstacleGroup : ItemGroup
{
}
