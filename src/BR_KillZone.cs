/*
 * Ends the game when a collider tagged Player enters this trigger, and plays the hit sound only if
 * GameOver returns true.
 */
using UnityEngine;
using SYLELIX;

public class BR_KillZone : MonoBehaviour
{
    public BR_KillZone()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (SingletonMono<App>.Instance.GameOver(gameObject, null))
            {
                SYLELIX.Audio.Play("HIT OBSTACLE", 0f, false);
            }
        }
    }
}
