using System;
using System.Collections.Generic;
using UnityEngine;
using SYLELIX;

/// <summary>
/// Manages
///     Player
///     UI
///     Obstacle spawner (UI/FoodPackets/Obstacles)
///     Grass texture
/// </summary>
public class BR_Game : MonoBehaviour
{
    /// <summary>
    /// Invoked when player yards changed
    /// </summary>
    public Action<int /* amount */ > OnYardsChanged;

    /// <summary>
    /// Invoked when player yards change by a certain amount
    /// </summary>
    public Action<int /* amount */ > OnYardsChangedDifference;

    /// <summary>
    /// Whether game has started or not
    /// </summary>
    public bool isStarted;

    /// <summary>
    /// Distance player has travelled in world space at the moment
    /// </summary>
    public float position;

    /// <summary>
    /// The yards at this exact moment
    /// </summary>
    public int yards;

    /// <summary>
    /// Times player continued this round
    /// </summary>
    public int continues;

    /// <summary>
    /// Times player watched an ad for continues this round.
    /// </summary>
    public int continuesByAd;

    // Stats

    /// <summary>
    /// The amount of food player has consumed
    /// </summary>
    public float healthGained;

    /// <summary>
    /// The amount of health the player has lost from jumping
    /// </summary>
    public float healthLost;

    /// <summary>
    /// The amount of food that appeared in the field
    /// </summary>
    public float healthSpawned;

    /// <summary>
    /// The amount of coins got
    /// </summary>
    public int coins;

    /// <summary>
    /// The amount of coins spawned
    /// </summary>
    public int coinsSpawned;

    /// <summary>
    /// The total amount of sections spawned this round
    /// </summary>
    public int sectionsSpawned;

    /// <summary>
    /// The amount of time that has passed since game begun
    /// </summary>
    public float timePlayed;

    // Private Stats
    private int m_highscore;
    private int m_yards;
    private bool m_highscoreDisplayed;

    /// <summary>
    /// The player controller instance. Drives the jump forward animation
    /// while moving along the Y-axis. In this case the Y-axis is not the horizontal
    /// axis, so backwards Z movements are camouflaged as movements forward along the Y-axis
    /// in order to give the illusion of movement forward in world space.
    /// </summary>
    [SerializeField]
    public BR_Player player;

    /// <summary>
    /// Visual marker to the very beginning of the field
    /// </summary>
    [SerializeField]
    private Transform startingPoint;

    /// <summary>
    /// Field backgroudn object holder
    /// </summary>
    [SerializeField]
    private Transform field;

    /// <summary>
    /// Logo that appears on the grass stage
    /// </summary>
    [SerializeField]
    private Transform logo;

    /// <summary>
    /// Logo that appears on field stage
    /// </summary>
    [SerializeField]
    private Transform logo_field;

    /// <summary>
    /// Where all sections are held
    /// </summary>
    [SerializeField]
    private Transform sections_container;

    /// <summary>
    /// Grid for the field marks
    /// </summary>
    [SerializeField]
    private PYGrid markGrid;

    /// <summary>
    /// Reference to the camera follow script
    /// </summary>
    [SerializeField]
    private FollowTargetSmooth cameraFollow;

    /// <summary>
    /// <see cref="UIHealthBar"/>
    /// </summary>
    [SerializeField]
    private UIHealthBar healthBar;

    /// <summary>
    /// <see cref="UIGameScoreboard"/>
    /// </summary>
    [SerializeField]
    private UIGameScoreboard scoreboard;

    /// <summary>
    /// UIBestRun display instance
    /// </summary>
    [SerializeField]
    private UIBestRun bestRun;

    /// <summary>
    /// The background behind player when it's above 0 yards
    /// </summary>
    [SerializeField]
    private Transform stadiumBeginning;

    /// <summary>
    /// The dynamism in obstacle spawning
    /// </summary>
    [SerializeField]
    public BR_Game_Difficulty difficulty;

    /// <summary>
    /// Stage progression during the game. Starts on grass, moves to the city background...
    /// </summary>
    [SerializeField]
    public BR_Game_Stages stages;

