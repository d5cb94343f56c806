/*
 * Starts the crowd sound on Awake, cycles through the music clips at random, and can muffle the
 * audio with low-pass filters. The crowd sound gets a filter only when config allows it. Update
 * counts down to the next track. While the muffle value differs from its target, Update eases a
 * shared value between 0 and 1 and applies it to every filter. PlayMusic fades out the current
 * source, waits, then starts the new clip and gives that source its own filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SYLELIX;

public class BR_MusicController : MonoBehaviour
{
    public BR_MusicController()
    {
    }
    public void SetMuffled(bool isMuffled)
    {
        this.m_isMuffled = isMuffled;
    }

    /// <summary>
    /// A value of 0 gives a 5000 Hz cutoff and resonance 1, and a value of 1 gives LPFCutoff and
    /// LPFResonance. With the defaults, 0.5 gives 750 + 0.5 × 4250 = 2875 Hz.
    /// </summary>
    private void SetMuffled(AudioLowPassFilter filter, float value)
    {
        filter.cutoffFrequency = this.LPFCutoff + (1f - value) * (5000f - this.LPFCutoff);
        filter.lowpassResonanceQ = this.LPFResonance + (1f - value) * (1f - this.LPFResonance);
    }

    private void Awake()
    {
        AudioSource source = Audio.Play("CROWED CHEER", this.musicFadeDuration, true);
        if (SingletonSO<BRConfig>.Instance.crowdNoiseMufflingEnabled)
        {
            this.AddFilter(source);
        }
    }

    private void Update()
    {
        this.m_counter -= Time.deltaTime;
        if (this.m_counter <= 0f)
        {
            this.PlayMusic();
        }
        // Runs only while moving toward the target. m_muffleTime steps linearly over
        // muffleDuration, and the eased value drives the filters.
        if ((this.m_isMuffled && this.m_muffleValue < 1f) || (!this.m_isMuffled && this.m_muffleValue > 0f))
        {
            float step = Time.deltaTime / this.muffleDuration;
            this.m_muffleTime = Mathf.Clamp01((!this.m_isMuffled) ? (this.m_muffleTime - step) : (this.m_muffleTime + step));
            this.m_muffleValue = Easings.QuadraticEaseInOut(this.m_muffleTime);
            this.filters.RemoveDestroyedObjects<AudioLowPassFilter>();
            foreach (AudioLowPassFilter audioLowPassFilter in this.filters)
            {
                this.SetMuffled(audioLowPassFilter, this.m_muffleValue);
            }
        }
    }

    public void RestartMusic()
    {
        if (this.m_source != null)
        {
            this.m_source.Restart();
        }
    }

    public void PlayMusic()
    {
        if (this.clips.Length == 0)
        {
            return;
        }
        AudioClip audioClip = this.clips.GetRandom<AudioClip>();
        // Rerolls until the pick differs from the last clip, unless there is only one clip.
        while (this.clips.Length > 1 && this.m_clip != null && this.m_clip == audioClip)
        {
            audioClip = this.clips.GetRandom<AudioClip>();
        }
        this.m_clip = audioClip;
        this.m_counter = this.m_clip.length + this.musicNextTrackWaitDuration;
        float delay = 0f;
        if (this.m_source != null)
        {
            this.m_source.StopFadeOut(this.musicFadeDuration, true);
            // The new clip starts only after the old one has faded and the gap has passed. With
            // nothing playing yet, it starts at once.
            delay = this.musicFadeDuration + this.musicNextTrackWaitDuration;
        }
        Sequencer.Sequence().Wait(delay).Append(delegate ()
        {
            this.m_source = AudioUtil.PlayFadeInOut(SYLELIX.Audio.Get(audioClip.name).SetMusic(), this.musicFadeDuration);
            this.AddFilter(this.m_source);
        }, 0f);
    }

    private void AddFilter(AudioSource source)
    {
        // New filters start at the current muffle value, so a source added mid-fade matches the
        // others.
        AudioLowPassFilter audioLowPassFilter = source.gameObject.AddComponent<AudioLowPassFilter>();
        this.filters.Add(audioLowPassFilter);
        this.SetMuffled(audioLowPassFilter, this.m_muffleValue);
    }

    [SerializeField]
    private AudioClip[] clips;

    private float m_counter;

    private float m_muffleTime;

    private float m_muffleValue;

    private bool m_isMuffled;

    private AudioClip m_clip;

    private AudioSource m_source;

    [SerializeField]
    private float musicFadeDuration = 1f;

    [SerializeField]
    private float musicNextTrackWaitDuration = 1f;

    [SerializeField]
    private float muffleDuration = 0.3f;

    [SerializeField]
    private float LPFCutoff = 750f;

    [SerializeField]
    private float LPFResonance = 1f;

    private List<AudioLowPassFilter> filters = new List<AudioLowPassFilter>();
}
