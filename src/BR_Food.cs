/*
 * A collectible food item worth the configured health recovery times a multiplier that stays 1.
 * Consuming it plays one of five collect sounds. In the callback passed to App.GetConsumable, it
 * heals the player and adds to the game's healthGained total.
 */
using UnityEngine;
using DG.Tweening;
using SYLELIX;


public class BR_Food : BR_Base_Consumable
{
    float multiplier = 1f;

    public BR_Food()
    {
    }

    public float Value
    {
        get { return multiplier * SingletonSO<BRConfig>.Instance.healthFoodRecovery; }
    }

    public override void Consume()
    {
        base.Consume();
        // The int overload of Range excludes 6, so this plays "COLLECT 1" to "COLLECT 5".
        SYLELIX.Audio.Play("COLLECT " + UnityEngine.Random.Range(1, 6));
        SingletonMono<App>.Instance.GetConsumable(this, SingletonMono<App>.Instance.food_animation_target, () =>
      {
          // Value is read when the callback runs, so it uses the config at that moment.
          SingletonMono<App>.Instance.game.player.ModifyHealth(Value);
          SingletonMono<App>.Instance.game.healthGained += Value;
      });
    }

    public void SetSprite(Sprite sprite)
    {
        m_SpriteRenderer.sprite = sprite;
    }
}
