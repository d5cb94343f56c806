/*
 * Moves a runner character sideways toward the held touch or mouse point, and jumps it on a
 * DOTween sequence. It also drains health over time and flashes the Spine material while
 * invincible. UpdateInput and UpdateHealth are public per-frame steps driven by Time.deltaTime,
 * and nothing in this class calls them. LateUpdate runs Calibrate every frame, which rebuilds
 * speed, acceleration, lean and animation rate from BRConfig, scaled by the jump or post-landing
 * multiplier. JumpStart and JumpEnd bracket each jump: they change the game's speed multiplier,
 * pause the sorted-object component and start the cooldown and cripple timers. SetState swaps the
 * RUN and HIT animations, and a hit ends any jump.
 */
using System.Linq;
using UnityEngine;
using SYLELIX;
using Spine.Unity;
using Spine.Unity.Modules;
using DG.Tweening;

public class BR_Player : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened player.
    /// </summary>
    public static BR_Player player;

    public enum PlayerState
    {
        Run,
        Hit,
        Hide,
    }

    /// <summary>
    /// Starts as Run, the enum's first value; Jump refuses to start in any other state.
    /// </summary>
    private PlayerState m_state;
    
    [SerializeField] BR_Player_Footsteps footsteps;
    [SerializeField] SkeletonAnimation spine;
    [SerializeField] SkeletonAnimation spineShadow;
    [SerializeField, HideInInspector] BoxCollider _c;
    [SerializeField] SortingOrder sortingOrder;
    [SerializeField] BR_SortedObject sortedObject;

    [SerializeField] Transform tiltTarget;
    [SerializeField] Transform jumpTarget;

    Sequence m_jumpSequence;
    Material m_spineMat;
    FloatPingPong m_spineTween;

    bool m_invincible;
    /// <summary>
    /// True from either SetInvincible or the test-settings flag, so the flash in
    /// UpdateInvincibleAnimation runs for either source.
    /// </summary>
    public bool isInvincible { get { return m_invincible || SingletonSO<BRTestSettings>.Instance.playerInvincible; } }

    bool m_isJumping;

    /// <summary>
    /// Set to -1, 0 or 1 by Left, Right and Stop; speed, acceleration and lean below are
    /// overwritten by Calibrate every LateUpdate, so inspector edits do not last in play mode.
    /// </summary>
    [SerializeField] float direction;
    [SerializeField] float speed;
    [SerializeField] float acceleration;
    [SerializeField] float lean;

    #region Health

    /// <summary>
    /// ModifyHealth clamps this to 0..1, and isDead becomes true once it reaches 0.
    /// </summary>
    public float Health = 1.0f;
    public bool isDead { get { return Health <= 0; } }

    #endregion
  
    /// <summary>
    /// Overwritten from config by Calibrate; touches closer than this horizontally make the player
    /// stop.
    /// </summary>
    [SerializeField] float deadZone;

    //cached stuff
    float m_speed;
    /// <summary>
    /// m_speed above is the smoothed horizontal velocity in units per second, and m_lean is the
    /// smoothed tilt in degrees applied to tiltTarget.
    /// </summary>
    float m_lean;

    /// <summary>
    /// Counts down in UpdateInput and is set at JumpEnd; Jump is refused while it is above zero.
    /// </summary>
    float m_jumpCooldown;

    /// <summary>
    /// Starts at jumpCrippleTime on landing and counts down, so SpeedMultiplier ramps movement from
    /// zero back to full.
    /// </summary>
    float m_postJumpTime;

    [SerializeField] float animationSpeed = 1.0f;

    // Update and smoke stuff
    float m_smoke_interval = 0.5f;
    /// <summary>
    /// Smoke bookkeeping: the speed counter sums speed changes and is zeroed every m_smoke_interval
    /// seconds, and smoke only fires after a direction change.
    /// </summary>
    float m_smoke_intervalCounter;
    float m_smoke_speedCounter;
    float m_smoke_speedFactor = 0.75f;
    bool m_smoke_shouldAnimate;

    //invincible counter
    float m_inv_counter;
    /// <summary>
    /// A duration of 0 or less never expires in UpdateInvincibleAnimation.
    /// </summary>
    float m_inv_duration;

    AudioSource m_TouchSound;

    #region Skin Changer
    
    public void SetSkin(string name)
    {
        spine.SetSkin(name);
    }

    public void Attach(Sprite sprite, string slot)
    {
        // Reuses the attacher if one is already on the skeleton object; animation override is
        // enabled only while a sprite is given.
        SpriteAttacher sa = spine.gameObject.GetOrAddComponent<SpriteAttacher>();
        sa.sprite = sprite;
        sa.slot = slot;
        sa.overrideAnimation = (sprite != null);
        if (sprite != null)
        {
            sa.Initialize(true);
            sa.Attach();
        }
        else
        {
            // A null sprite leaves the attacher unattached and reinitializes the skeleton instead.
            spine.Initialize(true);
        }
    }

    public void AttachBody(Sprite sprite)
    {
        // The slot strings here and in AttachHat must match slot names in the Spine skeleton.
        Attach(sprite, "BUM");
    }

    public void AttachHat(Sprite sprite)
    {
        Attach(sprite, "CAP_");
    }

    #endregion

    #region Jump

    public void Jump()
    {
        if (m_state != PlayerState.Run) return;
        if (m_isJumping || m_jumpCooldown > 0) return;

        // Half the configured time for the rise and half for the fall; e.g. jumpTime 0.8 with an
        // altering multiplier of 2 gives 0.8 / 2 * 2 = 0.8 s per half.
        float jumpTime = SingletonSO<BRConfig>.Instance.jumpTime / 2 * TimeScaleMultiplier;
        
        m_jumpSequence = DOTween.Sequence();
        m_jumpSequence.AppendCallback(JumpStart);
        // Rises to -jumpHeight on local Z with an ease-out and returns to 0 with an ease-in, so
        // the arc slows at the top.
        m_jumpSequence.Append(jumpTarget.DOLocalMoveZ(-SingletonSO<BRConfig>.Instance.jumpHeight, jumpTime).SetEase(Ease.OutSine));
        m_jumpSequence.Append(jumpTarget.DOLocalMoveZ(0, jumpTime).SetEase(Ease.InSine));
        m_jumpSequence.AppendCallback(JumpEnd);
    }
    
    void JumpStart()
    {
        SingletonMono<App>.Instance.game.SetSpeedMultiplier(SingletonSO<BRConfig>.Instance.jumpGameSpeedMultiplier);
        m_isJumping = true;
        sortedObject.IsPaused = true;
        sortingOrder.SetSortingOrder(0, "FG");
        // Runs after m_isJumping is set so SpeedMultiplier returns the jump value; e.g. a
        // multiplier of 0.5 halves the current velocity at take-off.
        m_speed *= SpeedMultiplier;
    }

    void JumpEnd()
    {
        SingletonMono<App>.Instance.game.ResetSpeedMultiplier();
        m_isJumping = false;
        // Cooldown and cripple timers both start at landing, not at take-off.
        m_jumpCooldown = SingletonSO<BRConfig>.Instance.jumpCooldown;
        m_postJumpTime = SingletonSO<BRConfig>.Instance.jumpCrippleTime;
        sortedObject.IsPaused = false;
    }

    /// <summary>
    /// Killing the sequence stops its JumpEnd callback from running later. JumpEnd is then called
    /// directly even when no jump was active, so a hit also starts the cooldown and cripple time
    /// and resets the game speed multiplier.
    /// </summary>
    void StopJump()
    {
        if (m_jumpSequence != null) m_jumpSequence.Kill();
        JumpEnd();
    }

    float SpeedMultiplier
    {
        get
        {
            if (m_isJumping) return SingletonSO<BRConfig>.Instance.jumpMoveSpeedMultiplier / TimeScaleMultiplier;
            // When not jumping, the result is 1 minus the fraction of cripple time left; e.g.
            // cripple 1 s with 0.25 s left gives 0.75. Negative remaining time clamps to 0, which
            // gives 1, and a cripple time of 0 also gives 1.
            return 1f - (SingletonSO<BRConfig>.Instance.jumpCrippleTime > 0 ? Mathf.Clamp01(m_postJumpTime / SingletonSO<BRConfig>.Instance.jumpCrippleTime) : 0f);
        }
    }
    float TimeScaleMultiplier
    {
        get
        {
            // When enabled, the jump game-speed multiplier also stretches the jump tween and
            // divides the in-air move speed.
            return SingletonSO<BRConfig>.Instance.jumpAltersTimeScale ? SingletonSO<BRConfig>.Instance.jumpGameSpeedMultiplier : 1f;
        }
    }

    /// <summary>
    /// Speed and acceleration always take the multiplier. Lean and animation rate take it only
    /// while jumping, so the post-landing ramp slows movement but not the animation. Footsteps are
    /// silenced in the air.
    /// </summary>
    void Calibrate()
    {
        deadZone = SingletonSO<BRConfig>.Instance.playerTouchDeadzone;

        float sm = SpeedMultiplier;

        speed = SingletonSO<BRConfig>.Instance.playerSpeed * sm;
        acceleration = SingletonSO<BRConfig>.Instance.playerAccel * sm;

        if (m_isJumping)
        {
            lean = SingletonSO<BRConfig>.Instance.playerLean * sm;
            animationSpeed = SingletonSO<BRConfig>.Instance.playerAnimationSpeed * sm;
            footsteps.speed = 0;
        }
        else
        {
            lean = SingletonSO<BRConfig>.Instance.playerLean;
            animationSpeed = SingletonSO<BRConfig>.Instance.playerAnimationSpeed;
            footsteps.speed = animationSpeed;
        }
        SetAnimationSpeed(animationSpeed);


    }

    void SetAnimationSpeed(float animationSpeed)
    {
        spine.timeScale = animationSpeed;
        if (spineShadow != null) spineShadow.timeScale = animationSpeed;
    }

    #endregion

    #region Unity

    void OnDrawGizmos()
    {
        // In the editor this keeps the serialized fields showing the current config values.
        if (!Application.isPlaying) Calibrate();
    }

    void LateUpdate()
    {
        Calibrate();
    }

    void Awake()
    {
        player = this;
        Calibrate();

        // Flash values written through sharedMaterial apply to every renderer that shares this
        // material.
        m_spineMat = spine.GetComponent<MeshRenderer>().sharedMaterial;

        _c = GetComponent<BoxCollider>();

        // SORTING
        this.gameObject.GetOrAddComponent<BR_SortedObject>();


        // INVINCIBILITY TWEEN
        m_spineTween = new FloatPingPong(SingletonSO<BRConfig>.Instance.playerFlashInterval);
        // Starts with no flash.
        m_spineMat.SetFloat("_FillPhase", 0);
        m_invincible = false;
        
        // AUDIO
        m_TouchSound = Audio.Get("SFX_Run_1");
    }

    public void ModifyHealth(float amount)
    {
        // Any gain pauses degeneration for half a second, while losses do not; the clamp means 0.9
        // + 0.3 gives 1.
        if (amount > 0) PauseHealthDegen(0.5f);
        Health = Mathf.Clamp01(Health + amount);
    }
    
    /// <summary>
    /// Call this to flash the player. A duration of 0 or less keeps it on.
    /// </summary>
    /// <param name="duration"></param>
    public void SetInvincible(float duration)
    {
        m_invincible = true;
        // Calling again restarts the counter with the new duration.
        m_inv_duration = duration;
        m_inv_counter = 0;
        print("Invincible: "+duration);
    }

    void UpdateInvincibleAnimation()
    {
        // The test flag keeps this running even when m_invincible is false.
        if (isInvincible)
        {

            // time for tween
            m_inv_counter += Time.deltaTime;

            m_spineTween.Tick(Time.deltaTime);

            // set player flash
            float flash = m_spineTween.Value * (SingletonSO<BRConfig>.Instance.playerFlashMax - SingletonSO<BRConfig>.Instance.playerFlashMin) + SingletonSO<BRConfig>.Instance.playerFlashMin;
            m_spineMat.SetFloat("_FillPhase", flash);

            // With duration 0 or less this branch never runs, so only a new SetInvincible call
            // changes the state.
            if (m_inv_duration > 0 && m_inv_counter > m_inv_duration)
            {
                m_inv_counter = m_inv_duration = 0;
                m_spineMat.SetFloat("_FillPhase", 0);
                m_invincible = false;
            }
        }
    }

    // On New Run
    public void Reset()
    {
        // Leaves state, invincibility and velocity as they were.
        Health = 1.0f;
        m_postJumpTime = 0;
        m_jumpCooldown = 0;
    }

    #endregion

    #region Controls

    public void Left()
    {
        ChangeDirection(-1);
    }

    public void Right()
    {
        ChangeDirection(1);
    }
    
    public void Stop()
    {
        direction = 0;
    }

    /// <summary>
    /// Only a real change of direction arms the smoke; Stop never arms it.
    /// </summary>
    void ChangeDirection(float dir)
    {
        if (direction != dir)
        {
            direction = dir;
            m_smoke_shouldAnimate = true;
        }
    }

    #endregion

    #region Animations

    public void SetState(PlayerState state)
    {
        m_state = state;
        // Hide deactivates only the main skeleton object, and a shadow skeleton stays active.
        spine.gameObject.SetActive(state != PlayerState.Hide);

        switch (state)
        {
            case PlayerState.Run:
                // Clears any pose left over from HIT before RUN loops again.
                spine.skeleton.SetToSetupPose();
                spine.PlayAnimation("RUN", true, 0f);

                if (spineShadow != null)
                {
                    spineShadow.skeleton.SetToSetupPose();
                    spineShadow.PlayAnimation("RUN", true, 0f);
                }

                footsteps.Reset();

                break;
            case PlayerState.Hit:
                spine.PlayAnimation("HIT", false, 0f);

                if (spineShadow != null) spineShadow.PlayAnimation("HIT", false, 0f);

                footsteps.Stop();
                StopJump();

                m_TouchSound.Stop();
                break;
            default:
                break;
        }

    }

    #endregion

    #region Update

    void UpdateTouchSound()
    {
        // Plays while the button is held and stops on release, in every state.
        if(Input.GetMouseButtonDown(0))
        {
            AudioUtil.Restart(m_TouchSound);
            m_TouchSound.Play();
        }

        if(Input.GetMouseButtonUp(0))
        {
            m_TouchSound.Stop();
        }
    }


    public void UpdateInput()
    {

        //keyboard input
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }

        UpdateTouchSound();

        //touch input
        if (Input.GetMouseButton(0))
        {
            Vector3 pos = Constants.mouseWorldPosition;
            // e.g. with deadZone 0.5, a touch 0.3 to the right stops the player and a touch 0.8 to
            // the right moves it right.
            float dist = pos.x - transform.position.x;
            if (Mathf.Abs(dist) > deadZone)
            {
                if (dist > 0) Right();
                else Left();
            }
            else Stop();
        }
        else Stop();

        // Both timers keep going negative; every check on them uses > 0 or a clamp.
        m_jumpCooldown -= Time.deltaTime;
        m_postJumpTime -= Time.deltaTime;

        // Eases toward the target by acceleration * dt of the gap each frame; e.g. 10 * 0.016
        // covers 16% of the gap. Zero acceleration snaps straight to the target.
        float speed = acceleration > 0 ? Mathf.Lerp(m_speed, this.speed * direction, acceleration * Time.deltaTime) : this.speed * direction;

        // Receives the change before m_speed is overwritten.
        UpdateSmokeAnimation(m_speed - speed);
        
        m_speed = speed;

        Vector3 p = transform.position;
        p.x += m_speed * Time.deltaTime;
        transform.position = p;

        // Tilt follows the input direction at a fixed rate of 5 rather than the actual velocity.
        m_lean = Mathf.Lerp(m_lean, direction * lean, 5f * Time.deltaTime);

        // Only the Z angle changes; X and Y keep their current values.
        tiltTarget.localEulerAngles = new Vector3(tiltTarget.localEulerAngles.x, tiltTarget.localEulerAngles.y, m_lean);

        UpdateInvincibleAnimation();
    }

    void UpdateSmokeAnimation(float deltaSpeed)
    {
        m_smoke_speedCounter += Mathf.Abs(deltaSpeed);

        // The threshold uses the configured speed field, not the velocity; e.g. speed 8 needs more
        // than 6 of accumulated change within one interval.
        if (m_smoke_shouldAnimate && m_smoke_speedCounter > speed * m_smoke_speedFactor)
        {
            SpinePlay s = SingletonMono<BR_AnimationManager>.Instance.GetSpine("Smoke");
            s.transform.ReparentAndReset(transform.parent);
            s.transform.position = transform.position;
            // The smoke faces opposite to the new direction.
            s.transform.SetScaleX(-direction);
            s.Play();

            m_smoke_speedCounter = 0;
            m_smoke_shouldAnimate = false;
        }

        m_smoke_intervalCounter -= Time.deltaTime;
        // The accumulated change is dropped every interval, but an armed direction change stays
        // armed until smoke plays.
        if (m_smoke_intervalCounter < 0)
        {
            m_smoke_intervalCounter = m_smoke_interval;
            m_smoke_speedCounter = 0;
        }

    }

    float _healthDegenPauseTimer;
    public bool isHealthDegenPaused { get { return _healthDegenPauseTimer > 0; } }
    /// <summary>
    /// Replaces any remaining pause rather than adding to it.
    /// </summary>
    void PauseHealthDegen(float dt)
    {
        _healthDegenPauseTimer = dt;
    }

    public void UpdateHealth()
    {
        // While paused, health does not degenerate at all.
        if (_healthDegenPauseTimer > 0)
        {
            _healthDegenPauseTimer -= Time.deltaTime;
            return;
        }

        // Loss per second is the base rate plus difficulty times the per-difficulty rate; e.g.
        // 0.02 + 2 * 0.01 = 0.04 per second empties full health in 25 s.
        float healthChange = -(SingletonSO<BRConfig>.Instance.healthDegeneration + SingletonMono<App>.Instance.game.DifficultyFactor * SingletonSO<BRConfig>.Instance.healthDegenerationForDifficulty) * Time.deltaTime;
        ModifyHealth(healthChange);
        SingletonMono<App>.Instance.game.healthLost += healthChange;
    }

   
    #endregion

}
