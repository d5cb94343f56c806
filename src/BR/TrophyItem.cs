/*
 * A trophy that pays the config trophyReward in coins on its first Grant. isUnlocked is set before
 * paying, so later calls do nothing.
 */
using UnityEngine;
using SYLELIX;
using System;

namespace BR
{
    [Serializable]
    public class TrophyItem
    {
        public string ID;
        public Sprite sprite { get; set; }

        public int Value { get { return SingletonSO<BRConfig>.Instance.trophyReward; } }

        public bool isUnlocked;

        public void Grant()
        {
            if (isUnlocked) return;
            isUnlocked = true;
            Currency.Gain(CurrencyType.COIN, Value);
        }
    }
}
