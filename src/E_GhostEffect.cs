/*
 * Queues three pulses between alpha 0.45 and 0.15. The first pulse uses 0.7s steps and the others
 * 0.1s. Because fades do not block the sequence, their timing comes from the accumulated delays,
 * and the final Wait of 1.8s holds the sequence until they finish.
 */
using UnityEngine;
using SYLELIX;
using Spine.Unity;

public class E_GhostEffect : E_Behaviour
{
    protected override void InitializeMovement()
    {
        float wait = 0f;
        for (int i = 0; i < 3; i++)
        {
            float t = 0.1f * (i == 0 ? 7f : 1);
            Fade(t, 0.45f, wait);
            wait += t;
            Fade(t, 0.15f, wait);
            wait += t;
        }

        Wait(wait);
    }
}
