/*
 * Controls one pooled flying unit, which on spawn takes its sprite and physics impulse from its
 * SpawnUnitData. When a collider tagged "Blade" touches it, it reports the slice to GameFNManager.
 * It then either shows its effect sprite or spawns a pooled sliced copy, and hides itself
 * afterwards. The despawn callback restores the gravity and collider that the effect step turns
 * off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using MEC;
using Game.Audio;

namespace Game.FN
{
    public class SpawnUnit : MonoBehaviour
    {
        Rigidbody2D rb;

        LeanPoolable lp;

        SpriteRenderer sr;

        CircleCollider2D cc;

        SpawnUnitData curSpawnUnitData;

        void Awake()
        {
            rb = GetComponent<Rigidbody2D>();

            lp = GetComponent<LeanPoolable>();

            sr = GetComponent<SpriteRenderer>();

            cc = GetComponent<CircleCollider2D>();

            lp.OnSpawn = OnUnitSpawn;
            lp.OnDespawn = OnUnitDeSpawn;
        }

        private void OnUnitSpawn(object param)
        {
            curSpawnUnitData = (SpawnUnitData)param;

            sr.sprite = GameFNManager.Instance.spHandler.GetSprite(curSpawnUnitData.spriteName);

            // Integer ranges exclude the maximum: the horizontal push is -40 to 39, the upward
            // push 570 to 599, and the spin -50 to 49.
            rb.AddForce(new Vector2(Random.Range(-40, 40), Random.Range(570, 600)));

            rb.AddTorque(Random.Range(-50, 50));
        }

        private void OnUnitDeSpawn(object param)
        {
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
            rb.gravityScale = 1;

            cc.enabled = true;
        }

        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Blade")
            {
                Timing.RunCoroutine(ShowSlicedUnit());
            }
        }

        IEnumerator<float> ShowSlicedUnit()
        {
            AudioManager.Instance.PlaySfx("Sliced");

            // The slice is reported on every hit, before any visual step.
            GameFNManager.Instance.GameFNCheckSlicedUnit(curSpawnUnitData.isCorrectUnit, curSpawnUnitData.score);

            if(curSpawnUnitData.effect != string.Empty)
            {
                ShowBangEffect();

                // The effect sprite stays visible for half a second before the object is
                // deactivated.
                yield return Timing.WaitForSeconds(0.5f);
            }
            else
            {
                if(curSpawnUnitData.slicedSpNameList.Count != 0)
                {
                    GameObject slicedObj = GameFNManager.Instance.slicedSpawnPool.Spawn(transform.position, transform.rotation, transform.parent, curSpawnUnitData);

                    // The sliced copy is scheduled to return to its pool 1.2 seconds later.
                    GameFNManager.Instance.slicedSpawnPool.Despawn(slicedObj, 1.2f);
                }
            }

            gameObject.SetActive(false);

            yield break;
        }

        private void ShowBangEffect()
        {
            AudioManager.Instance.PlaySfx("Bomb", 1);

            sr.sprite = GameFNManager.Instance.spHandler.GetSprite(curSpawnUnitData.effect);

            transform.localRotation = Quaternion.identity;

            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0;
            rb.gravityScale = 0;

            // Turning off the collider stops further trigger hits on the frozen effect.
            cc.enabled = false;
        }
    }
}
