/*
 * Listens from Start for rewards, costume unlocks, completed challenges and trophies, adding an
 * animated entry to a layout for each, with currency entries showing the amount and costume
 * entries the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SYLELIX;

public class UIRewardNotification : MonoBehaviour
{
    public UIRewardItem prefab_currency;
    public UIRewardItem prefab_item;

    public UILayout content;

    // Use this for initialization
    void Start()
    {
        SingletonMono<RewardController>.Instance.OnGrantReward += (r) =>
        {
            ShowReward(r);
        };

        Singleton<CostumeManager>.Instance.OnUnlock += (c) =>
        {
            ShowRewardCostume(c);
        };

        SingletonMono<ChallengeManager>.Instance.OnComplete += (c) =>
        {
            ShowRewardCurrency(c.Value);
        };

        SingletonMono<ChallengeManager>.Instance.OnTrophy += (c) =>
        {
            ShowRewardCurrency(c.Value);
        };
    }

    void ShowReward(Reward r)
    {
        // Only coin rewards produce an entry; other reward types fall through silently.
        switch (r.type)
        {
            case RR.RewardType.Coin:
                ShowRewardCurrency(r.value);
                break;
        }
    }

    void ShowRewardCurrency(int amount)
    {
        var reward = prefab_currency.Clone<UIRewardItem>(content.transform);
        reward.text.text = string.Format("{0}", amount);
        // Placing the new entry first before Reposition puts the latest reward at the head of the
        // layout; each entry removes itself once its animation ends.
        reward.transform.SetAsFirstSibling();
        reward.Draw();
        content.Reposition();
    }

    void ShowRewardCostume(BR.CostumeItem costume)
    {
        var sprite = costume.sprite;

        var reward = prefab_item.Clone<UIRewardItem>(content.transform);
        reward.img.SetSpriteMatchingAspect(sprite);
        reward.transform.SetAsFirstSibling();
        reward.Draw();
        content.Reposition();
    }
}