    /// <summary>
    /// Scrolling background for the lights
    /// </summary>
    [SerializeField]
    public BR_ScrollingBG lights;

    /// <summary>
    /// Scrolling background for the stadium
    /// </summary>
    [SerializeField]
    public BR_ScrollingBG stadium;

    /// <summary>
    /// Current section the player is on in field
    /// </summary>
    public BR_FieldSection section { get; private set; }

    /// <summary>
    /// Speed field moves at
    /// </summary>
    private float m_speed = 400f;

    /// <summary>
    /// Difficulty factor
    /// </summary>
    public float DifficultyFactor
    {
        get { return difficulty.difficulty; }
    }

    public void SetSpeedMultiplier(float multiplier)
    {
        // When the config routes jumps through time scale, the field speed is left untouched and
        // everything, including timers driven by Time.deltaTime, is scaled instead.
        if (SingletonSO<BRConfig>.Instance.jumpAltersTimeScale)
        {
            Time.timeScale = multiplier;
            return;
        }

        m_speed = (SingletonSO<BRConfig>.Instance.gameSpeed * multiplier);
        // The scrolling backgrounds run opposite to the field so they stay in step with its
        // downward movement.
        lights.speed = stadium.speed = -m_speed;
    }

    public void ResetSpeedMultiplier()
    {
        SetSpeedMultiplier(1);
    }

    /// <summary>
    /// Returns yards at position
    /// Gap | 0.1 yards
    /// </summary>
    /// <param name="position">distance</param>
    /// <returns></returns>
    public int POSITION_TO_YARDS(float position)
    {
        // One mark gap equals 10 yards, so position is scaled by 10 over the gap; with a gap of
        // 100, a position of 250 gives 25 yards.
        return Mathf.RoundToInt((position / markGrid.gap) * Constants.MARK_DIST);
    }

    /// <summary>
    /// Returns distance(position) at yards
    /// Gap | 0.1 yards
    /// </summary>
    /// <param name="yards"></param>
    /// <returns></returns>
    public float YARDS_TO_POSITION(int yards)
    {
        // Adds the starting point so the result is a world Y, used to place the best run marker at
        // the highscore yard line.
        return YARDS_TO_DISTANCE(yards) + startingPoint.transform.position.y;
    }

    /// <summary>
    /// Returns distance needed to travel yards
    /// </summary>
    /// <param name="yards"></param>
    /// <returns></returns>
    public float YARDS_TO_DISTANCE(int yards)
    {
        // Inverse of POSITION_TO_YARDS without the starting point offset; with a gap of 100, 25
        // yards gives a distance of 250.
        return yards * markGrid.gap / Constants.MARK_DIST;
    }

    void Start()
    {
        marks = markGrid.GetComponentsInChildren<P_GameMark>();
        markGridPosition = markGrid.transform.position.y;
        cameraFollow.damping = SingletonSO<BRConfig>.Instance.playerCamFollowSpeed;
        SetCameraOffset(SingletonSO<BRConfig>.Instance.cameraOffset);
        Reset();
    }

    /// <summary>
    /// Relocates the camera
    /// </summary>
    /// <param name="offset"></param>
    private void SetCameraOffset(float offset)
    {
        cameraOffset = offset;
        player.transform.parent.localPosition = new Vector3(0, -cameraOffset, 0);
        cameraFollow.offset = new Vector3(0, cameraOffset, cameraFollow.transform.position.z);
    }

