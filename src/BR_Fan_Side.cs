/*
 * Randomizes one side-facing fan when it wakes and reuses the hop animation from BR_Fan_Base.
 * About a quarter of these fans are destroyed. The rest get a random side fan sprite and have both
 * hands hidden. About 15% then show one hand, right or left with even odds, with a matching
 * sprite, and every fan is moved to a random x.
 */
using UnityEngine;
using DG.Tweening;
using System;
using SYLELIX;


public class BR_Fan_Side : BR_Fan_Base
{
    [SerializeField]
    public SpriteRenderer hand_l;
    [SerializeField]
    public SpriteRenderer hand_r;

    void Awake()
    {
        if (UnityEngine.Random.Range(0f, 1f) > 0.75f)
        {
            Destroy(gameObject);
            return;
        }

        fan.sprite = SingletonSO<BRConfig>.Instance.sprite_fans_side.GetRandom();
        // Both hands start hidden, so at most one is ever shown.
        hand_l.gameObject.SetActive(false);
        hand_r.gameObject.SetActive(false);
        if (UnityEngine.Random.Range(0f, 1f) < 0.15f)
        {
            if (UnityEngine.Random.Range(0f, 1f) > 0.5f)
            {
                hand_r.gameObject.SetActive(true);
                hand_r.sprite = SingletonSO<BRConfig>.Instance.sprite_hands_right_side.GetRandom();
            }
            else
            {
                hand_l.gameObject.SetActive(true);
                hand_l.sprite = SingletonSO<BRConfig>.Instance.sprite_hands_left_side.GetRandom();
            }
        }
        var pos = fan.transform.localPosition;
        // The int overload of Range excludes its maximum, so x is a whole number from -10 to -1,
        // and it replaces the prefab's own x.
        pos.x = UnityEngine.Random.Range(-10, 0);
        fan.transform.localPosition = pos;
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            // In the editor the references are looked up again by child name; a missing Hand_L,
            // Hand_R or Fan child makes this fail.
            hand_l = transform.Find("Hand_L").GetComponent<SpriteRenderer>();
            hand_r = transform.Find("Hand_R").GetComponent<SpriteRenderer>();
            fan = transform.Find("Fan").GetComponent<SpriteRenderer>();
        }
    }
}
