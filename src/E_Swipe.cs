/*
 * Swipes once across and back along one axis. It moves by WIDTH times amount for horizontal or
 * HEIGHT times amount for vertical, waits one unit, then returns by the same distance. Speed is
 * fixed at 300 with a quadratic in-out ease, and reverse flips both legs.
 */
using DG.Tweening;
using UnityEngine;

public class E_Swipe : E_Behaviour
{
    public bool reverse;
    public BR.HandDirection direction;
    public float amount = 1.0f;

    protected override void InitializeMovement()
    {
        int speed = 300;

        Begin(0, false);

        if(direction == BR.HandDirection.Horizontal)
        {
            MoveByX(WIDTH * amount * (reverse ? -1 : 1), speed, Ease.InOutQuad, true);
        }
        else
        {
            MoveByY(HEIGHT * amount * (reverse ? -1 : 1), speed, Ease.InOutQuad, true);
        }

        Wait(1);

        if(direction == BR.HandDirection.Horizontal)
        {
            MoveByX(-WIDTH * amount * (reverse ? -1 : 1), speed, Ease.InOutQuad, true);
        }
        else
        {
            MoveByY(-HEIGHT * amount * (reverse ? -1 : 1), speed, Ease.InOutQuad, true);
        }

        End();
    }
}
