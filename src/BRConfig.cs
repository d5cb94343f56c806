/*
 * Holds the game's tuning values as one shared singleton asset, grouped by inspector headers:
 * speed and distance, difficulty, health, coin prices, jump, challenges and sprite lists. Only
 * CalibrateSprites and its helper CalibrateFanSprites run any logic here. They refill the sprite
 * lists from fixed Resources folders and then call the inherited Save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SYLELIX;

[Serializable]
public class BRConfig : SingletonSO<BRConfig>
{
    [Header("Gameplay")]
    public int yardsStartOffset = 15;
    public int yardsStageOffset = 20;
    public int yardsPerStage = 300;
    public float gameSpeed = 400f;
    public float cameraOffset = 250f;
    public float playerSpeed = 545f;
    public float playerAccel = 12f;
    public float playerLean = 18f;
    public float playerAnimationSpeed = 1.5f;
    public float playerTouchDeadzone = 2f;
    public float playerCamFollowSpeed = 8f;
    public float instructionDuration = 5f;

    public float playerInvincibilityDuration = 5f;
    public float playerFlashMax = 1f;
    public float playerFlashMin = 0f;
    public float playerFlashInterval = 0.5f;
    [Header("Difficulty")]
    public bool difficultyLogsEnabled = false;

    //Difficulty Curve
    public float difficultyCurvePeriod = 30f;
    /// <summary>
    /// This sets the height of the difficulty curve, and difficultyCurvePeriod above sets its
    /// length in the same units. difficultyLinearPeriod is a separate, longer span.
    /// </summary>
    public float difficultyCurveHeight = 0.2f;
    public float difficultyLinearPeriod = 600;
    public float difficultyCoinAutoSpawnInterval = 30;
    public float healthDegenerationForDifficulty = 0f;
    //Section Algo
    public float sectionRandomness = 1f;

    [Header("Health")]
    public float healthBarFlashThreshold = .5f;
    public float healthFoodRecovery = 0.05f;
    public float healthDegeneration = 0.05f;
    public int healthSectionsSpawnedWhenInDanger = 2;
    public bool footstepSoundsEnabled = true;

    [Header("Coin Balance")]
    public int challengeReward = 10;
    public int trophyReward = 50;
    public int adReward = 130;
    public int costumeCost = 1200;
    public int continueCost = 100;
    /// <summary>
    /// Kept as a float so repeated continues can scale continueCost by a fraction as well as by a
    /// whole number.
    /// </summary>
    public float continueCostMultiplier = 2;

    [Header("Footsteps")]
    public float footstepFadeTime = .5f;
    public float footstepStayTime = .5f;

    /// <summary>
    /// HideInInspector is applied to every jump field, so this Header never appears either. The
    /// values are still serialized and can only be changed in the asset or in code.
    /// </summary>
    [HideInInspector]
    [Header("Jump")]
    public bool jumpEnabled = false;
    [HideInInspector]
    public float jumpTime = 1;//seconds to complete the jump animation
    [HideInInspector]
    public float jumpHeight = 100;
    [HideInInspector]
    public float jumpMoveSpeedMultiplier = .2f;//Percentage of the players movement speed
    [HideInInspector]
    public float jumpAnimationSpeedMultiplier = .2f;//Percentage of player's animation speed
    [HideInInspector]
    public float jumpCooldown = 0.5f;//Seconds
    [HideInInspector]
    public float jumpCrippleTime = 0.5f;//seconds to deccelerate back to regular speed after landing
    [HideInInspector]
    public float jumpGameSpeedMultiplier = .5f;//Percentage of game speed
    [HideInInspector]
    public bool jumpAltersTimeScale = true;//whether or not to affect the time scale after jump
    [HideInInspector]
    public float jumpDragDelta = 250f;//The distance of the swipe necessary to conduct a jump action
    [HideInInspector]
    public float jumpDragTime = .3f;//The time by which the delta should be registered

    [Header("Challenges")]
    public bool challengesRepeatable = false;
    public float challengeBannerDisplayThreshold = 0.8f;
    public float challengeBannerYardsDisplayTreshold = 100f;
    public bool challengesProgressConcurrently = false;

    [Header("Misc")]
    public float enemyMovementInterval = 1f;
    public float enemyPunchDelay = 3f;
    public float enemyPunchSpeed = 500f;

    public int giftCooldown = 60;
    public int adCooldown = 10;
    public int continueCooldown = 5;
    public int continuesByAd = 1;
    public bool sectionPooling = true;
    /// <summary>
    /// The {0} is a composite-format slot. It has to survive any edit, or string.Format will not
    /// place the yard count into the text.
    /// </summary>
    public string shareDialogue = "{0} Yards! You won't beat my streak! Download BUM RUN to kick my ass!";
    public bool crowdNoiseMufflingEnabled = false;

    [Header("Sprites")]
    public List<Sprite> bumSprites = new List<Sprite>();
    public List<Sprite> hatSprites = new List<Sprite>();
    public List<Sprite> trophySprites = new List<Sprite>();
    public List<Sprite> sprite_fans = new List<Sprite>();
    public List<Sprite> sprite_hands_left = new List<Sprite>();
    public List<Sprite> sprite_hands_right = new List<Sprite>();
    public List<Sprite> sprite_fans_side = new List<Sprite>();
    public List<Sprite> sprite_hands_left_side = new List<Sprite>();
    public List<Sprite> sprite_hands_right_side = new List<Sprite>();

    /// <summary>
    /// Rebuilds the lists from Resources and then calls Save. Hats load before wigs, so hats come
    /// first in hatSprites. Trophy sprites go through SortedSprites before they are stored. Bums,
    /// hats and trophies are replaced even when their folders are empty, unlike the fan lists.
    /// </summary>
    public void CalibrateSprites()
    {
        hatSprites = new List<Sprite>();
        hatSprites.AddRange(Resources.LoadAll<Sprite>("SPRITES/ATTACHMENTS/HATS"));
        hatSprites.AddRange(Resources.LoadAll<Sprite>("SPRITES/ATTACHMENTS/WIGS"));
        bumSprites = new List<Sprite>(Resources.LoadAll<Sprite>("SPRITES/ATTACHMENTS/BUMS"));
        trophySprites = new List<Sprite>(Resources.LoadAll<Sprite>("SPRITES/TROPHIES").SortedSprites());
        CalibrateFanSprites();
        Save();
    }

    /// <summary>
    /// Each list is replaced only when its folder returns at least one sprite, so an empty or
    /// missing folder leaves the serialized lists as they were.
    /// </summary>
    void CalibrateFanSprites()
    {
        var fans = Resources.LoadAll<Sprite>("SPRITES/FANS");
        var fans_hands = Resources.LoadAll<Sprite>("SPRITES/FANS HANDS");
        if (fans.Length > 0) { sprite_fans = new List<Sprite>(fans); }
        if (fans_hands.Length > 0) {
            sprite_hands_left.Clear();
            sprite_hands_right.Clear();
            foreach (var fh in fans_hands) {
                // The match is a case-sensitive ordinal Contains. A name with "LEFT" goes left,
                // and every other name goes right, including one spelled "left" or one with no
                // side at all.
                if (fh.name.Contains("LEFT")) { sprite_hands_left.Add(fh);} else { sprite_hands_right.Add(fh);}
            }
        }
        //FANS SIDEWAYS
        var fans_side = Resources.LoadAll<Sprite>("SPRITES/FANS SIDE");
        var fans_hands_side = Resources.LoadAll<Sprite>("SPRITES/FANS HANDS SIDE");
        if (fans_side.Length > 0) { sprite_fans_side = new List<Sprite>(fans_side); }
        if (fans_hands_side.Length > 0) {
            sprite_hands_left_side.Clear();
            sprite_hands_right_side.Clear();
            foreach (var fh in fans_hands_side) {
                if (fh.name.Contains("LEFT")) { sprite_hands_left_side.Add(fh); } else { sprite_hands_right_side.Add(fh); }
            }
        }
        //END FANS SIDEWAYS
    }
}
