// Stand-in for the Spine runtime (spine-csharp): skins are kept; nothing is drawn or animated.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        readonly List<T> m_Items = new List<T>();

        public void Add(T item)
        {
            m_Items.Add(item);
        }

        public IEnumerator<T> GetEnumerator() => m_Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Skin
    {
        public string Name { get; }

        public Skin(string name)
        {
            Name = name;
        }
    }

    public class SkeletonData
    {
        public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();

        public Skin FindSkin(string skinName) => Skins.FirstOrDefault(o => o.Name == skinName);
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }

        public Skeleton(SkeletonData data)
        {
            Data = data;
        }

        /// <summary>Takes the named skin of the data; a name the data lacks (no skin list loaded) is kept as is.</summary>
        public void SetSkin(string skinName)
        {
            Skin = skinName == null ? null : Data.FindSkin(skinName) ?? new Skin(skinName);
        }

        public void SetToSetupPose()
        {
            SetSlotsToSetupPose();
        }

        public void SetSlotsToSetupPose()
        {
        }
    }

    public class TrackEntry
    {
        public float MixDuration { get; set; }
    }

    public class AnimationState
    {
        /// <summary>A new entry for the track; nothing is played.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry();
        }
    }
}
