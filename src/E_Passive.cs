/*
 * Moves up by 50 times amount, then back down by the same distance, both with a quadratic in-out
 * ease; reverse makes the first leg go downward.
 */
using DG.Tweening;
using UnityEngine;

public class E_Passive : E_Behaviour
{
    [SerializeField] private float amount;
    [SerializeField] private bool reverse;

    protected override void InitializeMovement()
    {
        MoveByY(50 * amount * (reverse ? -1 : 1), 25, Ease.InOutQuad, true);
        MoveByY(-50 * amount * (reverse ? -1 : 1), 25, Ease.InOutQuad, true);
    }
}
