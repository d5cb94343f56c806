// Stand-in for UnityEngine.SocialPlatforms: only imported by the game, so one empty type makes the namespace exist.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
    }
}
