/*
 * Runs a punch, in order: a start delay, a 0.3 horizontal shake, a fast InExpo thrust along the
 * chosen axis at the configured enemy punch speed, a screen shake, a one-unit wait, then a linear
 * retract at speed 75 over the same distance. The BoxCollider must exist on this object, because
 * its width shortens the reach.
 */
using DG.Tweening;
using SYLELIX;
using UnityEngine;

public class E_Punch : E_Behaviour
{
    public BR.HandDirection direction;
    public bool reverse;

    public float m_amount = 0.5f;
    private BoxCollider m_BoxCollider;

    protected override void InitializeMovement()
    {
        m_BoxCollider = this.GetComponent<BoxCollider>();

        float punchSpeed = SYLELIX.SingletonSO<BRConfig>.Instance.enemyPunchSpeed;

        Begin(0.3f, false);

        // Reach is WIDTH times m_amount, minus half the collider width, minus a fixed 12.5;
        // reverse flips the sign. With m_amount 0.5 and a collider 25 wide, the distance is
        // WIDTH/2 minus 25.
        float distance = (WIDTH * m_amount - m_BoxCollider.size.x / 2 - 12.5f) * (reverse ? -1 : 1);

        ShakeX(1, 0.30f);

        if(direction == BR.HandDirection.Horizontal)
        {
            MoveByX(distance, punchSpeed, Ease.InExpo, true);
        }
        else
        {
            MoveByY(distance, punchSpeed, Ease.InExpo, true);
        }

        ScreenShake(0.25f);
        
        Wait(1);

        if(direction == BR.HandDirection.Horizontal)
        {
            MoveByX(-distance, 75, Ease.Linear, true);
        }
        else
        {
            MoveByY(-distance, 75, Ease.Linear, true);
        }

        End();
    }
}
