/*
 * Builds and lays out a row of swiping enemies in the editor.
 */
using System.Collections.Generic;
using SYLELIX;
using UnityEngine;

public class E_Swipe_Formation : MonoBehaviour
{
    public bool reverse;
    public BR.HandDirection direction;

    [SerializeField, HideInInspector] public List<E_Swipe> enemies = new List<E_Swipe>(); 

    private float gap = 0.125f;
    public int count = 1;

    /// <summary>
    /// First matches the E_Swipe child count to count. Extra entries are destroyed from the end of
    /// the list. Missing ones are created from the Enemy/BaseEnemy resource, given an E_Swipe,
    /// reparented here, and named by their position in the list. Every enemy then has reverse and
    /// placement set.
    /// </summary>
    public void Calibrate()
    {
        var original = Resources.Load<BR_Enemy>("Enemy/BaseEnemy");
        enemies = new List<E_Swipe>(GetComponentsInChildren<E_Swipe>());

        // Spawn and Destroy
        if(enemies.Count != count)
        {
            while(enemies.Count > count)
            {
                DestroyImmediate(enemies.RemoveLast().gameObject);
            }

            while(enemies.Count < count)
            {
                var enemy = Instantiate<BR_Enemy>(original);
                enemies.Add(enemy.gameObject.AddComponent<E_Swipe>());
                Util.ReparentAndReset(enemy.transform, transform);
                enemy.name = enemies.Count.ToString();
            }          
        }

        // Arrange
        for(int i = 0; i < enemies.Count; i++)
        {
            var enemy = enemies[i];
            enemy.reverse = reverse;
            switch(direction)
            {
                case BR.HandDirection.Horizontal:
                    
                    // Horizontal line: enemies start from the left edge (the right when reversed),
                    // gap times WIDTH apart. Each swipe is shortened by (count−1) times gap. With
                    // count 3, the starts are −0.5, −0.375 and −0.25 of WIDTH, and amount is 0.75.
                    float xPos = (-E_Behaviour.WIDTH / 2 + i * gap * E_Behaviour.WIDTH) * (reverse ? -1 : 1);
                    enemy.transform.localPosition = new Vector3(xPos, 0, 0);
                    enemy.amount = 1 - (count - 1) * gap;
                    break;

                case BR.HandDirection.Vertical:

                    float x = -E_Behaviour.WIDTH / 2 * (reverse ? -1 : 1);
                    // Vertical stack centred on y 0, all at the same edge x. With count 3, y is
                    // 0.125, 0 and −0.125 times WIDTH.
                    float y = (count / 2.0f - (i + 0.5f)) * gap * E_Behaviour.WIDTH;
                    enemy.transform.localPosition = new Vector3(x, y, 0);
                    enemy.amount = 1;
                    break;
            }
        }
    }

    /// <summary>
    /// Recalibrates on every gizmo draw while not playing, so inspector edits show at once.
    /// </summary>
    private void OnDrawGizmos()
    {
        if(!Application.isPlaying)
        {
            Calibrate();
        }
    }
}
