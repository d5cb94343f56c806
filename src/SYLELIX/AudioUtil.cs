/*
 * Extension methods for AudioSource that route common operations through the Audio singleton.
 * SetSound and SetMusic move a source between the singleton's two lists and then recompute its
 * volume. The play, fade and stop helpers forward to Audio's instance methods. LoopSection builds
 * a repeating Sequencer sequence that plays one section of a clip and then stops it.
 */
using UnityEngine;

namespace SYLELIX
{
    public static class AudioUtil
    {
        #region Settings
        public static AudioSource Set3D(this AudioSource source, Vector3 position, float range = 100)
        {
            source.spatialBlend = 1;
            source.transform.position = position;
            source.maxDistance = range;
            return source;
        }
        /// <summary>
        /// The source is moved between lists before its volume is computed, because VolumeForSource
        /// reads musicList to choose the global volume.
        /// </summary>
        public static AudioSource SetSound(this AudioSource source)
        {
            if (source != null)
            {
                Audio.Instance.soundList.Add(source);
                Audio.Instance.musicList.Remove(source);
                source.mute = Audio.SoundMuted;
                source.volume = Audio.Instance.VolumeForSource(source);
            }
            return source;
        }

        /// <summary>
        /// Used by playMusic, so a music source takes the music mute flag and volume in place of
        /// the sound ones that GetSource gave it.
        /// </summary>
        public static AudioSource SetMusic(this AudioSource source)
        {
            if (source != null)
            {
                Audio.Instance.soundList.Remove(source);
                Audio.Instance.musicList.Add(source);
                source.mute = Audio.MusicMuted;
                source.volume = Audio.Instance.VolumeForSource(source);
            }
            return source;
        }

        /// <summary>
        /// Stores the volume as a per-source override and applies it with the clip and global
        /// volume, as VolumeForSource multiplies them.
        /// </summary>
        public static AudioSource SetVolume(this AudioSource source, float volume)
        {
            if (source != null)
            {
                var setting = Audio.Instance.GetSetting(source);
                setting.volume = volume;
                source.volume = Audio.Instance.VolumeForSource(source);
            }
            return source;
        }

        public static AudioSource SetLoop(this AudioSource source, bool loop)
        {
            if (source != null)
                source.loop = loop;
            return source;
        }

        /// <summary>
        /// Loops the whole clip from its start to its length.
        /// </summary>
        public static TSequence Loop(this AudioSource source, float fadeDuration, float loopInterval = 0, int loopCount = -1)
        {
            return source.LoopSection(0, source.clip.length, fadeDuration, loopInterval, loopCount);
        }

        /// <summary>
        /// The first step plays from startTime and is held for endTime − startTime − fadeDuration,
        /// and the second stops the source and is held for fadeDuration. For example, with start 2,
        /// end 8 and fade 1, the first step lasts 5 s and the second 1 s, so the fade-out ends at 8
        /// s. Repeat takes loopInterval and loopCount, and a null source returns null.
        /// </summary>
        public static TSequence LoopSection(this AudioSource source, float startTime, float endTime, float fadeDuration, float loopInterval = 0, int loopCount = -1)
        {
            if(source == null) return null;
            return Sequencer.Sequence()
                .Append(()=> 
                {
                    if(fadeDuration > 0)
                        source.PlayFadeIn(fadeDuration);
                    else
                        source.Play();
                    // The position is set after Play is called, so each pass starts from
                    // startTime.
                    source.time = startTime;
                }, endTime - startTime - fadeDuration)
                .Append(()=> 
                {
                    if (fadeDuration > 0)
                        source.StopFadeOut(fadeDuration);
                    else
                        source.Stop();
                }, fadeDuration)
                .Repeat(loopInterval, loopCount);
        }
        public static AudioSource FadeOut(this AudioSource source, float fadeDuration)
        {
            Audio.Instance.FadeOut(source, fadeDuration, null);
            return source;
        }

        public static AudioSource FadeIn(this AudioSource source, float fadeDuration)
        {
            Audio.Instance.FadeIn(source, fadeDuration, null);
            return source;
        }

        #endregion

        #region Play

        /// <summary>
        /// Playback starts and the volume is then set to 0.
        /// </summary>
        public static AudioSource PlaySilenced(this AudioSource source)
        {
            if (source != null)
            {
                source.Play();
                source.volume = 0;
            }
            return source;
        }

        public static AudioSource PlayFadeIn(this AudioSource source, float fadeDuration)
        {
            Audio.Instance.Play(source, fadeDuration);
            return source;
        }

        /// <summary>
        /// Through PlayOnce, the source fades in, fades out near the clip's end and is then
        /// destroyed.
        /// </summary>
        public static AudioSource PlayFadeInOut(this AudioSource source, float fadeDuration)
        {
            Audio.Instance.PlayOnce(source, fadeDuration);
            return source;
        }

        public static AudioSource StopFadeOut(this AudioSource source, float fadeDuration, bool destroy = false)
        {
            Audio.Instance.Stop(source, fadeDuration, destroy);
            return source;
        }

        /// <summary>
        /// Only the playback position is moved; playback is not started.
        /// </summary>
        public static AudioSource Restart(this AudioSource source)
        {
            if (source != null)
            {
                source.time = 0.02f;
            }
            return source;
        }
        #endregion
    }
}
