using System;
using SYLELIX;

/// <summary>
/// A granted reward, as passed to RewardController.OnGrantReward.
/// </summary>
[Serializable]
public class Reward
{
    public RR.RewardType type;
    public int value;
}

/// <summary>
/// Pays rewards (coins through Currency) and announces each one.
/// </summary>
public class RewardController : SingletonMono<RewardController>
{
    public Action<Reward> OnGrantReward;

    /// <summary>
    /// Pays value of the given type; extra is kept for reward types that need more data.
    /// </summary>
    public void Grant(RR.RewardType type, int value, params string[] extra)
    {
        switch (type)
        {
            case RR.RewardType.Coin:
                Currency.Gain(CurrencyType.COIN, value);
                break;
        }

        if (OnGrantReward != null)
            OnGrantReward(new Reward { type = type, value = value });
    }
}
