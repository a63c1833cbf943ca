using Game.Common;
using Game.Core.Scene;
using Game.Player;

namespace Game.Stage
{
    /// <summary>
    /// Moves between stages, the lobby and the ending; every switch here is locked.
    /// </summary>
    public class StageManager
    {
        /// <summary>
        /// Scene of each stage type 1 to 5.
        /// </summary>
        private static readonly string[] STAGE_SCENES = { "GameFN", "GameFC", "GameFA", "GameFS", "GameFD" };

        private static StageManager _instance;

        /// <summary>
        /// Set by a first clear; the lobby then reveals the next stage and clears it.
        /// </summary>
        public bool isNextStageUnLock;

        public static StageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StageManager();
                }
                return _instance;
            }
        }

        public void Init()
        {
            isNextStageUnLock = false;
        }

        /// <summary>
        /// Switches to the scene of the type of stage PlayerGlobal.StageID.
        /// </summary>
        public void OnEnterStage()
        {
            int stageType = ArgDatabase.Instance.StageDataPacket[PlayerGlobal.Instance.StageID - 1].stageType;
            SceneController.Instance.SwitchScene(STAGE_SCENES[stageType - 1], null, true);
        }

        public void OnRetryStage()
        {
            OnEnterStage();
        }

        /// <summary>
        /// Enters the next stage, or the ending after the last one.
        /// </summary>
        public void OnNextStage()
        {
            isNextStageUnLock = false;

            if (PlayerGlobal.Instance.StageID < ArgDatabase.Instance.StageDataPacket.Count)
            {
                PlayerGlobal.Instance.StageID++;
                OnEnterStage();
            }
            else
            {
                SceneController.Instance.SwitchScene("Ending", null, true);
            }
        }

        public void OnGoLobby()
        {
            SceneController.Instance.SwitchScene("Lobby", null, true);
        }
    }
}
