/*
 * Holds per-stage settings, plus a singleton asset with the shared sprite and colour tables.
 * DefaultSetup makes sure there is one StageConfig for each grass sprite and assigns its grass.
 * GetColor maps a StageColor value onto the Colors array.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLELIX;

[System.Serializable]
public class StageConfig {
    public SectionMechanic Mechanic;
    public StageColor Color;
    public Sprite Grass;
    public Sprite Food;
    public GameObject Effects;
    public bool GhostEffectEnabled = false;
    public bool FogEnabled;
    public Color FogColor;
    public List<string> FirstTimeCostumeRewards = new List<string>();
}

public class BRStageConfig : SingletonSO<BRStageConfig> 
{
    public Sprite[] GrassSprites;
    public Sprite[] FoodSprites;
    public Sprite[] BlockerSprites;
    public Sprite[] HandSprites;

    public Color[] Colors;

    public List<StageConfig> StageConfigs = new List<StageConfig>();

    public void DefaultSetup()
    {
        for (int i = 0; i < GrassSprites.Length; i++) {

            // The loop counts up from 0, so an appended entry lands at index i. Entries beyond the
            // number of grass sprites are left as they are.
            if (!StageConfigs.HasIndex(i)) {
                StageConfigs.Add(new StageConfig());
            }

            StageConfigs[i].Grass = GrassSprites[i];
        }
    }
}

public static class BRStageUtil {
    public static Color GetColor(this StageColor c) {
        // The enum's integer value indexes Colors directly, so the array order must match the
        // enum, or the call goes out of range.
        return BRStageConfig.Instance.Colors[(int)c];
    }
}
