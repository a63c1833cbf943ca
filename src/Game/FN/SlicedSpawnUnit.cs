/*
 * Drives the two-halves object shown after a unit is sliced. Pool spawn callbacks give each half
 * its sprite and push the halves apart, and despawn callbacks put every body back at rest so a
 * reused object starts clean.
 */
using UnityEngine;
using Lean.Pool;
using MEC;
using Game.Audio;

namespace Game.FN
{
    public class SlicedSpawnUnit : MonoBehaviour
    {
        Rigidbody2D[] rbs;

        LeanPoolable lp;

        SpriteRenderer[] srs;

        SpawnUnitData curSpawnUnitData;

        void Awake()
        {
            rbs = GetComponentsInChildren<Rigidbody2D>();

            lp = GetComponent<LeanPoolable>();

            srs = GetComponentsInChildren<SpriteRenderer>();

            lp.OnSpawn = OnSlicedUnitSpawn;
            lp.OnDespawn = OnSlicedUnitDeSpawn;
        }

        private void OnSlicedUnitSpawn(object param)
        {
            curSpawnUnitData = (SpawnUnitData)param;

            // Expects at least two child sprite renderers and at least two names in
            // slicedSpNameList, one for each half.
            srs[0].sprite = GameFNManager.Instance.spHandler.GetSprite(curSpawnUnitData.slicedSpNameList[0]);
            srs[1].sprite = GameFNManager.Instance.spHandler.GetSprite(curSpawnUnitData.slicedSpNameList[1]);

            // The forces point opposite ways in each body's own frame; Random.Range with integers
            // excludes its maximum, so each force is 50 to 99.
            rbs[0].AddRelativeForce(new Vector2(0, Random.Range(50, 100)));
            rbs[1].AddRelativeForce(new Vector2(0, -Random.Range(50, 100)));

            rbs[0].transform.localRotation = Quaternion.identity;
            rbs[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
        }

        private void OnSlicedUnitDeSpawn(object param)
        {
            for (int i = 0; i < rbs.Length; i++)
            {
                rbs[i].velocity = Vector2.zero;
                rbs[i].angularVelocity = 0;

                rbs[i].transform.localPosition = Vector3.zero;

                rbs[i].transform.localRotation = Quaternion.identity;
            }
        }
    }
}
