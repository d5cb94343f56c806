/*
 * Lays out a pair of E_Punch children in edit mode. The two are placed symmetrically about the
 * parent and each gets a reach matching half the spread.
 */
using UnityEngine;

public class E_Punch_Duo : MonoBehaviour
{
    private E_Punch[] enemies;
    public float width = 1;

    private void OnDrawGizmos()
    {
        if(!Application.isPlaying)
        {
            enemies = GetComponentsInChildren<E_Punch>();

            // Only exactly two children are handled: they go to ±WIDTH/2 times width, and each
            // gets m_amount of width/2. With width 1, they sit at ±WIDTH/2 with m_amount 0.5.
            if(enemies.Length == 2)
            {
                var enemyL = enemies[0];
                var enemyR = enemies[1];

                enemyL.transform.localPosition = new Vector3(-E_Behaviour.WIDTH / 2 * width, 0, 0);
                enemyR.transform.localPosition = new Vector3(E_Behaviour.WIDTH / 2 * width, 0, 0);
                enemyL.m_amount = enemyR.m_amount = width / 2;
            }
        }
    }
}
