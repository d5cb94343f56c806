/*
 * Rolls a two-sprite ring obstacle across and back, spinning its sprites to match. Awake first
 * caches the Back and Front sprites and the BR_Obstacle, then subscribes to its colour changes.
 * Calibrate has to come first because the subscription needs the obstacle. The movement heads
 * toward the centre from whichever side of x 0 the object starts on, by WIDTH times amount. It
 * plays a sound, waits delayBetweenRolls, then rolls back with another sound. Each frame, Cycle
 * turns the sprites by the horizontal distance moved since the last frame. In edit mode, gizmo
 * drawing re-fetches references and applies the current colour's sprites as a preview.
 */
using DG.Tweening;
using SYLELIX;
using UnityEngine;

public class E_TackleRingBlocker : E_Behaviour
{
    private SpriteRenderer[] sprites;
    private BR_Obstacle obstacle;

    private float m_PositionX;
    private float m_RotationSpeed = -100;

    public float delayBetweenRolls = 0.0f;

    public float amount = 0.5f;

    private void Awake() 
    {
        Calibrate();
        obstacle.OnChangeColor += OnChangeColor;
    }

    protected override void InitializeMovement()
    {
        bool xAxisPositive = this.transform.position.x > 0.0f;

        int speed = 300;

        Begin(0, false);
    
        PlaySound("TACKLE RING 1");
        MoveByX(WIDTH * amount * (xAxisPositive ? -1 : 1), speed, Ease.InOutQuad, true);
        Wait(delayBetweenRolls);

        PlaySound("TACKLE RING 1");
        MoveByX(-WIDTH * amount * (xAxisPositive ? -1 : 1), speed, Ease.InOutQuad, true);
        End();
    }

    private void Update()
    {
        Cycle();
    }

    private void Cycle()
    {
        // This is the distance moved this frame, not a per-second rate.
        float speed = this.transform.position.x - m_PositionX;
        m_PositionX = this.transform.position.x;

        foreach(var sprite in sprites)
        {
            Vector3 r = sprite.transform.localEulerAngles;
            // Multiplying by −100 makes rightward motion turn the sprites clockwise. For example,
            // 2 units moved with deltaTime 0.016 adds −3.2 degrees.
            r.z += Time.deltaTime * speed * m_RotationSpeed;
            sprite.transform.localEulerAngles = r; 
        }
    }

    private void OnChangeColor(StageColor c)
    {
        Sprite sprite = SingletonMono<BR_ObstacleManager>.Instance.GetObstacleSprite(c, "TR.F");

        // The obstacle's own sprite is replaced only when a TR.F sprite exists for the colour. The
        // Back and Front renderers get whatever lookup returns.
        if(sprite != null)
        {
            obstacle.m_SpriteRenderer.sprite = sprite;
        }

        sprites[0].sprite = SingletonMono<BR_ObstacleManager>.Instance.GetObstacleSprite(c, "TR.B");
        sprites[1].sprite = SingletonMono<BR_ObstacleManager>.Instance.GetObstacleSprite(c, "TR.F");
    }

    private void Calibrate()
    {
        // Sprites are looked up once. This relies on children named Back and Front, each with a
        // SpriteRenderer, and on Back staying at index 0.
        if(sprites == null)
        {
            sprites = new SpriteRenderer[] 
            { 
                this.transform.Find("Back").GetComponent<SpriteRenderer>(), 
                this.transform.Find("Front").GetComponent<SpriteRenderer>()
            };
        }

        // The obstacle is fetched again on every call, unlike the cached sprites.
        obstacle = this.GetComponent<BR_Obstacle>();
    }

    protected override void OnDrawGizmos() 
    {
        base.OnDrawGizmos();
        if(!Application.isPlaying)
        {
            Calibrate();
            OnChangeColor(obstacle.Color);
        }
    }
}
