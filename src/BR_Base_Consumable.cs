/*
 * Base class for pickups. The player entering its trigger calls Consume, and the base Consume
 * plays a "Collect" Spine animation at the pickup's position. Subclasses override Consume and call
 * the base. In edit mode, gizmo drawing caches the renderer and collider and takes Size from the
 * sprite bounds.
 */
using UnityEngine;
using SYLELIX;

public class BR_Base_Consumable : MonoBehaviour, ISizeable {
    [SerializeField]
    [HideInInspector]
    public BoxCollider m_Collider;
    [SerializeField]
    [HideInInspector]
    public SpriteRenderer m_SpriteRenderer;

    [SerializeField]
    Vector2 size;
	public Vector2 Size {
		get{return size;}
		set{ size = value;}
	}

    protected virtual void Start() {
        // The trigger is a fixed 80-unit cube whatever the sprite size.
        m_Collider.size = new Vector3(80, 80, 80);
    }

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			Consume ();
		}
	}

	public virtual void Consume () {
        var ripple = BR_AnimationManager.Instance.GetSpine("Collect");
        ripple.transform.ReparentAndReset(transform.parent);
        // The world position is set after reparenting, so the ripple lands on the pickup even if
        // ReparentAndReset changes the local transform.
        ripple.transform.position = transform.position;
        ripple.Play();
	}

	void OnDrawGizmos ()
	{
		if (!Application.isPlaying) {
			m_SpriteRenderer = gameObject.GetOrAddComponent<SpriteRenderer>();
			if (m_SpriteRenderer != null) {
				size = m_SpriteRenderer.bounds.size;
			}
			m_Collider = GetComponent<BoxCollider>();
		}

    }


}
