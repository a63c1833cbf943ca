using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// Lives across scene loads and tells objects torn down at quit that the app is closing.
    /// </summary>
    public class GameRuntime : MonoBehaviour
    {
        private static GameRuntime _instance;

        /// <summary>
        /// True from OnApplicationQuit on; disable and destroy hooks check it before touching
        /// other objects.
        /// </summary>
        public static bool IsShuttingDown { get; private set; }

        /// <summary>
        /// Created on first use with its own GameObject.
        /// </summary>
        public static GameRuntime Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("GameRuntime");
                    _instance = go.AddComponent<GameRuntime>();
                    DontDestroyOnLoad(go);
                }
                return _instance;
            }
        }

        void Awake()
        {
            // A new run starts with the flag cleared.
            IsShuttingDown = false;
        }

        void OnApplicationQuit()
        {
            IsShuttingDown = true;
        }
    }
}
