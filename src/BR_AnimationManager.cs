/*
 * Registers animation prefabs by name and spawns them through PoolingUtils. In the editor, gizmo
 * drawing keeps the prefab array in step with Resources/Animations. At runtime, OnInitialize
 * pre-pools each prefab and builds the name lookup that Get and GetSpine use.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using SYLELIX;

public class BR_AnimationManager : SingletonMono<BR_AnimationManager> 
{
	[System.Serializable]
	public class PooledPrefab
	{
		public GameObject Prefab;
		public int poolSize;
	}

	public PooledPrefab[] prefabs = new PooledPrefab[0];
	Dictionary<string, GameObject> dictionary = new Dictionary<string, GameObject>();

	protected override void OnInitialize ()
	{
		base.OnInitialize ();
		// In edit mode, nothing is pooled or registered, so Get would find an empty dictionary.
		if (!Application.isPlaying) {
			return;
		}

        for (var i = 0; i < prefabs.Length; i++) {
            PooledPrefab item = prefabs[i];
            if (item.poolSize > 0) {
                PoolingUtils.Pool(item.Prefab, item.poolSize);
            }
            // The key is the prefab's name, so two prefabs with the same name leave only the later
            // one. A null Prefab throws here.
            dictionary [item.Prefab.name] = item.Prefab;
        }
	}

	public GameObject Get (string name) {
		return PoolingUtils.Spawn(dictionary.Get(name));
	}

	public SpinePlay GetSpine (string name) {
		// GetComponent returns null when the spawned object has no SpinePlay.
		return PoolingUtils.Spawn(dictionary.Get(name)).GetComponent<SpinePlay>();
	}
    void OnDrawGizmos () {
        if (!Application.isPlaying) {
            //Prefabs
            var filter = Resources.LoadAll<GameObject>("Animations");
            // Entries whose prefab is still in the folder are kept along with their poolSize.
            // Entries for removed prefabs are dropped, and new prefabs are appended with poolSize
            // 0, so they are not pre-pooled until a size is set.
            var _prefabs = prefabs.ToList().Where(o => filter.Contains(o.Prefab)).ToList();
            filter = filter.Where(o => !_prefabs.Select(i => i.Prefab).Contains(o)).ToArray();
            foreach (var o in filter) { _prefabs.Add(new BR_AnimationManager.PooledPrefab{Prefab = o}); }
            prefabs = _prefabs.ToArray();
        }
    }
}