    void Update()
    {
        SetCameraOffset(SingletonSO<BRConfig>.Instance.cameraOffset);

        if (isStarted)
        {
            player.UpdateInput();
            timePlayed += Time.deltaTime;
            Move(m_speed * Time.deltaTime);
            // Clamped at zero so the player drifting behind the starting point never yields
            // negative yards.
            position = Mathf.Clamp(player.transform.position.y - startingPoint.transform.position.y, 0, float.MaxValue);
            yards = POSITION_TO_YARDS(position);
            player.UpdateHealth();

            if (player.Health < SingletonSO<BRConfig>.Instance.healthBarFlashThreshold)
            {
                // Called every frame while in danger; SpawnFood ignores repeat calls while a food
                // run is pending or on cooldown.
                difficulty.SpawnFood(SingletonSO<BRConfig>.Instance.healthSectionsSpawnedWhenInDanger);
            }

            foreach (BR_FieldSection section in sections)
            {
                float pos = player.transform.position.y;
                // Picks the section whose vertical span contains the player; if none contains it,
                // the previous section stays current.
                if (pos < section.transform.position.y + (section.height / 2f))
                {
                    if (pos > section.transform.position.y - (section.height / 2f))
                    {
                        this.section = section;
                    }
                }
            }

            // Health is checked before marks and sections so a death this frame ends the game
            // before more sections spawn.
            stages.Calibrate();
            CalibrateHealth();
            CalibrateMarks();
            CalibrateSections();
            CheckHighscore();

            // m_yards holds the last reported value, so listeners fire only on change and receive
            // the signed difference.
            if (m_yards != yards)
            {
                if (OnYardsChanged != null)
                {
                    OnYardsChanged(yards);
                }

                if (OnYardsChangedDifference != null)
                {
                    OnYardsChangedDifference(yards - m_yards);
                }

                m_yards = yards;
            }
        }

        // Switch off stadium probs once player has gone past the space where the bgs are visible anywayse
        stadiumBeginning.gameObject.SetActive(
            position < startingPoint.transform.position.y + cameraOffset
        );
    }

    /// <summary>
    /// Displays UI accomplishments
    /// </summary>
    void CheckHighscore()
    {
        // A first run with no stored highscore never triggers the banner, and the flag limits it
        // to once per round until Reset.
        if (!m_highscoreDisplayed && yards > m_highscore && m_highscore > 0)
        {
            m_highscoreDisplayed = true;
            App.Instance.banner.Display(UIMessageNotification.MessageType.Highscore);
            ConfettiBurst();
        }
    }

    /// <summary>
    /// Spawn confetti
    /// </summary>
    public void ConfettiBurst()
    {
        var go = BR_AnimationManager.Instance.Get("ConfettiBurst");
        SpawnParticles(go);
        go.transform.position = Vector3.zero;
        SYLELIX.Sequencer.Sequence()
        .Append(()=>{ SYLELIX.Audio.Play("CONFETTI BANG"); }, 0.2f)
        .Append(()=>{ SYLELIX.Audio.Play("HIGH SCORE"); }, 0);
    }

    private void CalibrateHealth()
    {
        if (player.isDead == false)
        {
            if (player.Health < SingletonSO<BRConfig>.Instance.healthBarFlashThreshold)
            {
                // The warning plays once per dip below the threshold and rearms only after health
                // rises back above it.
                if (!sfx_lowHealth_didFade)
                {
                    sfx_lowHealth_didFade = true;
                    SYLELIX.Audio.Play("LOW HEALTH");
                    App.Instance.banner.Display(UIMessageNotification.MessageType.LowEnergy);
                }
            }
            else
            {
                sfx_lowHealth_didFade = false;
            }
            healthBar.UpdateValue(player.Health, !player.isHealthDegenPaused);
        }
        else
        {
            // Runs every frame while the player is dead; GameOver returns false once the game is
            // no longer started, so repeat calls do nothing.
            App.Instance.GameOver(null, "Health");
        }
    }

