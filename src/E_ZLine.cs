/*
 * Moves in a Z shape from whichever side of world x 0 it starts on. It goes half of WIDTH times
 * widthAmount across, HEIGHT times heightAmount vertically, then the other half across. End is
 * then called, and the same path is retraced backwards, followed by another End. Speed is fixed at
 * 300 with linear easing.
 */
using DG.Tweening;
using UnityEngine;

public class E_ZLine : E_Behaviour
{
    public float heightAmount = 1.0f;
    public float widthAmount = 1.0f;

    protected override void InitializeMovement()
    {
        bool xAxisPositive = this.transform.position.x > 0.0f;

        int speed = 300;

        Begin(0, false);

        MoveByX(WIDTH / 2 * (xAxisPositive ? -1 : 1) * widthAmount, speed, Ease.Linear, true);
        MoveByY(HEIGHT * (xAxisPositive ? -1 : 1) * heightAmount, speed, Ease.Linear, true);
        MoveByX(WIDTH / 2 * (xAxisPositive ? -1 : 1) * widthAmount, speed, Ease.Linear, true);

        End();

        MoveByX(-WIDTH / 2 * (xAxisPositive ? -1 : 1) * widthAmount, speed, Ease.Linear, true);
        MoveByY(-HEIGHT * (xAxisPositive ? -1 : 1) * heightAmount, speed, Ease.Linear, true);
        MoveByX(-WIDTH / 2 * (xAxisPositive ? -1 : 1) * widthAmount, speed, Ease.Linear, true);

        End();
    }
}
