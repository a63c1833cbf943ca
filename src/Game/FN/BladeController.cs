/*
 * Moves a 2D blade body to follow the mouse. While the left button is held, it shows a trail and
 * turns its circle collider on only when the pointer moves fast enough, playing a slice sound once
 * per fast stroke. CheckCutting reads button presses and releases that last a single frame, so it
 * has to run every frame; StopCutting ends a cut from outside.
 */
using Game.Audio;
using Game.Common;
using UnityEngine;

namespace Game.FN
{
    public class BladeController : MonoBehaviour
    {
        [SerializeField] private GameObject bladeTrailPrefab;
        [SerializeField] private float minCuttingVelocity = 0.0001f;

        private bool isCutting; // 切割中
        private bool isSfxPlayed; // 是否正在播放切割音效，避免重複播放
        private float tick;
        private Vector2 prevPos;

        private GameObject curBladeTrail;
        private Rigidbody2D rb;
        private Camera cam;
        private CircleCollider2D circleCollider;


        private void Awake()
        {
            cam = CameraManager.Instance.MainCamera;
            rb = transform.GetComponent<Rigidbody2D>();
            circleCollider = transform.GetComponent<CircleCollider2D>();

            curBladeTrail = Instantiate(bladeTrailPrefab, transform);
        }

        public void StopCutting()
        {
            isCutting = false;
            SwitchCuttingState();
        }

        public void CheckCutting()
        {
            rb.position = cam.ScreenToWorldPoint(Input.mousePosition);

            //左鍵操作、切割邏輯並行
            if (Input.GetMouseButtonDown(0))
            {
                tick = Time.time;
                prevPos = cam.ScreenToWorldPoint(Input.mousePosition);
                isCutting = true;
                // The trail and the cut checks both wait 0.1 seconds after the press. If the
                // button is released sooner, StopCutting clears isCutting first, and this delayed
                // call then keeps the trail off.
                Invoke("SwitchCuttingState", 0.1f);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                StopCutting();
            }

            if (isCutting && Time.time - tick > 0.1f)
            {
                UpdateCut();
            }
        }

        private void UpdateCut()
        {
            Vector2 newPosition = cam.ScreenToWorldPoint(Input.mousePosition);
            float cuttingVelocity = (newPosition - prevPos).magnitude * Time.deltaTime;

            circleCollider.enabled = cuttingVelocity > minCuttingVelocity;

            //隨滑動距離增加播放聲音
            if (cuttingVelocity > 0.005 && !isSfxPlayed)
            {
                isSfxPlayed = true;
                AudioManager.Instance.PlaySfx("Slice");
            }
            else if (cuttingVelocity < 0.005)
            {
                isSfxPlayed = false;
            }

            prevPos = newPosition;
        }

        private void SwitchCuttingState()
        {
            curBladeTrail.SetActive(isCutting);
            // The collider is switched off on every state change, so only UpdateCut turns it back
            // on.
            circleCollider.enabled = false;
            isSfxPlayed = false;
        }
    }
}
