/*
 * A memory-match card that turns with an iTween rotation on the Y axis when clicked and swaps its
 * sprite at the 90 degree midpoint. Once face up, it compares itself with the card GameFCManager
 * holds as the current selection. A matching pair lowers the remaining count by two and may end
 * the game. A mismatch turns both cards back without checking again. Each flip sets the shared
 * game state to waiting until it completes, and clicks are refused while that state holds.
 */
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;

namespace Game.FC
{
    /// <summary>
    /// Pooled card: spawn data arrives through LeanPoolable and despawn resets all flip state, so a
    /// reused card starts free of old sprites.
    /// </summary>
    public class CardHandler : MonoBehaviour
    {
        private Image _imgCard;
        /// <summary>
        /// SetData puts the back icon sprite at index 0 and the face icon sprite at index 1; index
        /// 1 is the one shown when the card turns face up.
        /// </summary>
        private Sprite[] _spCards = new Sprite[2];
        private LeanPoolable lp;

        public CardData CardData => _cardData;
        private CardData _cardData;

        private float duration = 0.3f;
        private const float FLIP_CHANGE_DEGREE = 90f;
        private const float FLIP_LIMIT_DEGREE = 180f;

        /// <summary>
        /// A sign that lets OnUpdateFlip use one comparison in both directions: 1 while face down,
        /// rotating up to 180, and -1 while face up, rotating back to 0.
        /// </summary>
        private int flipFactor = 1;
        private bool isAnimationProcessing;
        private bool isFaceUp;


        private void Awake()
        {
            if (_imgCard == null) _imgCard = GetComponentInChildren<Image>();
            if (lp == null) lp = GetComponent<LeanPoolable>();
            EventTriggerListener.Get(this.gameObject).onClick = OnClickCardFlip;

            // Awake assumes a LeanPoolable sits on the same GameObject; without one, lp stays null
            // and these assignments throw.
            lp.OnSpawn = OnCardSpawn;
            lp.OnDespawn = OnCardDeSpawn;
        }
        void OnCardSpawn(object param)
        {
            this.SetData((CardData)param);
        }
        void OnCardDeSpawn(object param)
        {
            ResetHandler();
        }

        private void OnClickCardFlip(GameObject go)
        {
            // Clicks on a face-up card are ignored, so a revealed card only turns back through
            // CheckCardType; clicks made while a flip is running are dropped by the state check.
            if (isFaceUp || GameFCManager.Instance.curGameFCState != GameFCManager.eGameFCState.GameStart) return;

            Game.Audio.AudioManager.Instance.PlaySfx("Flip");
            UpdateCardFlipState();
        }

        private void OnUpdateFlip()
        {
            // Example with flipFactor -1 on the way back: at y = 120, -120 >= -90 is false; at y =
            // 80, -80 >= -90 is true and the face swaps. The swap repeats on every later update,
            // which only sets the same values again.
            if (flipFactor * transform.eulerAngles.y >= flipFactor * FLIP_CHANGE_DEGREE) SwitchCardFace();
        }

        private void OnCompleteFlip()
        {
            // State must toggle before CheckCardType, because the mismatch branch calls
            // UpdateCardFlipState on this card, and that call returns at once while
            // isAnimationProcessing is still true.
            ReverseCardState();
            CheckCardType();
        }

        private void ReverseCardState()
        {
            isFaceUp = !isFaceUp;
            flipFactor = isFaceUp ? -1 : 1;
            isAnimationProcessing = false;
            GameFCManager.Instance.curGameFCState = GameFCManager.eGameFCState.GameStart;
        }

        private void SwitchCardFace()
        {
            // The child image turns 180 degrees locally while the parent heads to 180, so the new
            // side does not appear mirrored; on the way back to 0 it returns upright.
            _imgCard.transform.localEulerAngles = new Vector3(0, isFaceUp ? 0 : 180, 0);
            _imgCard.sprite = isFaceUp ? _spCards[0] : _spCards[1];
        }

        private void ResetHandler()
        {
            _imgCard.transform.localEulerAngles = Vector3.zero;
            _imgCard.sprite = null;
            isFaceUp = false;
            isAnimationProcessing = false;
            flipFactor = 1;
            _spCards = new Sprite[2];
        }

        private void SetData(CardData data)
        {
            _spCards[0] = GameFCManager.Instance.spHandler.GetSprite(data.cardBackIconName);
            _spCards[1] = GameFCManager.Instance.spHandler.GetSprite(data.cardFaceIconName);
            _imgCard.sprite = _spCards[1];
            _cardData = data;
        }

        private void CheckCardType()
        {
            if (GameFCManager.Instance.curSelectedCard == null)
            {
                GameFCManager.Instance.curSelectedCard = this;
                return;
            }

            // Pairs are recognised by cardID alone; the sprites play no part.
            if (GameFCManager.Instance.curSelectedCard.CardData.cardID == _cardData.cardID)
            {
                Game.Audio.AudioManager.Instance.PlaySfx("Correct");
                GameFCManager.Instance.CurLeftCardAmount -= 2;
            }
            else // 不配對時翻回正面
            {
                Game.Audio.AudioManager.Instance.PlaySfx("Wrong");
                // Both cards turn back with isShowOnly, so their completion runs only
                // ReverseCardState and never enters this check again.
                GameFCManager.Instance.curSelectedCard.UpdateCardFlipState(true);
                UpdateCardFlipState(true);
            }

            GameFCManager.Instance.curSelectedCard = null; //判斷結束後清掉上一個翻開的牌

            if (GameFCManager.Instance.CurLeftCardAmount == 0) GameFCManager.Instance.GameFCWin(); //全翻完才勝利
        }

        public void SwitchCardState(bool isFaceUp)
        {
            _imgCard.sprite = isFaceUp ? _spCards[1] : _spCards[0];
        }

        public void UpdateCardFlipState(bool isShowOnly = false)
        {
            if (isAnimationProcessing) return;

            isAnimationProcessing = true;
            GameFCManager.Instance.curGameFCState = GameFCManager.eGameFCState.GameWaitting;
            var targetDegree = isFaceUp ? 0 : FLIP_LIMIT_DEGREE;
            // iTween calls OnUpdateFlip and the completion method by name on this GameObject, so
            // renaming either stops the flip logic without a compile error. With duration 0.3 and
            // linear easing, the midpoint swap lands at about 0.15 seconds.
            iTween.RotateTo(gameObject,
                iTween.Hash("rotation", new Vector3(0, targetDegree, 0), "onupdate", "OnUpdateFlip", "oncomplete",
                    isShowOnly ? "ReverseCardState" : "OnCompleteFlip", "time", duration, "easetype", "linear"));
        }
    }
    
    /// <summary>
    /// A value struct handed to the pool as spawn data: cardID marks a pair, and the two names are
    /// looked up through spHandler.
    /// </summary>
    public struct CardData
    {
        public int cardID;
        public string cardBackIconName;
        public string cardFaceIconName;

        public CardData(int id, string backIcon, string faceIcon)
        {
            cardID = id;
            cardBackIconName = backIcon;
            cardFaceIconName = faceIcon;
        }
    }
}
