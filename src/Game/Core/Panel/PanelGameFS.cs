/*
 * Runs the FS mini-game screen: a countdown slider, a question label in which found answers are
 * highlighted, and a pool of StuffHandler items filled by index. On awake it caches the penalty
 * image's rect offsets, collects the handlers (inactive ones included) and builds two fixed answer
 * lists, red first, then green. A correct pick colours the matching word in the question text. A
 * wrong pick plays a sound, floats a copy of the penalty image and takes 3 seconds off
 * GameFSManager's timer. Enabling the panel points the shared result panel's buttons at FS
 * handlers.
 */
namespace Game.Core.Panel
{
    using Game.Audio;
    using Game.FS;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using MEC;
    public class PanelGameFS : PanelBase
    {
        #region SerializeField

        [SerializeField]
        private Slider _sdTimer;

        [SerializeField]
        private Text _lbQuestion;

        [SerializeField]
        private Image _spMinus;

        [SerializeField]
        private GameObject _stuffPoolPanel;

        #endregion

        #region private

        /// <summary>
        /// Entry 0 holds the penalty image's offsetMin and entry 1 its offsetMax, so each spawned
        /// copy starts where the original was laid out.
        /// </summary>
        private Vector2[] initMinusRect = new Vector2[2];

        /// <summary>
        /// Filled in OnPanelAwake in hierarchy order. SetStuffData indexes straight into it, so an
        /// index must be below the number of handlers under the pool panel.
        /// </summary>
        private StuffHandler[] _spStuffArr;

        /// <summary>
        /// Entry 0 is the red list and entry 1 the green list; ShowGetCorrectStuff picks between
        /// them.
        /// </summary>
        private List<string[]> _answerList = new List<string[]>();

        #endregion

        public PanelGameFS()
        {
        }

        public Transform stuffPoolRoot
        {
            get { return _stuffPoolPanel.transform; }
        }

        public void SetUpTimeSlider(float timeLimit)
        {
            this._sdTimer.maxValue = timeLimit;
            this._sdTimer.value = timeLimit;
        }

        public void LabelTimerDirty()
        {
            this._sdTimer.value = GameFSManager.Instance.timeCounter.curTimeLeft;
        }

        public void SetUpQuestion(string text)
        {
            _lbQuestion.text = text;
        }

        public void SetStuffData(int index, StuffData data)
        {
            _spStuffArr[index].SetData(data);
        }

        public void ShowGetCorrectStuff(string answer)
        {
            AudioManager.Instance.PlaySfx("Correct");
            // The character at position 3 picks the list (1 means red, anything else green), and
            // the text from position 5 onward is a 1-based item number. For an answer whose fourth
            // character is 2 and whose tail is 4, isRed is 1 and index is 3, giving the fourth
            // green word.
            int isRed = (int.Parse(answer.Substring(3, 1)) == 1) ? 0 : 1;
            int index = int.Parse(answer.Remove(0, 5)) - 1;
            string target = _answerList[isRed][index];
            // Replace wraps every occurrence of the word in the label with a red colour tag, so
            // repeated words are all highlighted.
            _lbQuestion.text = _lbQuestion.text.Replace(target, string.Format("<color=#ff0000ff>{0}</color>", target));
        }

        public void ShowGetWrongStuff()
        {
            AudioManager.Instance.PlaySfx("Wrong");
            MEC.Timing.RunCoroutine(ShowMinusAnim());
            // Each wrong pick costs a fixed 3 seconds of remaining time on top of the sound and
            // animation.
            GameFSManager.Instance.timeCounter.PassTimer(3f);
        }

        protected override void OnPanelAwake()
        {
            var rectT = _spMinus.GetComponent<RectTransform>();
            for (int i = 0; i < initMinusRect.Length; i++)
            {
                initMinusRect[i] = i == 0 ? rectT.offsetMin : rectT.offsetMax;
            }

            _spStuffArr = _stuffPoolPanel.GetComponentsInChildren<StuffHandler>(true);

            string[] redList = new string[] { "花椰菜", "胡蘿蔔", "花生", "草莓", "豆腐", "大麥", "魚肉", "雞肉", "紅酒", };
            _answerList.Add(redList);
            string[] greenList = new string[] { "高麗菜", "魚肉", "蘋果", "雞蛋", "大蒜", "蛤蜊", "辣椒", "桑葚", "荔枝", };
            _answerList.Add(greenList);
        }

        protected override void OnPanelStart()
        {
        }

        protected override void OnSetActive(bool active, object value)
        {
            if (active)
            {
                MarkUIDirty();
            }
        }

        protected override void OnPanelDirty()
        {
        }

        protected override void OnPanelEnable()
        {
            InitResultEventListener();
        }

        protected override void OnPanelDisable()
        {
        }

        protected override void OnPanelDestroy()
        {
        }

        private void InitResultEventListener()
        {
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnRetry = GameFSManager.Instance.GameFSRetry;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnNext = GameFSManager.Instance.GameFSNext;
            PanelManager.Instance.GetPanel<PanelResult>("Panel_Result").OnGoLobby = GameFSManager.Instance.GameFSGoLobby;
        }

        private IEnumerator<float> ShowMinusAnim()
        {
            // Clones the hidden template under this panel and restores the cached offsets. It
            // moves the clone with iTween for 0.4 s and destroys it at 0.5 s, so quick repeated
            // mistakes each get their own copy. The coroutine itself finishes in one step.
            var rectT = Instantiate(_spMinus.gameObject, transform).GetComponent<RectTransform>();
            rectT.offsetMin = initMinusRect[0];
            rectT.offsetMax = initMinusRect[1];
            rectT.gameObject.SetActive(true);
            iTween.MoveTo(rectT.gameObject, iTween.Hash("y", -0.3f, "time", 0.4f, "easetype", "linear"));
            Destroy(rectT.gameObject, 0.5f);
            yield break;
        }
    }
}