    private void CalibrateMarks()
    {
        // Advances at most one mark per frame once the screen top passes the next gap boundary.
        if (position + (cameraOffset + Constants.SCREEN_SIZE.y) / 2f > markGrid.gap * (markIndex + 1))
        {
            markIndex++;
            // Marks are a fixed pool recycled round robin; the oldest one is moved up one gap each
            // step.
            markCycleIndex = markIndex % marks.Length;
            m_YardNumber = Constants.MARK_DIST * (markIndex + 1);

            // Yard labels climb to half a stage and then count back down, like a field's two
            // halves; with 100 yards per stage, 60 shows as 40 and 100 shows as 0.
            m_YardNumber = m_YardNumber % SingletonSO<BRConfig>.Instance.yardsPerStage;
            if (m_YardNumber > (SingletonSO<BRConfig>.Instance.yardsPerStage / 2))
            {
                int dif = m_YardNumber - (SingletonSO<BRConfig>.Instance.yardsPerStage / 2);
                m_YardNumber = SingletonSO<BRConfig>.Instance.yardsPerStage / 2 - dif;
            }

            var mark = marks[markCycleIndex];
            mark.Calibrate(m_YardNumber);
            mark.SetAsFirstSibling();
            mark.SetSprite(stages.CurrentStage.Grass);

            var pos = markGrid.transform.position;
            pos.y += markGrid.gap;
            markGrid.transform.position = pos;
            markGrid.Reposition();
        }
    }

    /// <summary>
    /// Extends the section spawning by a set amount of yards
    /// </summary>
    /// <param name="yards"></param>
    public void AddSectionOffset(int yards)
    {
        sectionPosition += YARDS_TO_DISTANCE(yards);
    }

    private void CalibrateSections()
    {
        if (
            (PlayerPosition + Constants.SCREEN_SIZE.y / 2f) > sectionPosition
        )
        {
            var section = SpawnSection();
            sectionsSpawned++;
            healthSpawned += section.foodValue;
            coinsSpawned += section.coinCount;
            // Advances by the section height rounded to the mark gap so section seams stay on mark
            // lines.
            sectionPosition += PYUtil.RoundBy(section.height, (int)markGrid.gap);
        }

        // Iterates over a copy because sections are removed from the list inside the loop.
        new List<BR_FieldSection>(sections).ForEach(section =>
        {
            // A section is despawned only once its top edge is below the screen bottom, so it is
            // never removed while visible.
            if (section.transform.position.y + section.height / 2f < ScreenBottomPosition)
            {
                sections.Remove(section);
                SingletonMono<BR_ObstacleManager>.Instance.Despawn(section);
            }
        });
    }

    /// <summary>
    /// Gets the field position at screen top
    /// </summary>
    private float ScreenTopPosition
    {
        get { return player.transform.position.y + cameraOffset + Constants.SCREEN_SIZE.y / 2; }
    }

    /// <summary>
    /// Gets the the field position at screen bottom
    /// </summary>
    private float ScreenBottomPosition
    {
        get { return player.transform.position.y + cameraOffset - Constants.SCREEN_SIZE.y / 2; }
    }

    /// <summary>
    /// Returns Player Position in Field
    /// </summary>
    private float PlayerPosition
    {
        get { return position - cameraOffset; }
    }

    /// <summary>
    /// Array of sections spawned
    /// </summary>
    List<BR_FieldSection> sections = new List<BR_FieldSection>();

    /// <summary>
    /// Spawns another section in the field
    /// Not instantly visible. spawns it at the top of the player camera view
    /// </summary>
    /// <returns></returns>
    private BR_FieldSection SpawnSection()
    {
        // The null check below always passes, so every section comes from the difficulty spawner.
        var section = (BR_FieldSection) null;

        if (section == null)
        {
            section = difficulty.GetSection();
        }

        Util.ReparentAndReset(section.transform, sections_container);
        section.transform.position = new Vector3(
            0, // Must be independent of X position as map needs to be scrollable across
            startingPoint.transform.position.y + // Begin at 0 yards position, add this to the following: X Position
            section.height + // Offset section so the texture is aligned in a seemless manner with the field section from either end : X + height
            sectionPosition + // Offset section by the distance from the previous : X + height + (prevSection.position + prevSection.height)
            YARDS_TO_DISTANCE(SingletonSO<BRConfig>.Instance.yardsStartOffset - 10), // <-- add yards offset to manage sections generation : X + height + (prevSection.position + prevSection.height) + yards
            sections_container.transform.position.z // Place it at beginning of sections (does not affect game ever!!!)
        );

        sections.Add(section);
        section.CalibrateStage(stages.CurrentStage);
        return section;
    }

