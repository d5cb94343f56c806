/*
 * For each listed font, gets or adds a child Text named after the font. The Text uses that font,
 * shows its name and is fully transparent, so nothing is seen.
 */
using System.Collections.Generic;
using SYLELIX;
using UnityEngine;
using UnityEngine.UI;

public class FontLoader : MonoBehaviour {
    public List<Font> Fonts = new List<Font>();

    void Start ()
    {
        foreach(Font font in this.Fonts)
        {
            Text text = this.gameObject.GetOrAddComponentAsChild<Text>(font.name);
            text.font = font;
            text.text = font.name;
            text.color = Color.clear;
        }
    }
}
