// Stand-in for spine-unity (Spine.Unity, Spine.Unity.Modules): components holding a Skeleton and AnimationState; nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>Skeleton data loaded from a `.skel.txt` resource: one skin name a line.</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public string[] skinNames = new string[0];

        public SkeletonData GetSkeletonData(bool quiet)
        {
            var data = new SkeletonData();
            foreach (var name in skinNames ?? new string[0])
                data.Skins.Add(new Skin(name));
            return data;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton skeleton = new Skeleton(new SkeletonData());
        bool m_Valid;

        public virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>Builds the skeleton from the data asset; overwrite rebuilds it (skin reset).</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (m_Valid && !overwrite)
                return;
            m_Valid = true;
            skeleton = new Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData());
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1;
        [NonSerialized] AnimationState m_State = new AnimationState();

        public AnimationState AnimationState => m_State;

        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (overwrite)
                m_State = new AnimationState();
        }
    }
}

namespace Spine.Unity.Modules
{
    /// <summary>Attaches a sprite to a slot of the SkeletonRenderer on the same object.</summary>
    public class SpriteAttacher : MonoBehaviour
    {
        public Sprite sprite;
        public string slot;
        public bool overrideAnimation = true;
        SkeletonRenderer m_Renderer;

        public void Initialize(bool overwrite = true)
        {
            if (overwrite || m_Renderer == null)
                m_Renderer = GetComponent<SkeletonRenderer>();
        }

        public void Attach()
        {
            if (m_Renderer == null)
                Initialize();
        }
    }
}
