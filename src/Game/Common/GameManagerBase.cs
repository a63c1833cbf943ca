using Lean.Pool;
using UnityEngine;

using Game.Core.Panel;
using Game.Player;
using Game.Stage;

namespace Game.Common
{
    /// <summary>
    /// Shared part of the five mini-game managers: a singleton living in the current scene, the
    /// game timer, the result panel and the result callbacks.
    /// </summary>
    public abstract class GameManagerBase<T> : MonoBehaviour where T : GameManagerBase<T>
    {
        #region Fields
        private static T _instance;

        public TimeCounter timeCounter = new TimeCounter();

        private bool _isPlaying;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Created on first access in the current scene and not kept across loads, so every game
        /// scene gets a fresh manager.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// True from the start of play until a result or a stop; wins, losses and scoring only
        /// count while it is set.
        /// </summary>
        protected bool IsPlaying => _isPlaying;

        /// <summary>
        /// A game's data group (column 0 of its sheet) is the stage ID.
        /// </summary>
        protected int Group => PlayerGlobal.Instance.StageID;

        protected abstract float TimeLimit { get; }
        #endregion Properties

        #region Hooks
        /// <summary>
        /// Each timer step; the panel's slider follows the time left here.
        /// </summary>
        protected abstract void OnTimerTick();

        /// <summary>
        /// Stops what the game runs besides the timer and leaves its play state.
        /// </summary>
        protected abstract void OnGameStop();

        /// <summary>
        /// Clears what the game laid out, when the player leaves the result.
        /// </summary>
        protected virtual void OnGameLeave() { }

        /// <summary>
        /// Time running out loses, unless a game says otherwise.
        /// </summary>
        protected virtual void OnTimeUp()
        {
            ShowResult(false);
        }
        #endregion Hooks

        //-----------------------------Methods-----------------------------
        protected void StartPlay()
        {
            _isPlaying = true;
            timeCounter.StartTimer(TimeLimit, OnTimerTick, OnTimeUp);
        }

        protected void StopGame()
        {
            _isPlaying = false;
            timeCounter.StopTimer();
            OnGameStop();
        }

        /// <summary>
        /// Ends play once and opens Panel_Result with the win flag as its value.
        /// </summary>
        protected void ShowResult(bool isWin)
        {
            if (!_isPlaying) return;

            StopGame();
            PanelManager.Instance.SetPanelActive("Panel_Result", true, isWin);
        }

        protected void Retry()
        {
            LeaveGame();
            StageManager.Instance.OnRetryStage();
        }

        protected void Next()
        {
            LeaveGame();
            StageManager.Instance.OnNextStage();
        }

        protected void GoLobby()
        {
            LeaveGame();
            StageManager.Instance.OnGoLobby();
        }

        /// <summary>
        /// A pool under this manager, so it goes with the scene.
        /// </summary>
        protected LeanGameObjectPool CreatePool(string prefabPath)
        {
            GameObject go = new GameObject(prefabPath);
            go.transform.SetParent(transform, false);

            LeanGameObjectPool pool = go.AddComponent<LeanGameObjectPool>();
            pool.Prefab = Resources.Load<GameObject>(prefabPath);
            return pool;
        }

        //-----------------------------Private-----------------------------
        private void LeaveGame()
        {
            PanelManager.Instance.SetPanelActive("Panel_Result", false);
            StopGame();
            OnGameLeave();
        }

        //-----------------------------Events-----------------------------
        protected virtual void Awake()
        {
            _instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            StopGame();

            if (_instance == this) _instance = null;
        }
    }
}
