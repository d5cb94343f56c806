/*
 * Holds one challenge: a Requirement, an unlocked flag and a sprite, and builds display text from
 * the requirement's type and progress. Grant pays the coin reward from BRConfig at most once.
 * Encode stores only the requirement UID and the flag. Decode looks the requirement up by UID in
 * RequirementController, so that controller must already hold a requirement with that UID before
 * loading.
 */
using UnityEngine;
using System;
using SYLELIX;

namespace BR
{
    [Serializable]
    public class ChallengeItem : IEncodable
    {
        public int number;
        public Requirement req;
        public bool isUnlocked;

        /// <summary>
        /// Read from config on every access, so changing challengeReward changes the reward of
        /// every challenge.
        /// </summary>
        public int Value { get { return SingletonSO<BRConfig>.Instance.challengeReward; } }
        public void Grant()
        {
            // The flag is set before coins are paid, and Decode restores it, so a challenge
            // already granted in a saved game pays nothing again.
            if (isUnlocked) return;
            isUnlocked = true;
            Currency.Gain(CurrencyType.COIN, Value);
        }

        public Sprite sprite;

        public string title
        {
            get
            {
                // Returns null when req is null or its type is not handled below.
                if (req != null)
                {
                    switch (req.type)
                    {
                        case RR.RequirementType.NewHighscore:
                        case RR.RequirementType.RunYards:
                        case RR.RequirementType.TotalYards:
                            return "RUN";
                        case RR.RequirementType.Food:
                            return "EAT";
                        case RR.RequirementType.Currency:
                            return "COLLECT";
                    }
                }
                return null;
            }
        }

        public string description
        {
            // Builds "progress/target" from Requirement.Progress. For example, Progress 120 and
            // value 300 on a RunYards requirement give "120/300 YARDS!".
            get { return GetDescription(string.Format("{0}/{1}", req.Progress, req.value)); }
        }

        public string descriptionRepeatable
        {
            // Same text as description, but with ProgressRepeatable in place of Progress.
            get { return GetDescription(string.Format("{0}/{1}", req.ProgressRepeatable, req.value)); }
        }

        private string GetDescription(string progressString)
        {
            if (req != null)
            {
                switch (req.type)
                {
                    case RR.RequirementType.TotalYards:
                        return string.Format("{0} YARDS TOTAL!", progressString);
                    case RR.RequirementType.RunYards:
                        return string.Format("{0} YARDS!", progressString);
                    case RR.RequirementType.Food:
                        return string.Format("{0} SNACKS!", progressString);
                    case RR.RequirementType.NewHighscore:
                        // The progress string is ignored for this type, so the text never shows
                        // numbers.
                        return string.Format("NEW HIGH SCORE!"); // dont change
                    case RR.RequirementType.Currency:
                        return string.Format("{0} BALLS!", progressString);
                }
            }
            return null;
        }

        public ChallengeProgress progress
        {
            get
            {
                // Disabled is checked first, so a disabled requirement reads Locked even when it
                // is complete.
                if (req.isDisabled)
                    return ChallengeProgress.Locked;
                return req.isComplete ? ChallengeProgress.Complete : ChallengeProgress.Requirement;
            }
        }

        #region IEncodable implementation
        public string Encode()
        {
            return KJEncode.Join(new string[]
            {
                req.UID,
                isUnlocked.ToString()
            });
        }
        public void Decode(string code)
        {
            // A null or empty code leaves the current req and flag unchanged.
            if (string.IsNullOrEmpty(code)) return;
            // values[0] is the requirement UID and values[1] is the flag, in the order Encode
            // joins them.
            string[] values = code.Break();
            req = SingletonMono<RequirementController>.Instance.Get(values[0]);
            isUnlocked = values[1].Parse<bool>();
        }
        #endregion
    }
}
