/*
 * Settings view where two toggles mirror the sound and music mute states, each button flips a
 * state and plays a feedback sound, and four objects get App link actions in Awake.
 */
using SYLELIX;
using UnityEngine;

public class UISettings : UIView
{
    [SerializeField]
    private B_Toggle toggle_sound;

    [SerializeField]
    private B_Toggle toggle_music;

    [SerializeField]
    GameObject design;
    [SerializeField]
    GameObject dev;
    [SerializeField]
    GameObject link;
    [SerializeField]
    GameObject fb;
	
    void OnEnable()
    {
        Calibrate();
    }

    void Calibrate()
    {
        toggle_music.SetState(!Audio.MusicMuted);
        toggle_sound.SetState(!Audio.SoundMuted);
    }

    public void ButtonBack()
    {
        UI.Back();
    }

    public void ButtonSound()
    {
        // Read before toggling, so a sound that was muted and is now on plays BUTTON, while one
        // just muted plays BACK BUTTON.
        var wasMuted = Audio.SoundMuted;
        Audio.ToggleSound();
        // Refresh both toggles so they match the new state.
        Calibrate();
        if (wasMuted)
        {
            Audio.Play("BUTTON");
        }
        else
        {
            Audio.Play("BACK BUTTON");
        }
    }

    public void ButtonMusic()
    {
        var wasMuted = Audio.MusicMuted;
        Audio.ToggleMusic();
        Calibrate();
        if (wasMuted)
        {
            Audio.Play("BUTTON");
        }
        else
        {
            Audio.Play("BACK BUTTON");
        }
    }

	void Awake()
	{
        ClickHandler.Set(design, () => App.ShowBumRun());
        ClickHandler.Set(dev, () => App.ShowObdaTia());
        ClickHandler.Set(link, () => App.ShowBumRun());
        ClickHandler.Set(fb, () => App.ShowFacebook());
	}
}
