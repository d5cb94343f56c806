/*
 * After a shake, slams sideways across the lane and shakes the camera.
 */
using DG.Tweening;
using Spine.Unity;
using SYLELIX;
using UnityEngine;

public class E_BlockPusher : E_Behaviour
{
    float length = 460f;

    protected override void InitializeMovement()
    {
        Vector3 size = GetComponentInChildren<BoxCollider>().size;
        int speed = 700;

        Begin(0.3f);
        ShakeX(amount: 1f);

        bool isRight = transform.position.x > 0;

        // The offset lands it at length minus half the collider width, on the side opposite its
        // start. Starting at x=300 with width 100, it moves -410 - 300 = -710.
        MoveByX((length - size.x / 2) * (isRight ? -1 : 1) - transform.position.x, speed, Ease.InExpo);
        ScreenShake(2f);
        Wait(1000);
    }
}
