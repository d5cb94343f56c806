/*
 * Plays sounds and music by clip name through a persistent singleton that creates one AudioSource
 * child per play request. Clips and per-clip AudioData settings are indexed by name in
 * dictionaries that CalibrateDictionaries fills. Each source is kept in soundList or musicList,
 * which decides which global volume and mute flag apply to it. Mute flags and volumes are saved to
 * PlayerPrefs whenever they change, and OnInitialize reads them back. Fades and end-of-clip
 * cleanup run as coroutines tracked per source, so a source's coroutines can be stopped before it
 * is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SYLELIX
{
    public class Audio : SingletonMono<Audio>
    {
        /// <summary>
        /// These Inspector fields are the live values; Update compares them with the underscore
        /// copies below, so edits made in the Inspector during play are applied.
        /// </summary>
        [SerializeField]
        bool soundMuted;
        [SerializeField]
        bool musicMuted;

        bool _soundMuted;
        bool _musicMuted;

        /// <summary>
        /// Maps a clip name to the sources created for it; entries are removed when a source is
        /// stopped with destroy or queued for end-of-clip cleanup.
        /// </summary>
        Dictionary<string, List<AudioSource>> dictionary_sources = new Dictionary<string, List<AudioSource>>();
        Dictionary<string, AudioClip> dictionary_clips = new Dictionary<string, AudioClip>();

        [SerializeField]
        [Range(0, 1)]
        float soundVolume = 1;
        [SerializeField]
        [Range(0, 1)]
        float musicVolume = 1;

        /// <summary>
        /// Per-clip settings keyed by AudioData.key, while dictionary_source_settings holds
        /// overrides created by GetSetting for single sources.
        /// </summary>
        Dictionary<string, AudioData> dictionary_clip_settings = new Dictionary<string, AudioData>();
        Dictionary<AudioSource, AudioData> dictionary_source_settings = new Dictionary<AudioSource, AudioData>();
        /// <summary>
        /// Lets StopCoroutines cancel every fade or watcher running on a source.
        /// </summary>
        Dictionary<AudioSource, List<Coroutine>> dictionary_source_coroutines = new Dictionary<AudioSource, List<Coroutine>>();

        string soundMutedKey = "soundMuted";
        string musicMutedKey = "musicMuted";
        string soundVolKey = "soundVol";
        string musicVolKey = "musicVol";

        [SerializeField]
        public List<AudioClip> clips = new List<AudioClip>();
        [SerializeField]
        List<AudioData> clipSettings = new List<AudioData>();

        [HideInInspector]
        public List<AudioSource> soundList = new List<AudioSource>();
        [HideInInspector]
        public List<AudioSource> musicList = new List<AudioSource>();

        float _soundVolume = 1;
        float _musicVolume = 1;

        /// <summary>
        /// A missing mute key reads as 0, i.e. unmuted, while a missing volume key leaves the
        /// serialised volume in place.
        /// </summary>
        protected override void OnInitialize()
        {
            muteMusic(PlayerPrefs.GetInt(musicMutedKey) > 0);
            muteSound(PlayerPrefs.GetInt(soundMutedKey) > 0);
            if (PlayerPrefs.HasKey(musicVolKey))
                SetMusicVolume(PlayerPrefs.GetFloat(musicVolKey));
            if (PlayerPrefs.HasKey(soundVolKey))
                SetSoundVolume(PlayerPrefs.GetFloat(soundVolKey));
            CalibrateDictionaries();
        }

        /// <summary>
        /// Only settings entries with a clip assigned are indexed, and a later entry with the same
        /// key replaces an earlier one.
        /// </summary>
        void CalibrateDictionaries()
        {
            dictionary_clips.Clear();
            dictionary_sources.Clear();
            dictionary_clip_settings.Clear();

            foreach (AudioClip clip in clips)
            {
                dictionary_clips[clip.name] = clip;
                dictionary_sources[clip.name] = new List<AudioSource>();
            }

            foreach (AudioData data in clipSettings)
            {
                if (data.clip != null)
                {
                    dictionary_clip_settings[data.key] = data;
                    continue;
                }
            }
        }

        #region Interface

        /// <summary>
        /// Each call creates a new source; it is registered as sound but not played.
        /// </summary>
        public static new AudioSource Get(string name)
        {
            return Instance.GetSource(name);
        }

        public static AudioSource PlayMusic(string name, float fadeDuration = 0, bool crossfade = false)
        {
            return Instance.playMusic(name, fadeDuration, crossfade);
        }

        public static void StopMusic(float fadeDuration)
        {
            Instance.stopMusic(fadeDuration);
        }

        public static AudioSource Play(string name, float fadeDuration = 0, bool loop = false)
        {
            AudioSource source = Instance.GetSource(name);
            // A looping source keeps running until stopped, while a one-shot source is faded out
            // near its end and destroyed.
            return loop ? Instance.PlayLoop(source, fadeDuration) : Instance.PlayOnce(source, fadeDuration);
        }

        public static AudioSource Play(AudioClip clip, float fadeDuration = 0, bool loop = false)
        {
            AudioSource source = Instance.GetSource(clip);
            return loop ? Instance.PlayLoop(source, fadeDuration) : Instance.PlayOnce(source, fadeDuration);
        }

        public static bool SoundMuted { get { return Instance.soundMuted; } }
        public static bool MusicMuted { get { return Instance.musicMuted; } }
        public static float MusicVolume { 
            get => Instance.musicVolume;
            set => Instance.SetMusicVolume(value);
        }
        public static float SoundVolume { 
            get => Instance.soundVolume;
            set => Instance.SetSoundVolume(value);
        }

        public static void MuteSound(bool mute)
        {
            Instance.muteSound(mute);
        }
        public static void MuteMusic(bool mute)
        { 
            Instance.muteMusic(mute);
        }

        public static void ToggleSound()
        {
            Instance.toggleSound();
        }
        public static void ToggleMusic()
        {
            Instance.toggleMusic();
        }

        public void SetMusic(bool enabled)
        {
            muteMusic(!enabled);
        }

        public void SetSound(bool enabled)
        {
            muteSound(!enabled);
        }

        public void toggleSound()
        {
            muteSound(!soundMuted);
        }

        public void toggleMusic()
        {
            muteMusic(!musicMuted);
        }

        #endregion
        #region Events

        /// <summary>
        /// In the editor outside play mode, the clips list is refilled from every AudioClip under
        /// any Resources folder.
        /// </summary>
        void OnDrawGizmos()
        {
            if (!Application.isPlaying)
                Calibrate();
        }

        void Update()
        {
            if (_soundMuted != soundMuted)
            {
                muteSound(soundMuted);
                _soundMuted = soundMuted;
            }

            if (_musicMuted != musicMuted)
            {
                muteMusic(musicMuted);
                _musicMuted = musicMuted;
            }

            // _soundVolume starts at 1, so a serialised volume other than 1 is applied on the
            // first frame.
            if (_soundVolume != soundVolume)
            {
                SetSoundVolume(soundVolume);
                _soundVolume = soundVolume;
            }

            if (_musicVolume != musicVolume)
            {
                SetMusicVolume(musicVolume);
                _musicVolume = musicVolume;
            }
        }

        #endregion

        void Calibrate()
        {
            clips = new List<AudioClip>(Resources.LoadAll<AudioClip>(""));
            CalibrateDictionaries();
        }

        #region Control & Mute

        /// <summary>
        /// Only sources already in soundList are updated; each one's volume is recomputed with
        /// VolumeForSource rather than set to the raw value.
        /// </summary>
        public void SetSoundVolume(float volume)
        {
            soundVolume = volume;
            foreach (AudioSource source in soundList)
                source.volume = VolumeForSource(source);
            PlayerPrefs.SetFloat(soundVolKey, soundVolume);
        }
        public void SetMusicVolume(float volume)
        {
            musicVolume = volume;
            foreach (AudioSource source in musicList)
                source.volume = VolumeForSource(source);
            PlayerPrefs.SetFloat(musicVolKey, musicVolume);
        }

        /// <summary>
        /// Besides flagging existing sources, the flag is read by AudioUtil.SetSound when new
        /// sources are registered.
        /// </summary>
        void muteSound(bool isMuted)
        {
            soundMuted = isMuted;
            foreach (AudioSource source in soundList)
                source.mute = isMuted;
            PlayerPrefs.SetInt(soundMutedKey, isMuted ? 1 : 0);
        }

        void muteMusic(bool isMuted)
        {
            musicMuted = isMuted;
            foreach (AudioSource source in musicList)
                source.mute = isMuted;
            PlayerPrefs.SetInt(musicMutedKey, isMuted ? 1 : 0);
        }

        #endregion
        #region Play

        /// <summary>
        /// With destroy, the name-dictionary reference is dropped at once, while the GameObject is
        /// destroyed only after the fade ends.
        /// </summary>
        public void Stop(AudioSource source, float fadeDuration = 0, bool destroy = false)
        {
            if (destroy) RemoveSourceReference(source);
            if (fadeDuration > 0)
                FadeOut(source, fadeDuration, () => { source.Stop(); if (destroy) RemoveSource(source); });
            else
            {
                source.Stop();
                if (destroy) RemoveSource(source);
            }
        }


        public void stopMusic(float fadeDuration)
        {
            // A copy is iterated because, with no fade, Stop removes each source from musicList
            // during the loop.
            foreach (AudioSource source in new List<AudioSource>(musicList))
                Stop(source, fadeDuration, true);
        }

        /// <summary>
        /// Every current music source is stopped and destroyed, and a new looping source is created
        /// for the named clip.
        /// </summary>
        public AudioSource playMusic(string name, float fadeDuration = 0, bool crossfade = false)
        {
            // The count is read before stopMusic, because a zero-length stop empties musicList
            // straight away.
            bool hasPrimaryMusic = musicList.Count > 0;
            stopMusic(fadeDuration);

            AudioSource source = GetSource(name).SetMusic();

            Action play = () => { PlayLoop(source, fadeDuration); };

            // The new track starts at once for a crossfade or when nothing was playing; otherwise
            // Sequencer.Invoke is given the play action with fadeDuration, so the old track's
            // fade-out can finish first.
            if (crossfade || !hasPrimaryMusic)
                play();
            else
                Sequencer.Invoke(play, fadeDuration);
            return source;
        }

        public AudioSource PlayLoop(AudioSource source, float fadeDuration = 0)
        {
            Play(source, fadeDuration).SetLoop(true);
            return source;
        }

        public AudioSource PlayOnce(AudioSource source, float fadeDuration = 0)
        {
            Play(source, fadeDuration);
            // The watcher is added without cancelling the fade-in that Play may have just started.
            FadeOutOnFinished(source, fadeDuration, true);
            return source;
        }

        /// <summary>
        /// A null source returns null, so chained calls such as SetLoop on a failed lookup do
        /// nothing.
        /// </summary>
        public AudioSource Play(AudioSource source, float fadeDuration = 0)
        {
            if (source == null) return null;
            source.Play();
            if (fadeDuration > 0)
            {
                // With a fade, playback starts silent and FadeIn raises the volume to
                // VolumeForSource's value.
                source.volume = 0;
                FadeIn(source, fadeDuration, null);
            }
            else
                source.volume = VolumeForSource(source);
            return source;
        }

        #endregion

        public AudioClip GetClip(string name)
        {
            if (!string.IsNullOrEmpty(name) && dictionary_clips.ContainsKey(name))
                return dictionary_clips[name];
            return null;
        }

        public AudioData GetData(string name)
        {
            if (!string.IsNullOrEmpty(name) && dictionary_clip_settings.ContainsKey(name))
                return dictionary_clip_settings[name];
            return null;
        }

        public AudioData GetSetting(AudioSource source)
        {
            if (source == null) return null;
            if (!dictionary_source_settings.ContainsKey(source))
                dictionary_source_settings[source] = new AudioData();
            return dictionary_source_settings[source];
        }

        #region Source Handling
        
        /// <summary>
        /// Builds a fresh child GameObject named after the clip and places it under this object
        /// with ReparentAndReset.
        /// </summary>
        AudioSource GetSource(AudioClip clip)
        {
            if (clip == null) return null;
            string name = clip.name;
            var setting = GetData(name);

            if (!dictionary_sources.ContainsKey(name))
                dictionary_sources[name] = new List<AudioSource>();
            List<AudioSource> sources = dictionary_sources[name];

            AudioSource source = new GameObject(name).AddComponent<AudioSource>();
            source.transform.ReparentAndReset(transform);
            source.clip = clip;
            // SetSound registers the source in soundList before the settings below apply;
            // playMusic moves its sources to musicList.
            source.SetSound();
            source.playOnAwake = false;
            sources.Add(source);

            // When the clip has a settings entry, its pitch replaces the source's pitch and its
            // volume multiplies the volume that SetSound already set.
            if (setting != null)
            {
                source.pitch = setting.pitch;
                source.volume *= setting.volume;
            }
            return source;
        }

        AudioSource GetSource(string name)
        {
            var data = GetData(name);
            // A settings entry's clip takes precedence over a clip with the same name in the clips
            // list.
            var clip = data != null ? data.clip : GetClip(name);
            if (clip == null)
            {
                Debug.LogError("Invalid Clip: " + name);
                return null;
            }

            return GetSource(clip);
        }

        /// <summary>
        /// Coroutines are stopped first so no fade keeps touching a source whose GameObject is
        /// being destroyed.
        /// </summary>
        void RemoveSource(AudioSource source)
        {
            StopCoroutines(source);

            RemoveSourceReference(source);
            soundList.Remove(source);
            musicList.Remove(source);
            Destroy(source.gameObject);
        }

        void RemoveSourceReference(AudioSource source)
        {
            if (source == null) return;
            dictionary_sources[source.clip.name].Remove(source);
        }

        #endregion
        #region Fade

        /// <summary>
        /// The reference is dropped before the watch begins, so the source is no longer listed
        /// under its clip name while it finishes.
        /// </summary>
        void FadeOutOnFinished(AudioSource source, float fadeDuration, bool destroy)
        {
            if (destroy) RemoveSourceReference(source);
            RunCoroutine(source, fadeOutOnFinished(source, fadeDuration, destroy), false);
        }

        /// <summary>
        /// By default the source's earlier coroutines are cancelled, so a new fade replaces a
        /// running one instead of competing with it.
        /// </summary>
        void RunCoroutine(AudioSource source, IEnumerator routine, bool stopCoroutines = true)
        {
            if (source == null) return;
            if (stopCoroutines)
                StopCoroutines(source);
            Coroutine coroutine = StartCoroutine(routine);

            if (!dictionary_source_coroutines.ContainsKey(source))
                dictionary_source_coroutines[source] = new List<Coroutine>();
            dictionary_source_coroutines[source].Add(coroutine);
        }

        void StopCoroutines(AudioSource source)
        {
            if (dictionary_source_coroutines.ContainsKey(source))
            {
                foreach (Coroutine coroutine in dictionary_source_coroutines[source])
                    StopCoroutine(coroutine);
                dictionary_source_coroutines.Remove(source);
            }
        }


        #endregion
        #region Coroutines

        /// <summary>
        /// Polls every 0.05 s. It first waits until the source is playing with time past 0, then
        /// ends the wait when playback stops, wraps back to 0, or comes within fadeDuration of the
        /// clip's end. For example, with a 3 s clip and a 0.5 s fade, the fade starts once time
        /// reaches 2.5 s.
        /// </summary>
        IEnumerator fadeOutOnFinished(AudioSource source, float fadeDuration, bool destroy)
        {
            bool started = false;
            while (source != null)
            {
                if (!started) // Wait for initial play
                    started = source.isPlaying && source.time > 0;
                else
                {
                    if (!source.isPlaying)
                        break;
                    if (source.time == 0)
                        break;
                    if (source.time >= source.clip.length - fadeDuration)
                        break;
                }
                yield return CoroutineManager.Wait(0.05f);
            }
            // If the source is gone by now, fadeTo skips the volume change.
            yield return fadeTo(source, 0, fadeDuration);
            if (destroy) RemoveSource(source);
        }

        public void FadeIn(AudioSource source, float fadeDuration, Action onFinished)
        {
            RunCoroutine(source, fadeTo(source, VolumeForSource(source), fadeDuration, onFinished));
        }

        public void FadeOut(AudioSource source, float fadeDuration, Action onFinished)
        {
            RunCoroutine(source, fadeTo(source, 0, fadeDuration, onFinished));
        }

        /// <summary>
        /// Changes the volume in fixed 0.05 s steps and then snaps it to the target, so rounding in
        /// the steps never leaves the volume off the target.
        /// </summary>
        IEnumerator fadeTo(AudioSource source, float targetVolume, float fadeDuration, Action onFinished = null)
        {
            if(source != null)
            {
                if (fadeDuration > 0)
                {
                    float dt = 0.05f;
                    float time = fadeDuration;
                    // For example, fading from 0 to 0.8 over 1 s gives a step of 0.8 × 0.05 / 1 =
                    // 0.04, applied about 20 times.
                    float rate = (targetVolume - source.volume) * dt / fadeDuration;

                    while (time > 0)
                    {
                        if (source == null) break;
                        time -= dt;
                        source.volume += rate;
                        yield return CoroutineManager.Wait(dt);
                    }
                }

                if (source != null)
                    source.volume = targetVolume;
            }

            // onFinished runs even when the source is null, so Stop's callback still executes
            // after the source has been destroyed.
            if (onFinished != null)
                onFinished();
            yield return null;
        }

        #endregion

        #region Volume
        /// <summary>
        /// The clip-setting volume and the per-source override multiply together, and each counts
        /// as 1 when absent.
        /// </summary>
        float VolumeData(AudioSource source)
        {
            float volume = 1;
            string key = source.clip.name;
            if (dictionary_clip_settings.ContainsKey(key))
                volume *= dictionary_clip_settings[key].volume;
            if (dictionary_source_settings.ContainsKey(source))
                volume *= dictionary_source_settings[source].volume;
            return volume;
        }
        /// <summary>
        /// For example, a clip setting of 0.5, an override of 0.8 and a sound volume of 1 give 0.4,
        /// and results outside 0 to 1 are clamped.
        /// </summary>
        public float VolumeForSource(AudioSource source)
        {
            return Mathf.Clamp01(
                VolumeData(source) *
                (IsMusicSource(source) ? MusicVolume : SoundVolume)
                );
        }

        /// <summary>
        /// Membership of musicList alone decides the category, so the result depends on whether
        /// SetMusic was called before the volume is read.
        /// </summary>
        bool IsMusicSource(AudioSource source)
        {
            return musicList.Contains(source);
        }

        #endregion
    }
}
