/*
 * A purchasable shop entry whose coin price is config costumeCost × value, passed through
 * RoundBy(100). Clone is a shallow MemberwiseClone.
 */
using UnityEngine;
using SYLELIX;
using System;

namespace BR
{
    [Serializable]
    public class ShopItem : Purchasable, ICloneable
    {
        public float value;
        public int coin { get { return (SingletonSO<BRConfig>.Instance.costumeCost * value).RoundBy(100); } }
        public object Clone() { return MemberwiseClone(); }
    }
}
