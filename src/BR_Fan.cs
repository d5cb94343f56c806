/*
 * Randomizes one front-facing fan when it wakes, while the hop animation comes from
 * BR_Fan_Base.Start. About a quarter of fans remove themselves. The rest pick a random fan sprite,
 * show the hand only sometimes, and mirror the hand to the right side half the time.
 */
using UnityEngine;
using DG.Tweening;
using System;
using SYLELIX;


public class BR_Fan : BR_Fan_Base
{
    [SerializeField]
    public SpriteRenderer hand;

    void Awake()
    {
        // A roll above 0.75 destroys the fan, so roughly 25% are removed; the return skips setting
        // up an object that is being destroyed.
        if (UnityEngine.Random.Range(0f, 1f) > 0.75f)
        {
            Destroy(gameObject);
            return;
        }

        fan.sprite = SingletonSO<BRConfig>.Instance.sprite_fans.GetRandom();
        // The hand stays visible only on a roll of 0.15 or less, about 15% of fans, but it still
        // gets a sprite below.
        if (UnityEngine.Random.Range(0f, 1f) > 0.15f)
        {
            hand.gameObject.SetActive(false);
        }
        if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            // Mirroring negates both the x position and the z rotation, so a hand at x 20 rotated
            // 30 ends up at x -20 rotated -30.
            var pos = hand.transform.localPosition;
            pos.x *= -1;
            hand.transform.localPosition = pos;
            hand.sprite = SingletonSO<BRConfig>.Instance.sprite_hands_right.GetRandom();
            var rot = hand.transform.localEulerAngles;
            rot.z *= -1;
            hand.transform.localEulerAngles = rot;
        }
        else
        {
            hand.sprite = SingletonSO<BRConfig>.Instance.sprite_hands_left.GetRandom();
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            // The references are looked up again by child name on each editor gizmo pass, and this
            // fails if a Hand or Fan child is missing.
            hand = transform.Find("Hand").GetComponent<SpriteRenderer>();
            fan = transform.Find("Fan").GetComponent<SpriteRenderer>();
        }
    }
}
