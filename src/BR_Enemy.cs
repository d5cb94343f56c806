/*
 * A hand obstacle that ends the run when the player touches it. Calibrate fills in any missing
 * component references, gives a default sprite, and fits the box collider and shadow to the
 * sprite. It runs at Start and on every editor gizmo draw. The FIX_ methods rebuild sorting
 * components or unwrap the object from a formation parent, and they use DestroyImmediate.
 */
using UnityEngine;
using System.Linq;
using SYLELIX;

public class BR_Enemy : MonoBehaviour {
    [SerializeField]
    [HideInInspector]
    public SpriteRenderer _sr;
    [SerializeField]
    [HideInInspector]
    public BoxCollider _bc;
    [SerializeField]
    [HideInInspector]
    public Sprite sprite;
    [SerializeField]
    [HideInInspector]
    public BR_SortedObject _so;
    [SerializeField]
    [HideInInspector]
    public BR_ShadowCaster _sc;

    void Start() {
        Calibrate();
    }

    void OnDrawGizmos() {
        if (!Application.isPlaying) {
            Calibrate();
            if (sprite != null) {
                SetSprite(sprite);
            }
        }
    }

    void Calibrate() {
        if (_sr == null) {
            _sr = GetComponent<SpriteRenderer>();
        }
        if (_sr.sprite == null) {
            // First throws if HandSprites is empty.
            _sr.sprite = BRStageConfig.Instance.HandSprites.First();
        }
        if (_bc == null) {
            _bc = GetComponent<BoxCollider>();
        }
        if (_so == null) {
            _so = gameObject.GetOrAddComponent<BR_SortedObject>();
        }
        if (_sc == null) {
            _sc = BR_ShadowCaster.Begin(_sr);
        }
        //Setup Collider Size and Position
        if (_sr.sprite != null) {
            // The centre x is reset to 0 and the width is set absolutely on each run, so repeated
            // gizmo calls do not build up offsets. For a 100×200 sprite, the centre y is −70 and
            // the width is 65.
            _bc.center = new Vector3(0, -_sr.sprite.bounds.size.y / 2f * 0.7f, _bc.center.z);
            _bc.size = new Vector3(_sr.sprite.bounds.size.x * 0.65f, _bc.size.y, 20);
            // This uses the collider's world-space bounds, so scale and rotation show up in the
            // shadow size.
            _sc.c_size = _bc.bounds.size;

            var spriteName = _sr.sprite.name;
            if (new[] {
                "1_PALM_LEFT",
                "1_POINT_RIGHT",
                "LOWBROW_LEFT",
                "RIGHT_POINT",
                "SNARL_LEFT",
                "SNARL_LEFT-1",
                "YOU_LEFT"
            }.Contains(spriteName)) {
                var percentCol = .15f;
                // For a 100-wide sprite, the width goes from 65 to 57.5 and the centre x moves to
                // −10. The second list moves the centre to +10 instead.
                _bc.size -= new Vector3(_sr.sprite.bounds.size.x * percentCol / 2f, 0);
                _bc.center -= new Vector3(_sr.sprite.bounds.size.x * percentCol - 5, 0);
            } else if (new[] {
                "1_PALM_RIGHT",
                "1_POINT_LEFT",
                "LEFT_POINT",
                "LOWBROW_RIGHT",
                "SNARL_RIGHT",
                "SNARL_RIGHT-1",
                "SUCK_RIGHT"
            }.Contains(spriteName)) {
                var percentCol = .15f;
                _bc.size -= new Vector3(_sr.sprite.bounds.size.x * percentCol / 2f, 0);
                _bc.center += new Vector3(_sr.sprite.bounds.size.x * percentCol - 5, 0);
            }
        }
    }

    /// <summary>
    /// Removes the SortingOrder, SortingGroup and BR_SortedObject components, then adds a fresh
    /// BR_SortedObject. The old Offset carries over, or it is 0 if there was no old one.
    /// </summary>
    public void FIX_SORTING() {
        var offset = 0.0f;
        
        //Destroy old material sort
        var sortingOrder = GetComponent<SortingOrder>();
        if (sortingOrder != null) {
            DestroyImmediate(sortingOrder);
        }

        var sortingGroup = GetComponent<UnityEngine.Rendering.SortingGroup>();
        if (sortingGroup != null) {
            DestroyImmediate(sortingGroup);
        }

        //Destory old SortLayer
        var sortedObject = GetComponent<BR_SortedObject>();
        if (sortedObject != null) {
            offset = sortedObject.Offset;
            DestroyImmediate(sortedObject);
        }

        // DestroyImmediate has already removed the old component, so this always adds a new one.
        gameObject.GetOrAddComponent<BR_SortedObject>().Offset = offset;
        
    }


    void FIX_STATIC_HAND() {
        if (GetComponent<E_ZLine>() != null) {
            DestroyImmediate(GetComponent<E_ZLine>());
        }
        // The object moves up to its grandparent, or to the root if there is none. Destroying the
        // old formation parent also destroys any other children it still holds.
        if (transform.parent != null && transform.parent.GetComponent<BR_Enemy_Formation>()) {
            var pt = transform.parent;
            transform.SetParent(pt.parent);
            DestroyImmediate(pt.gameObject);
        }
        
    }

    /// <summary>
    /// The collider is not refitted here; that happens on the next Calibrate.
    /// </summary>
    public void SetSprite(Sprite sprite) {
        this.sprite = sprite;
        _sr.sprite = sprite;
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            // The hit sound plays only when GameOver returns true. A null sprite passes a null
            // name.
            if (App.Instance.GameOver(gameObject, _sr.sprite != null ? _sr.sprite.name : null)) {
                Audio.Play("HIT HAND");                
            }
        }
    }

}
