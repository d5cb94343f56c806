/*
 * Attaches AudioPlay click sounds to UI buttons. In the editor, outside play mode, OnDrawGizmos
 * rebuilds both button lists from every Canvas, and buttons whose name contains "back" go into the
 * second list as well. SetAudio then sets each listed button's AudioPlay key to a clip's name and
 * records the component in audioPlayers, and RemoveAudio destroys the recorded components.
 */
using System.Collections.Generic;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

public class AudioButtonSoundSetter : MonoBehaviour
{
    [SerializeField]
    AudioClip clip;
    [SerializeField]
    AudioClip clipBack;

    [SerializeField]
    List<Button> buttons = new List<Button>();
    [SerializeField]
    List<Button> backButtons = new List<Button>();

    [SerializeField]
    List<AudioPlay> audioPlayers = new List<AudioPlay>();

    #region Init

    void OnDrawGizmos()
    {
        // The lists are rebuilt only while not playing, so at runtime the serialised lists stay as
        // they were last gathered.
        if (!Application.isPlaying)
        {
            buttons.Clear();
            backButtons.Clear();
            Canvas[] canvases = FindObjectsOfType<Canvas>();
            foreach (Canvas c in canvases)
            {
                // The search starts from each canvas's direct children and includes inactive
                // objects, so buttons on hidden panels are collected too.
                foreach (Transform t in c.transform.GetChildren())
                {
                    foreach (Button b in t.GetComponentsInChildren<Button>(true))
                    {
                        buttons.AddDistinct(b);
                        // The match ignores case, and a back button stays in buttons as well.
                        if (b.name.ToLower().Contains("back"))
                        {
                            backButtons.AddDistinct(b);
                        }
                    }
                }
            }
        }
    }

    #endregion
    #region Button Init

    public void SetAudio()
    {
        audioPlayers.RemoveDestroyedObjects();

        if (clip != null)
            foreach (Button btn in buttons)
            {
                AudioPlay audio = btn.gameObject.GetOrAddComponent<AudioPlay>();
                audio.key = clip.name;
                audioPlayers.AddDistinct(audio);
            }

        // Back buttons are handled after all buttons, so when both clips are set, the key a back
        // button keeps is clipBack's name.
        if (clipBack != null)
            foreach (Button btn in backButtons)
            {
                AudioPlay audio = btn.gameObject.GetOrAddComponent<AudioPlay>();
                audio.key = clipBack.name;
                audioPlayers.AddDistinct(audio);
            }
    }

    public void RemoveAudio()
    {
        audioPlayers.RemoveDestroyedObjects();
        foreach (AudioPlay play in audioPlayers)
            Destroy(play);
        audioPlayers.Clear();
    }

    #endregion

}
