// Stand-in for UnityEngine.Rendering.SortingGroup: a marker component; sorting is not drawn here.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
    }
}
