/*
 * Shared static helpers: a few fixed values, the mouse position in world space, payout handling
 * when an ad finishes, random target values for new requirements, and the rising cost of
 * continuing a run.
 */
using UnityEngine;
using SYLELIX;

public static class Constants
{
    public const int MARK_DIST = 10;
    /// <summary>
    /// z is zeroed so the point lies on the 2D game plane rather than at the camera's depth.
    /// </summary>
    public static Vector3 mouseWorldPosition { get { var p = Camera.main.ScreenToWorldPoint(Input.mousePosition); p.z = 0; return p; } }

    public static void AD_REWARD_HANDLE(PYAdServer.AdType type)
    {
        switch (type)
        {
            case PYAdServer.AdType.Shop:
                {
                    var data = ValueManager<PYAdServer, PYAdServer.AdType, PYAdData>.Get(type);
                    SingletonMono<RewardController>.Instance.Grant(RR.RewardType.Coin, data.coin);
                }
                break;
            case PYAdServer.AdType.Gift:
                IWeightedUtil.GetRandomWeighted(SingletonSO<BRGiftConfig>.Instance.giftItems).Grant();
                break;
            case PYAdServer.AdType.Continue:
                SingletonMono<App>.Instance.GameContinue(true);
                break;
        }
    }

    public static Vector2 SCREEN_SIZE = new Vector2(720, 1280);

    /// <summary>
    /// Types not listed, such as NewHighscore, get 0. Random.Range with ints excludes the maximum.
    /// </summary>
    public static int REQ_VALUE(RR.RequirementType type)
    {
        int rValue = 0;
        switch (type)
        {
            case RR.RequirementType.RunYards:
                rValue = Random.Range(150, 400).RoundBy(5);
                break;
            case RR.RequirementType.TotalYards:
                rValue = Random.Range(1750, 2500).RoundBy(5);
                break;
            case RR.RequirementType.Food:
            case RR.RequirementType.Currency:
                rValue = Random.Range(350, 600).RoundBy(5);
                break;
        }
        return rValue;
    }

    public static int CONTINUE_COST()
    {
        // Cost grows geometrically with the number of continues already used. For example,
        // continueCost 50, multiplier 2 and 3 continues give 50 × 8 = 400.
        return SingletonSO<BRConfig>.Instance.continueCost * (int)Mathf.Pow(SingletonSO<BRConfig>.Instance.continueCostMultiplier, ValueManager<GameVals, BR.GV, object>.Get<int>(BR.GV.CONTINUES));
    }
}