    /// <summary>
    /// Pushes the field in the direction away from top of screen
    /// </summary>
    /// <param name="amount"></param>
    private void Move(float amount)
    {
        field.transform.position -= new Vector3(0f, amount, 0f);
    }

    public bool GameStart(bool reset = true)
    {
        if (isStarted)
        {
            return false;
        }

        isStarted = true;
        m_speed = SingletonSO<BRConfig>.Instance.gameSpeed;
        lights.speed = stadium.speed = -m_speed;
        // Restores the base speed or time scale in case a jump multiplier was active when the
        // previous run ended.
        ResetSpeedMultiplier();

        ui = SYLELIX.UI.Show<UIGame>();

        // Respawn banners
        var respawnables = base.gameObject.GetComponentsInChildren<Respawnable>();
        foreach (var respawnable in respawnables)
        {
            respawnable.Respawn();
        }

        App.Instance.musicController.SetMuffled(false);

        difficulty.Play(true);

        lights.Pause(false);
        stadium.Pause(false);

        if (reset)
        {
            Reset();
            FadeLogo(true);
            // A random negative X start on a fresh round; a continue keeps the player where it
            // stopped.
            player.transform.position = new Vector3(-1 * UnityEngine.Random.Range(80f, 300f), player.transform.position.y, player.transform.position.z);
        }

        player.SetState(BR_Player.PlayerState.Run);
        return true;
    }

    public bool GameOver()
    {
        if (!isStarted)
        {
            return false;
        }

        // An invincible player cannot lose, so the call is refused and the run continues.
        if (player.isInvincible)
        {
            return false;
        }

        difficulty.Play(false);
        isStarted = false;
        player.Stop();
        player.SetState(BR_Player.PlayerState.Hit);
        lights.Pause(true);
        stadium.Pause(true);

        // The last score is stored before stats are logged; coin and health rates divide by
        // spawned counts and time, which may be zero early in a run.
        GameVals
            .Set(BR.GV.LASTSCORE, yards);

        Debug.Log(String.Format("[Stats] Coin Rate {0} | Health Rate {1} | Coin/s {2} | Health/s {3}",
            SYLELIX.Util.Round(((float)(coins) / coinsSpawned), 2),
            SYLELIX.Util.Round(healthGained / healthSpawned, 2),
            SYLELIX.Util.Round(coins / timePlayed, 2),
            SYLELIX.Util.Round(healthGained / timePlayed, 2)
        ));
        return true;
    }

    public bool GameContinue(bool byAd)
    {
        if (byAd)
        {
            continuesByAd++;
        }

        continues++;

        player.Reset();
        // Grants temporary invincibility so the continued run does not end at once on the same
        // obstacle.
        player.SetInvincible(SingletonSO<BRConfig>.Instance.playerInvincibilityDuration);

        // Only continues not paid for by an ad are added to the persisted continue count.
        if (!byAd)
            GameVals
                .Set(BR.GV.CONTINUES, GameVals
                    .Get<int>(BR.GV.CONTINUES) + 1);

        // Passing false keeps the current distance, stats and sections instead of resetting the
        // round.
        return GameStart(false);
    }

    private void ResetStats()
    {
        healthGained = healthSpawned = healthLost = timePlayed = 0;
        coins = coinsSpawned = sectionsSpawned = 0;
    }

