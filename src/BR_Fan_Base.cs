/*
 * Makes a fan sprite bounce with a DOTween sequence built once in Start that loops forever: a
 * random wait of up to five seconds, one or two quick 10-unit hops up and back, then a five-second
 * pause.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using System;
using SYLELIX;

public class BR_Fan_Base : MonoBehaviour
{
    [SerializeField]
    public SpriteRenderer fan;

    protected virtual void Start()
    {
        Jump();
    }

    private void Jump()
    {
        var duration = 0.15f;
        var offset = 10f;
        // Util.Roll(0.5f) decides whether the fan hops once or twice.
        var amount = 1 + (Util.Roll(0.5f) ? 0 : 1);
        var pos = fan.transform.localPosition;
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(UnityEngine.Random.Range(0f, 5f));
        for (var i = 0; i < amount; i++)
        {
            sequence.Append(fan.transform.DOLocalMove(pos + new Vector3(0, offset, 0), duration)).
            Append(fan.transform.DOLocalMove(pos + new Vector3(0, 0, 0), duration));
        }
        // The loop repeats the whole sequence, including its first random wait, so each cycle
        // lasts 5 to 10 seconds plus the hops.
        sequence.AppendInterval(5f).SetLoops(-1);
    }
}
