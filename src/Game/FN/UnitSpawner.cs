/*
 * Runs an endless spawn loop under the coroutine tag "spawn", so StopSpawn and ResetSpawn can end
 * it by tag; ResetSpawn also empties both unit pools.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using MEC;

namespace Game.FN
{
    public class UnitSpawner : MonoBehaviour
    {
        [SerializeField]
        private Transform[] spawnPoints;

        private float minDelay = 0.3f;
        private float maxDelay = 0.8f;

        public void DoSpawn()
        {
            // Each call starts another loop under the same tag, and StopSpawn ends all of them.
            Timing.RunCoroutine(SpawnUnits(), "spawn");
        }

        public void StopSpawn()
        {
            Timing.KillCoroutines("spawn");
        }

        public void ResetSpawn()
        {
            Timing.KillCoroutines("spawn");

            GameFNManager.Instance.spawnPool.DespawnAll();
            GameFNManager.Instance.slicedSpawnPool.DespawnAll();
        }

        IEnumerator<float> SpawnUnits()
        {
            while (true)
            {
                // This is a float range, so each wait lies between 0.3 and 0.8 seconds.
                float delay = Random.Range(minDelay, maxDelay);

                yield return Timing.WaitForSeconds(delay);

                int spawnIndex = Random.Range(0, spawnPoints.Length);

                Transform spawnPoint = spawnPoints[spawnIndex];

                SpawnUnitData data = GameFNManager.Instance.GetRandomSpawnUnitData();

                GameObject spawnedFruit = GameFNManager.Instance.spawnPool.Spawn(spawnPoint.position, spawnPoint.rotation, spawnPoint, data);

                // Units are parented to their spawn point and return to the pool after 2.2
                // seconds.
                GameFNManager.Instance.spawnPool.Despawn(spawnedFruit, 2.2f);
            }
        }
    }
}
