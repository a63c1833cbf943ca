using System.Collections.Generic;
using UnityEngine;

using Lean.Pool;
using MEC;

using Game.Common;
using Game.Core.Panel;

namespace Game.FC
{
    /// <summary>
    /// Memory-card game: the cards are shown face up for the memory time, then turned face down;
    /// matching every pair before the time runs out wins.
    /// </summary>
    public class GameFCManager : GameManagerBase<GameFCManager>
    {
        #region Define
        public enum eGameFCState
        {
            GameInit,
            GameReady,
            GameStart,
            GameWaitting,
            GameOver,
        }

        private const float TIME_LIMIT = 60f;
        private const float MEMORY_TIME = 5f;
        private const int CARD_AMOUNT = 10;
        private const string ATLAS_NAME = "GameFC";
        private const string CARD_PREFAB = "Prefabs/Card";
        #endregion Define

        #region Fields
        public eGameFCState curGameFCState;

        public LeanGameObjectPool spawnPool;

        public SpPacketHandler spHandler = new SpPacketHandler();

        /// <summary>
        /// The first card of a pair, face up until the second one is turned.
        /// </summary>
        public CardHandler curSelectedCard;

        private CardSpawner _cardSpawner = new CardSpawner();
        #endregion Fields

        public int CurLeftCardAmount { get; set; }

        protected override float TimeLimit => TIME_LIMIT;

        private PanelGameFC Panel => PanelManager.Instance.GetPanel<PanelGameFC>("Panel_GameFC");

        //-----------------------------Methods-----------------------------
        public void Init()
        {
            StopGame();

            curSelectedCard = null;
            CurLeftCardAmount = CARD_AMOUNT;
            curGameFCState = eGameFCState.GameInit;
        }

        /// <summary>
        /// Loads the card sprites and lays out the shuffled pairs face up.
        /// </summary>
        public IEnumerator<float> GameFCInit()
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(spHandler.InitSpPacket(ATLAS_NAME)));

            Panel.SetUpTimeSlider(TIME_LIMIT);
            Panel.SwitchMemoryTimerState(false);

            _cardSpawner.CardAmount = CARD_AMOUNT;
            CurLeftCardAmount = CARD_AMOUNT;
            _cardSpawner.DoSpawn();
        }

        /// <summary>
        /// Counts the memory time down in whole seconds, then turns every card face down.
        /// </summary>
        public IEnumerator<float> RunMemoryTimer()
        {
            Panel.SwitchMemoryTimerState(true);

            for (float left = MEMORY_TIME; left > 0f; left -= Time.deltaTime)
            {
                Panel.LabelMemoryTimerDirty(Mathf.CeilToInt(left));
                yield return 0f;
            }

            Panel.LabelMemoryTimerDirty(0f);
            Panel.SwitchMemoryTimerState(false);
            Panel.ResetAllCards();
        }

        public void GameFCStart()
        {
            if (curGameFCState != eGameFCState.GameReady) return;

            curGameFCState = eGameFCState.GameStart;
            StartPlay();
        }

        /// <summary>
        /// n / 2 distinct card IDs of the group in random order, each twice; fewer when the group
        /// has fewer IDs.
        /// </summary>
        public List<int> GetRandomTwiceSequence(int n)
        {
            List<int> ids = new List<int>();
            foreach (CardData data in ArgDatabase.Instance.GameFCDataPacket[Group])
            {
                if (!ids.Contains(data.cardID)) ids.Add(data.cardID);
            }

            List<int> sequence = new List<int>();
            for (int i = 0; i < n / 2 && ids.Count > 0; i++)
            {
                int idx = Random.Range(0, ids.Count);
                sequence.Add(ids[idx]);
                sequence.Add(ids[idx]);
                ids.RemoveAt(idx);
            }

            return sequence;
        }

        public CardData GetSpawnCardData(int id)
        {
            return ArgDatabase.Instance.GameFCDataPacket[Group].Find(x => x.cardID == id);
        }

        public void GameFCWin()
        {
            ShowResult(true);
        }

        public void GameFCRetry()
        {
            Retry();
        }

        public void GameFCNext()
        {
            Next();
        }

        public void GameFCGoLobby()
        {
            GoLobby();
        }

        //-----------------------------override-----------------------------
        protected override void OnTimerTick()
        {
            Panel.LabelTimerDirty();
        }

        protected override void OnGameStop()
        {
            curGameFCState = eGameFCState.GameOver;
        }

        protected override void Awake()
        {
            base.Awake();

            spawnPool = CreatePool(CARD_PREFAB);
        }

        /// <summary>
        /// The cards sit in the grid of the lasting panel, outside this scene, and their pool is
        /// gone with the scene, so they are destroyed here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (GameRuntime.IsShuttingDown) return;

            foreach (CardHandler card in Panel.gridCardRoot.GetComponentsInChildren<CardHandler>(true))
            {
                Destroy(card.gameObject);
            }
        }
    }
}
