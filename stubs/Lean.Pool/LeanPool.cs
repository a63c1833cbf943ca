// Stand-in for Lean Pool (Lean.Pool): LeanPoolable spawn/despawn callbacks and LeanGameObjectPool, a pool of clones of one prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    /// <summary>The pool calls OnSpawn(value) once a clone is placed and active, OnDespawn(null) before it is put away.</summary>
    public class LeanPoolable : MonoBehaviour
    {
        [NonSerialized] public Action<object> OnSpawn, OnDespawn;
    }

    /// <summary>Despawned clones wait, inactive, under the pool and are reused. Delayed despawns count down in its Update.</summary>
    public class LeanGameObjectPool : MonoBehaviour
    {
        public GameObject Prefab;

        readonly List<GameObject> _spawned = new List<GameObject>(), _despawned = new List<GameObject>();
        readonly List<Delay> _delayed = new List<Delay>();

        sealed class Delay { public GameObject Clone; public float Left; }

        /// <summary>A new clone is woken active at the scene root first, so its Awake has run even under an inactive parent.</summary>
        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent, object value)
        {
            GameObject clone;
            if (_despawned.Count > 0)
            {
                clone = _despawned[_despawned.Count - 1];
                _despawned.RemoveAt(_despawned.Count - 1);
            }
            else
            {
                clone = Instantiate(Prefab, position, rotation);
                clone.SetActive(true);
            }
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            _spawned.Add(clone);
            clone.SetActive(true);
            clone.GetComponent<LeanPoolable>()?.OnSpawn?.Invoke(value);
            return clone;
        }

        /// <summary>Puts a live clone of this pool back, at once or after delay seconds (the shorter of two delays).</summary>
        public void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null || !_spawned.Contains(clone)) return;
            if (delay <= 0f) { DespawnNow(clone); return; }
            Delay d = _delayed.Find(x => x.Clone == clone);
            if (d == null) _delayed.Add(new Delay { Clone = clone, Left = delay });
            else d.Left = Mathf.Min(d.Left, delay);
        }

        public void DespawnAll()
        {
            _delayed.Clear();
            foreach (var clone in _spawned.ToArray()) DespawnNow(clone);
        }

        void DespawnNow(GameObject clone)
        {
            _delayed.RemoveAll(d => d.Clone == clone);
            if (!_spawned.Remove(clone) || clone == null) return;
            _despawned.Add(clone);
            clone.GetComponent<LeanPoolable>()?.OnDespawn?.Invoke(null);
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
        }

        void Update()
        {
            foreach (var d in _delayed.ToArray())
                if (_delayed.Contains(d) && (d.Left -= Time.deltaTime) <= 0f) DespawnNow(d.Clone);
        }
    }
}
