/*
 * Serializable display and cap settings for one currency: icon, cap base, cap maximum and tint.
 */
using UnityEngine;

[System.Serializable]
public class CurrencySetting
{
    public Sprite Icon;
    public float CapBase;
    public float CapMax;
    public Color Color = Color.white;
}
