using UnityEngine;

/// <summary>
/// Moves this object toward the target plus offset each frame. Axes that are locked keep their
/// current value.
/// </summary>
public class FollowTargetSmooth : MonoBehaviour {
    public Transform target = null;
    public Vector3 offset;
    public float damping = 0;

    public bool lockX;
    public bool lockY;
    public bool lockZ;

	void Update () {

        // A positive damping eases the object toward the target, covering damping times deltaTime
        // of the gap each frame. Zero or less snaps it straight there.
        Vector3 position = damping > 0 ? Vector3.Lerp(transform.position, target.position + offset, damping * Time.deltaTime) : 
                    target.position + offset;

        this.transform.position = new Vector3(
            lockX ? transform.position.x : position.x,
            lockY ? transform.position.y : position.y,
            lockZ ? transform.position.z : position.z);
	}

    /// <summary>
    /// Jumps straight to the target, ignoring damping and the axis locks.
    /// </summary>
    public void Snap()
    {
        this.transform.position = this.target.position + this.offset;
    }
}
