/*
 * Positions, sizes and fades a separate shadow sprite for this object relative to a light. The
 * caster registers with the shadow manager while enabled, and CalibrateShadow takes one shadow
 * renderer and one light. Rotate stretches the shadow along the light direction, while Skew keeps
 * it upright, flips and scales it, and sets a skew value on the shadow's material.
 */
using UnityEngine;
using SYLELIX;

public class BR_ShadowCaster : MonoBehaviour {

    public enum CastMethod
    {
        Rotate, Skew
    }

    [SerializeField] public CastMethod method;

    [SerializeField, HideInInspector] private SpriteRenderer sr;

    [SerializeField] private Sprite shadowSprite;

    /// <summary>
    /// m_size is refreshed from the sprite bounds by Calibrate; c_size is subtracted in the
    /// shadow's vertical offset.
    /// </summary>
    [SerializeField, HideInInspector] public Vector2
        m_size = new Vector2(64, 64),
        c_size; // shadowCasterSize

    [SerializeField] public bool disableRotation;

    private Vector2 m_spriteSize;

     /// <summary>
     /// At 1 nothing is subtracted from the length; at 0 the full object height is subtracted.
     /// </summary>
     public float lengthFactor = 1.0f;

    public float height;
    
    BR_ShadowManager ShadowManager;

    public static BR_ShadowCaster Begin(SpriteRenderer sr)
    {
        // Reuses an existing caster on the object if there is one.
        BR_ShadowCaster sc = sr.gameObject.GetOrAddComponent<BR_ShadowCaster>();
        sc.sr = sr;
        return sc;
    }

    #region Unity
    void OnEnable()
    {
        // Awake runs before OnEnable, so the manager reference is already set here.
        ShadowManager.Register(this);
    }

    void OnDisable()
    {
        ShadowManager.Unregister(this);
    }

    void Awake()
    {
        ShadowManager = SingletonMono<BR_ShadowManager>.Instance;
    }

    void Start()
    {
        Calibrate();
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying) Calibrate();
    }
    #endregion

    #region Public
    void Calibrate()
    {
        if(sr == null)
        {
            sr = GetComponent<SpriteRenderer>();
        }

        if(sr != null)
        {
            // World-space size of the rendered sprite.
            m_size = sr.bounds.size;
        }
    }

    public void CalibrateShadow(SpriteRenderer shadow, BR_LightSource light)
    {
        // Position and size

        Vector3 rel = transform.position - light.transform.position;

        // Falls off with squared distance; e.g. at half the radius 1 - 0.25 = 0.75, times the
        // manager factor and the sprite alpha. Beyond the radius it goes negative and the method
        // returns without moving the shadow.
        float intensity = (1 - ((rel.sqrMagnitude /(light.radius * light.radius)))) * ShadowManager.alphaFactor * (sr != null ? sr.color.a: 1);
        shadow.color = shadow.color.SetAlpha(intensity);

        if (intensity <= 0) return;
       
        // Set sprite

        if(shadowSprite != null)
        {
            // Priority order: the assigned shadow sprite, then the object's own sprite, then the
            // manager's default.
            shadow.sprite = shadowSprite;
        }
        else if(sr != null && sr.sprite != null)
        {
            shadow.sprite = sr.sprite;
        }
        else
        {
            shadow.sprite = ShadowManager.shadowSprite;

        }

        // calculate dir
        Vector3 dir = rel.normalized;

        Vector3 shadowSize = shadow.sprite.bounds.size;


        // automatically add a bit to length to account for inclines
        float factor = 0;
        if (ShadowManager.lengthFactor > 0)
        {
            // adjacent to right angle triangle
            float u = m_size.y;
            // opposite to right angle triangle
            float o = Mathf.Abs(light.transform.position.z - (u));
            // right angle triangle's inner angle
            float li = Mathf.Atan2(o, rel.magnitude);

            // Since tan(li) = o / distance, this equals height * distance / o; e.g. height 2,
            // light z 10 and distance 4 give 2 * 4 / 8 = 1 before lengthFactor.
            factor = u / Mathf.Tan(li) * ShadowManager.lengthFactor; // length is tan
        }

        // if lengthFactor is 0 and object is circle, then shadow should be 0,
        factor -= m_size.y * (1-lengthFactor);

        switch (method)
        {


            case CastMethod.Rotate:

                // scale
                shadow.transform.localScale = new Vector3(
                   m_size.x / shadowSize.x,
                   (m_size.y / shadowSize.y + factor / shadowSize.y) * (disableRotation ? Mathf.Sign(dir.y) : 1), 1);

                // position

                shadow.transform.position =
                    transform.position +
                    dir * (m_size.y + factor) / 2 -
                    new Vector3(0, (m_size.y - c_size.y) / 2 + height);

                // rotaiton
                shadow.transform.eulerAngles = disableRotation ? Vector3.zero : new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);
                  
                break;


            case CastMethod.Skew:


                // here we know direction
                float x = Mathf.Sign(rel.x); // horizontal flip
                float y = Mathf.Sign(rel.y); // vertical flip


                // rotation relative to camera
                float angle = Mathf.Abs(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90); 
                // This resolves 90 and 270 too small and 180 too big
                for ( ; angle > 90; angle -= 180) { }

                // 0 - 90
                float ratio = Mathf.Abs(angle) / 45;

                // vertical factor: 0-45 becomes 1 and 45-90 becomes 0
                float vFactor = 1 - Mathf.Clamp((ratio-1), 0, 1);



                // set scale from delta xy
                shadow.transform.localScale =
                    new Vector3(
                        (m_size.x / shadowSize.x ) * x,
                        (m_size.y / shadowSize.y + factor / shadowSize.y) * y * vFactor, 1);

                // set position
                shadow.transform.position =
                    transform.position +
                    dir * (m_size.y + factor) / 2 -
                    new Vector3(0, (m_size.y - c_size.y) / 2 + height);

                // zero rotation
                shadow.transform.eulerAngles = Vector3.zero;


                // skew
                shadow.material.SetFloat("_HorizontalSkew", Mathf.Clamp01(ratio));

                // e.g. angle 60 gives ratio 1.33, vFactor 0.67 and skew clamped to 1.
                break;
        }

        


    }
    #endregion 



}
