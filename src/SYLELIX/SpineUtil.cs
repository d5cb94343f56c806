using Spine.Unity;

namespace SYLELIX
{
	/// <summary>
	/// Skin and animation helpers on a SkeletonAnimation.
	/// </summary>
	public static class SpineUtil
	{
		/// <summary>
		/// Switches the skin and resets the slots, so the new skin's attachments show at once.
		/// </summary>
		public static void SetSkin(this SkeletonAnimation spine, string skin)
		{
			spine.skeleton.SetSkin(skin);
			spine.skeleton.SetSlotsToSetupPose();
		}

		/// <summary>
		/// Plays the animation on track 0, cross-fading from the previous one over mix seconds.
		/// </summary>
		public static void PlayAnimation(this SkeletonAnimation spine, string name, bool loop, float mix)
		{
			spine.AnimationState.SetAnimation(0, name, loop).MixDuration = mix;
		}
	}
}
