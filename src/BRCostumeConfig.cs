/*
 * Builds the costume list from the skins in the player's Spine skeleton, pairing each skin with a
 * sprite from Resources/COSTUMES by a normalised name. It then gives store product ids to regular
 * and league costumes. Sprites with "_BRL_" in their name count as league. The finished list is
 * sorted, the RED skin is handed to SetAsFirst, and the asset is saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SYLELIX;
using BR;

public class BRCostumeConfig : SingletonSO<BRCostumeConfig> 
{
    public List<CostumeItem> costumeItems = new List<CostumeItem>();
    public Spine.Unity.SkeletonDataAsset PlayerSpine;

    public void DefaultSetup ()
	{
        costumeItems.Clear();
        var sprites = Resources.LoadAll<Sprite>("COSTUMES").ToList();
        var sprite_names = sprites.Select(o => o.name).ToList();
        // PlayerSpine must be assigned before DefaultSetup runs, or this line throws.
        var skin_names = PlayerSpine.GetSkeletonData(true).Skins.Select(o => o.Name).ToList();

        var league_skins = sprite_names.Where(o => o.Contains("_BRL_")).ToList();
        var regular_skins = sprite_names.Where(o => !league_skins.Contains(o)).ToList();

        skin_names.ForEach(skin_name =>
        {
            // Find returns the first sprite whose cleaned name equals the cleaned skin name, so a
            // later sprite with a duplicate cleaned name never gets used.
            var sprite = sprites.Find(o => Clean(o.name) == Clean(skin_name));
            if (sprite != null) {
                var skin = Clean(skin_name);
                    var costume = new CostumeItem();
                    costume.sprite = sprite;
                    costume.m_skinName = skin_name;
                    costume.m_title = skin_name;
                    costume.consumable = false;
                    costumeItems.Add(costume);                
        } else {
                Debug.LogError("Player Sprite Not Found: " + skin_name);
            }
        });


        var index2 = 0;
        var index3 = 0;

        //Create product ids for each regular costume
        for (var i = 0; i < regular_skins.Count; i++) {
            var name = regular_skins[i];
            var costume = costumeItems.Find(o => Clean(o.skinName) == Clean(name));
            if (costume != null) {
                costume.productId = "skin_" + (index2 + 1);
                costume.value = 1;
                index2++;
            }
        }

        //Create product ids for each league costume
        for (var i = 0; i < league_skins.Count; i++) {
            var name = league_skins[i];
            var costume = costumeItems.Find(o => Clean(o.skinName) == Clean(name));
            if (costume != null) {
                costume.productId = "skin_brl_" + (index3 + 1);
                costume.value = 2;
                index3++;
            }
        }

        // This is the reverse check: it logs every costume sprite that no skin claimed.
        sprites.ForEach(sprite =>
        {
            if (costumeItems.Find(item => item.sprite == sprite) == null) {
                Debug.LogError("Player Skin Not Found: " + sprite.name);
            }
        });
        SortSkins();
        Save();
    }
	void SortSkins() {
        // The name sort runs first, and then the item whose skinName is exactly "RED" goes to
        // SetAsFirst. If no such item exists, Find passes null.
        costumeItems = costumeItems.OrderBy(o => o.sprite.name).ToList();
        costumeItems.SetAsFirst(costumeItems.Find(o => o.skinName == "RED"));
    }

    /// <summary>
    /// Removes "_BRL_", turns underscores into spaces, strips everything except letters, digits and
    /// spaces, then trims. For example, "BIG_RED!" becomes "BIG RED". Case is kept, so matches stay
    /// case-sensitive.
    /// </summary>
    string Clean (string name) {
        return System.Text.RegularExpressions.Regex.Replace(name.Replace("_BRL_", string.Empty).Replace("_", " "), "[^a-zA-Z0-9 ]", string.Empty).Trim();
    }
	
}
