/*
 * Traces a rectangle: a vertical leg of HEIGHT times heightAmount, then a horizontal leg of WIDTH
 * times widthAmount, then both legs reversed, ending where it began. An enemy right of world x 0
 * goes down and left first; any other goes up and right first.
 */
using DG.Tweening;
using UnityEngine;

public class E_Perimeter : E_Behaviour
{
    public float heightAmount = 1.0f;
    public float widthAmount = 1.0f;

    protected override void InitializeMovement()
    {
        bool xAxisPositive = this.transform.position.x > 0.0f;

        Begin(0, true);
        MoveByY(HEIGHT * (xAxisPositive ? -1 : 1) * heightAmount, 300, Ease.Linear, true);
        MoveByX(WIDTH * (xAxisPositive ? -1 : 1) * widthAmount, 300, Ease.Linear, true);

        MoveByY(-HEIGHT * (xAxisPositive ? -1 : 1) * heightAmount, 300, Ease.Linear, true);
        MoveByX(-WIDTH * (xAxisPositive ? -1 : 1) * widthAmount, 300, Ease.Linear, true);
    }
}
