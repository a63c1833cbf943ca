// Stand-in for Lean Pool (Lean.Pool): LeanPoolable spawn/despawn callbacks and LeanGameObjectPool, a pool of clones of one prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    /// <summary>
    /// Put on a pooled prefab. The pool calls OnSpawn with the spawn value after the clone is placed and
    /// activated, and OnDespawn(null) before it is deactivated and put back. The game assigns these in Awake.
    /// </summary>
    public class LeanPoolable : MonoBehaviour
    {
        [NonSerialized] public Action<object> OnSpawn;
        [NonSerialized] public Action<object> OnDespawn;
    }

    /// <summary>
    /// A pool of clones of <see cref="Prefab"/>. Despawned clones wait, inactive, under the pool's transform
    /// and are reused by later spawns. Delayed despawns are counted in the pool's Update.
    /// </summary>
    public class LeanGameObjectPool : MonoBehaviour
    {
        public GameObject Prefab;

        private readonly List<GameObject> _spawned = new List<GameObject>();
        private readonly List<GameObject> _despawned = new List<GameObject>();
        private readonly List<DelayedDespawn> _delayed = new List<DelayedDespawn>();

        private sealed class DelayedDespawn
        {
            public GameObject Clone;
            public float Left;
        }

        /// <summary>Live (spawned) clones.</summary>
        public int Spawned
        {
            get
            {
                Prune();
                return _spawned.Count;
            }
        }

        /// <summary>Clones waiting for reuse.</summary>
        public int Despawned
        {
            get
            {
                Prune();
                return _despawned.Count;
            }
        }

        /// <summary>
        /// Reuses a despawned clone or makes a new one (woken active at the scene root first, so its Awake
        /// runs even when <paramref name="parent"/> is inactive), moves it under the parent at the world
        /// position and rotation, activates it and calls its LeanPoolable.OnSpawn(value).
        /// </summary>
        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent, object value)
        {
            if (Prefab == null)
            {
                Console.Error.WriteLine("LeanGameObjectPool " + name + " has no Prefab");
                return null;
            }
            Prune();

            GameObject clone;
            if (_despawned.Count > 0)
            {
                int last = _despawned.Count - 1;
                clone = _despawned[last];
                _despawned.RemoveAt(last);
            }
            else
            {
                clone = Instantiate(Prefab, position, rotation);
                if (!clone.activeSelf) clone.SetActive(true);
            }

            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            _spawned.Add(clone);
            if (!clone.activeSelf) clone.SetActive(true);

            var poolable = clone.GetComponent<LeanPoolable>();
            if (poolable != null && poolable.OnSpawn != null) poolable.OnSpawn(value);
            return clone;
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            return Spawn(position, rotation, parent, null);
        }

        /// <summary>
        /// Puts a live clone back: at once when delay is 0, else after delay seconds of this pool's Update.
        /// Calls OnDespawn(null), deactivates it and parents it under the pool. Clones that are already
        /// despawned, destroyed or not from this pool are ignored.
        /// </summary>
        public void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null || !_spawned.Contains(clone)) return;
            if (delay > 0f)
            {
                foreach (var d in _delayed)
                {
                    if (d.Clone == clone)
                    {
                        if (delay < d.Left) d.Left = delay;
                        return;
                    }
                }
                _delayed.Add(new DelayedDespawn { Clone = clone, Left = delay });
                return;
            }
            DespawnNow(clone);
        }

        /// <summary>Despawns every live clone at once and drops pending delayed despawns.</summary>
        public void DespawnAll()
        {
            _delayed.Clear();
            foreach (var clone in _spawned.ToArray()) DespawnNow(clone);
        }

        private void DespawnNow(GameObject clone)
        {
            _delayed.RemoveAll(d => d.Clone == clone);
            if (!_spawned.Remove(clone)) return;
            if (clone == null) return;
            _despawned.Add(clone);
            var poolable = clone.GetComponent<LeanPoolable>();
            if (poolable != null && poolable.OnDespawn != null) poolable.OnDespawn(null);
            if (clone == null) return;
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
        }

        private void Update()
        {
            if (_delayed.Count == 0) return;
            float dt = Time.deltaTime;
            foreach (var d in _delayed.ToArray())
            {
                if (!_delayed.Contains(d)) continue;
                d.Left -= dt;
                if (d.Left <= 0f) DespawnNow(d.Clone);
            }
        }

        // Forgets clones that were destroyed from outside.
        private void Prune()
        {
            _spawned.RemoveAll(c => c == null);
            _despawned.RemoveAll(c => c == null);
            _delayed.RemoveAll(d => d.Clone == null);
        }
    }
}