    public void Reset()
    {
        continues = continuesByAd = 0;
        ResetStats();
        App.Instance.musicController.SetMuffled(false);

        field.transform.position = Vector3.zero;
        cameraFollow.transform.position = new Vector3(0f, -field.transform.position.y, cameraFollow.transform.position.z);
        difficulty.Reset();
        stages.Reset();

        position = 0;
        yards = m_yards = 0;

        lights.Reset();
        stadium.Reset();

        player.Reset();
        // Uses cameraOffset, which Start sets before its first call to Reset.
        player.transform.position = new Vector3(0, -cameraOffset, 0);

        for (int i = 0; i < marks.Length; i++)
        {
            var mark = marks[i];
            mark.Calibrate((i + 1) * Constants.MARK_DIST);
            mark.SetAsFirstSibling();
            mark.SetSprite(stages.CurrentStage.Grass);
        }

        markGrid.Reposition();
        // Marks are repositioned before the grid returns to its cached start Y, and markIndex is
        // set to the last mark so the next advance recycles mark 0.
        markGrid.transform.position = new Vector3(0f, markGridPosition, 0f);

        markIndex = marks.Length - 1;
        markCycleIndex = markIndex % marks.Length;

        m_highscoreDisplayed = false;
        m_highscore = GameVals.Get<int>(BR.GV.HIGHSCORE);
        bestRun.Calibrate(m_highscore);
        bestRun.gameObject.SetActive(m_highscore > 0);

        // Places the best run marker at the world Y of the stored highscore.
        bestRun.transform.position = new Vector2(0f, YARDS_TO_POSITION(m_highscore));
        scoreboard.Reset();

        FadeLogo(false);

        foreach (var section in sections)
        {
            SingletonMono<BR_ObstacleManager>.Instance.Despawn(section);
        }
        sections.Clear();
        // Section spawning restarts from the starting point after every old section is returned to
        // the obstacle manager.
        sectionPosition = 0;
    }

    /// <summary>
    /// Logo is yellow by default to match the field grass turf more. When it gets to the stadium, it fades to gray color.
    /// </summary>
    /// <param name="onGrass"></param>
    private void FadeLogo(bool onGrass)
    {
        float duration = 0.5f;
        logo.gameObject.SetActive(true);
        logo_field.gameObject.SetActive(true);
        // Each logo is first snapped to its starting alpha with a zero duration tween, then faded
        // to the opposite value.
        TweenAlpha.Begin(logo.gameObject,
            0,
            (!onGrass) ? 0 : 1
        );
        TweenAlpha.Begin(logo_field.gameObject,
            0,
            (onGrass) ? 0 : 1
        );
        TweenAlpha.Begin(logo.gameObject,
            duration,
            (onGrass) ? 0 : 1
        );
        TweenAlpha.Begin(logo_field.gameObject,
            duration,
            (!onGrass) ? 0 : 1
        );
    }

    /// <summary>
    /// Configures a spawned particle system to adapt to the game
    /// Sets simulation space to be defined by obj = field
    /// and changes world position to always be at 0,0
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public ParticleSystem[] SpawnParticles(GameObject obj)
    {
        var particles = obj.GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            var main = particle.main;
            // A custom simulation space on the field makes emitted particles scroll with the field
            // instead of staying fixed on screen.
            main.simulationSpace = ParticleSystemSimulationSpace.Custom;
            main.customSimulationSpace = field;
        }
        SYLELIX.Util.ReparentAndReset(obj.transform, this.transform);
        obj.transform.position = new Vector3(0, cameraOffset, 0);
        return particles;
    }

    #region Cached Objects

    /// <summary>
    /// Index of the last mark generated
    /// </summary>
    private int markIndex;

    /// <summary>
    /// Index of the mark that is the very last of all in the grid
    /// </summary>
    private int markCycleIndex;

    /// <summary>
    /// All marks (caches this on start)
    /// </summary>
    private P_GameMark[] marks;

    /// <summary>
    /// Sets the grid position at game over.
    /// </summary>
    private float markGridPosition;

    /// <summary>
    /// Distance between player center and middle of camera space
    /// </summary>
    private float cameraOffset;

    /// <summary>
    /// Aligns the sections in a seemless manner with each other on the field for scrolling
    /// </summary>
    private float sectionPosition;

    /// <summary>
    /// SFX AudioSource on low health
    /// </summary>
    private AudioSource sfx_lowHealth;

    /// <summary>
    /// Whether player health fadeout has begun once
    /// </summary>
    private bool sfx_lowHealth_didFade;

    /// <summary>
    /// Quick reference to UI handler
    /// </summary>
    private UIGame ui;

    /// <summary>
    /// Yard display of mark at the moment (only the number)
    /// </summary>
    private int m_YardNumber;
    #endregion
}
