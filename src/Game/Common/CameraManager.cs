/*
 * Scene-placed singleton exposing the main and top UI cameras assigned in the inspector. The first
 * Instance read finds the component in the scene and keeps its object across scene loads.
 */
using UnityEngine;

namespace Game.Common
{
    public class CameraManager : MonoBehaviour
    {
        private static CameraManager _instance;

        [SerializeField]
        private Camera _mainCamera;

        [SerializeField]
        private Camera _topUICamera;

        public static CameraManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    // If no CameraManager is in the scene, the next line throws.
                    _instance = (CameraManager)GameObject.FindObjectOfType(typeof(CameraManager));
                    GameObject.DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        public Camera MainCamera
        {
            get { return _mainCamera; }
        }

        public Camera TopUICamera
        {
            get { return _topUICamera; }
        }
    }
}
