/*
 * A gift entry with a reward type, a base value and a weight for random picking. Constants picks
 * one with IWeightedUtil.GetRandomWeighted when a Gift ad pays out, then calls Grant.
 */
using UnityEngine;
using SYLELIX;
using System;

namespace BR
{
    [Serializable]
    public class GiftItem : IWeighted
    {
        public RR.RewardType Type;
        public float Value;

        [SerializeField] int m_Weight;
        public int Weight { get { return m_Weight; } set { m_Weight = value; } }

        public void Grant()
        {
            // Amount is Value × costumeCost × a random factor from 0.85 to 1.15, passed through
            // RoundBy(5). For example, Value 2 and costumeCost 100 give 170 to 230 before
            // rounding.
            SingletonMono<RewardController>.Instance.Grant(Type, (Value * SingletonSO<BRConfig>.Instance.costumeCost * UnityEngine.Random.Range(0.85f, 1.15f)).RoundBy(5));
        }

    }
}
