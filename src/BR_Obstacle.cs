/*
 * Runs in the editor to set an obstacle up, and ends the game when the player touches it. While
 * the game is not playing, OnDrawGizmos adds any missing sprite renderer, trigger collider and
 * shadow caster, and measures their sizes. It also copies the parent field section's color through
 * SetColor. SetColor picks a matching Spine skin or sprite and notifies OnChangeColor listeners.
 * FIX_SORTING and FIX_SPINE_CENTERING rework the sorting components and the Spine child's offset.
 */
using System;
using UnityEngine;
using SYLELIX;
using Spine.Unity;
using UnityEngine.Rendering;

public class BR_Obstacle : MonoBehaviour, ISizeable
{
    /// <summary>
    /// Raised with the new color at the end of every SetColor call.
    /// </summary>
    public System.Action<StageColor> OnChangeColor;

    public string Code;

    [SerializeField]
    [HideInInspector]
    public StageColor Color;

    [SerializeField]
    [HideInInspector]
    private Vector2 size;

    [SerializeField]
    [HideInInspector]
    public BoxCollider m_Collider;

    [SerializeField]
    [HideInInspector]
    public SpriteRenderer m_SpriteRenderer;

    [SerializeField]
    [HideInInspector]
    private BR_ShadowCaster m_Shadow;

    [SerializeField]
    [HideInInspector]
    private SkeletonAnimation m_Spine;

    /// <summary>
    /// Last section color applied by CalibrateColor, kept so that an unchanged color is not applied
    /// again.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private StageColor m_CalibratedColor;

    public Vector2 Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    public void SetColor(StageColor color)
    {
        this.Color = color;
        if (m_Spine != null)
        {
            // Skin names join the uppercased Code and the uppercased color name with an
            // underscore.
            m_Spine.SetSkin(string.Format("{0}_{1}", Code.ToUpper(), color.ToString().ToUpper()));
        }
        if (m_SpriteRenderer != null)
        {
            Sprite obstacleSprite = SingletonMono<BR_ObstacleManager>.Instance.GetObstacleSprite(color, this.Code);
            // If no sprite exists for this color, the current sprite stays as it is.
            if (obstacleSprite != null)
            {
                this.m_SpriteRenderer.sprite = obstacleSprite;
            }
        }
        if (this.OnChangeColor != null)
        {
            this.OnChangeColor(color);
        }
    }

    private void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            this.Calibrate();
            this.CalibrateColor();
        }
    }

    /// <summary>
    /// Replaces SortingOrder, SortingGroup and any existing BR_SortedObject with a single
    /// BR_SortedObject that carries over the old Offset. Code TR instead gets one on its Front and
    /// Back children, without the offset.
    /// </summary>
    public void FIX_SORTING()
    {
        float offset = 0;
        var sortingOrder = GetComponent<SortingOrder>();
        if (sortingOrder != null)
        {
            DestroyImmediate(sortingOrder);
        }
        var sortingGroup = GetComponent<SortingGroup>();
        if (sortingGroup != null)
        {
            DestroyImmediate(sortingGroup);
        }
        var sortedObject = GetComponent<BR_SortedObject>();
        if (sortedObject != null)
        {
            offset = sortedObject.Offset;
            DestroyImmediate(sortedObject);
        }
        if (Code == "TR")
        {
            transform.Find("Front").GetOrAddComponent<BR_SortedObject>();
            transform.Find("Back").GetOrAddComponent<BR_SortedObject>();
        }
        else
        {
            gameObject.GetOrAddComponent<BR_SortedObject>().Offset = offset;
        }
    }

    private void CalibrateColor()
    {
        BR_FieldSection section = base.GetComponentInParent<BR_FieldSection>();
        if (section != null)
        {
            // Skips SetColor when the section color was already applied, since this runs on every
            // gizmo draw.
            if (this.m_CalibratedColor == section.color)
            {
                return;
            }
            this.m_CalibratedColor = section.color;
            this.SetColor(section.color);
        }
    }

    /// <summary>
    /// Takes the sprite size from the renderer bounds. The shadow reads the collider bounds before
    /// the collider depth is set to 20.
    /// </summary>
    private void Calibrate()
    {
        if (this.m_SpriteRenderer == null)
        {
            this.m_SpriteRenderer = base.gameObject.PYAddComponent<SpriteRenderer>();
        }
        if (this.m_Collider == null)
        {
            this.m_Collider = base.gameObject.PYAddComponent<BoxCollider>();
            this.m_Collider.isTrigger = true;
        }
        if (this.m_Shadow == null)
        {
            this.m_Shadow = base.gameObject.PYAddComponent<BR_ShadowCaster>();
        }
        if (this.m_SpriteRenderer != null)
        {
            this.size = this.m_SpriteRenderer.bounds.size;
        }
        if (m_Spine == null)
        {
            m_Spine = gameObject.GetComponentInChildren<SkeletonAnimation>();
        }
        this.m_Shadow.c_size = this.m_Collider.bounds.size;
        this.m_Collider.size = new Vector3(this.m_Collider.size.x, this.m_Collider.size.y, 20f);
    }

    void FIX_SPINE_CENTERING()
    {
        var spine = GetComponentInChildren<SkeletonAnimation>();
        if (spine != null)
        {
            // Loads the prefab named after the current sprite from Resources to read its Spine
            // child's local offset.
            var origin = Resources.Load<BR_Obstacle>("Obstacle/Prefabs/" + m_SpriteRenderer.sprite.name);
            var offset = origin.GetComponentInChildren<SkeletonAnimation>().transform.localPosition;
            if (spine.transform.localPosition != offset)
            {
                // Moves the root by the Spine child's drift from its prefab offset and resets the
                // child to that offset, so the visible position stays put.
                transform.position = transform.TransformPoint(spine.transform.localPosition - offset);
                spine.transform.localPosition = offset;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Passes the object's name to GameOver, and plays the hit sound only when GameOver
            // returns true.
            if (SingletonMono<App>.Instance.GameOver(gameObject, name))
            {
                SYLELIX.Audio.Play("HIT OBSTACLE", 0f, false);
            }
        }
    }
}
