using System.Collections.Generic;
using UnityEngine;

using Lean.Pool;
using MEC;

using Game.Common;
using Game.Core.Panel;

namespace Game.FN
{
    /// <summary>
    /// Slicing game: right units score, wrong ones cost a life; losing every life loses, lasting
    /// until the time runs out wins.
    /// </summary>
    public class GameFNManager : GameManagerBase<GameFNManager>
    {
        #region Define
        private const float TIME_LIMIT = 60f;
        private const int LIFE_AMOUNT = 3;
        private const string ATLAS_NAME = "GameFN";
        private const string UNIT_PREFAB = "Prefabs/SpawnUnit";
        private const string SLICED_UNIT_PREFAB = "Prefabs/SlicedSpawnUnit";
        private const string SPAWNER_PREFAB = "Prefabs/UnitSpawner";
        private const string BLADE_PREFAB = "Prefabs/Blade";
        #endregion Define

        #region Fields
        public LeanGameObjectPool spawnPool;

        public LeanGameObjectPool slicedSpawnPool;

        public SpPacketHandler spHandler = new SpPacketHandler();

        public ScoreCounter scoreCounter = new ScoreCounter();

        private UnitSpawner _unitSpawner;
        private BladeController _blade;

        private List<SpawnUnitData> _spawnDataList = new List<SpawnUnitData>();
        #endregion Fields

        public int CurLifeLeft { get; private set; }

        protected override float TimeLimit => TIME_LIMIT;

        private PanelGameFN Panel => PanelManager.Instance.GetPanel<PanelGameFN>("Panel_GameFN");

        //-----------------------------Methods-----------------------------
        public void Init()
        {
            StopGame();

            scoreCounter.ResetScore();
            CurLifeLeft = LIFE_AMOUNT;
        }

        /// <summary>
        /// Loads the unit sprites and the group's units.
        /// </summary>
        public IEnumerator<float> GameFNInit()
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(spHandler.InitSpPacket(ATLAS_NAME)));

            _spawnDataList = ArgDatabase.Instance.GameFNDataPacket[Group];
            Panel.SetUpTimeSlider(TIME_LIMIT);
        }

        public void GameFNStart()
        {
            if (IsPlaying) return;

            _unitSpawner.DoSpawn();
            StartPlay();
        }

        public SpawnUnitData GetRandomSpawnUnitData()
        {
            return _spawnDataList[Random.Range(0, _spawnDataList.Count)];
        }

        /// <summary>
        /// A right unit adds its score, a wrong one costs a life; the last life lost loses.
        /// </summary>
        public void GameFNCheckSlicedUnit(bool isCorrect, int score)
        {
            if (!IsPlaying) return;

            if (isCorrect)
            {
                scoreCounter.AddScore(score);
            }
            else
            {
                CurLifeLeft--;
            }

            Panel.MarkUIDirty();

            if (CurLifeLeft <= 0) ShowResult(false);
        }

        public void GameFNRetry()
        {
            Retry();
        }

        public void GameFNNext()
        {
            Next();
        }

        public void GameFNGoLobby()
        {
            GoLobby();
        }

        //-----------------------------override-----------------------------
        protected override void OnTimerTick()
        {
            Panel.LabelTimerDirty();
        }

        /// <summary>
        /// Only reached with a life left, since losing the last one ends the game at once.
        /// </summary>
        protected override void OnTimeUp()
        {
            ShowResult(CurLifeLeft > 0);
        }

        /// <summary>
        /// Stops new units and the blade; units already flying fall and despawn on their own.
        /// </summary>
        protected override void OnGameStop()
        {
            // StopSpawn only kills the spawn loop, so it is called even on a spawner already
            // destroyed with the scene (ReferenceEquals lets a destroyed one through), or the loop
            // would outlive it.
            if (!ReferenceEquals(_unitSpawner, null)) _unitSpawner.StopSpawn();
            if (_blade != null) _blade.StopCutting();
        }

        protected override void OnGameLeave()
        {
            _unitSpawner.ResetSpawn();
        }

        //-----------------------------Events-----------------------------
        protected override void Awake()
        {
            base.Awake();

            spawnPool = CreatePool(UNIT_PREFAB);
            slicedSpawnPool = CreatePool(SLICED_UNIT_PREFAB);

            _unitSpawner = Instantiate(Resources.Load<GameObject>(SPAWNER_PREFAB), transform).GetComponent<UnitSpawner>();
            _blade = Instantiate(Resources.Load<GameObject>(BLADE_PREFAB), transform).GetComponent<BladeController>();
        }

        /// <summary>
        /// The blade follows the pointer and cuts only while playing.
        /// </summary>
        private void Update()
        {
            if (IsPlaying) _blade.CheckCutting();
        }
    }
}
