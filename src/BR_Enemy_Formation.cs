/*
 * Keeps the child BR_Enemy list of this object and assigns sprites to it in the editor: each gizmo
 * pass outside play mode re-collects the enemies, then gives every enemy the shared sprite if one
 * is set, or else each listed sprite to the enemy at the same index.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SYLELIX;


public class BR_Enemy_Formation : MonoBehaviour
{
    [SerializeField, HideInInspector]
    public BR_Enemy[] enemies;
    [SerializeField, HideInInspector]
    public Sprite spriteAll;
    [SerializeField, HideInInspector]
    public List<Sprite> sprites = new List<Sprite>();

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Calibrate();
        }
    }

    private void CalibrateSprites()
    {
        if (spriteAll != null)
        {
            foreach (var enemy in enemies)
            {
                enemy.SetSprite(spriteAll);
            }
        }
        else
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                // Indexes past the end of the list, and null entries, leave that enemy's sprite
                // unchanged.
                if (sprites.HasIndex(i) && sprites[i] != null)
                {
                    enemies[i].SetSprite(sprites[i]);
                }
            }
        }
    }

    public void Calibrate()
    {
        enemies = GetComponentsInChildren<BR_Enemy>();
        CalibrateSprites();
    }
}
