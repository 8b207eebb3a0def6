// Stands in for JALVIBEX.UnityUtils' persistent singleton base: one instance of T that survives
// scene loads, found in the scene or made on first use.
using UnityEngine;

namespace JALVIBEX.UnityUtils
{
    public class MonoBehaviourSingletonPersistent<T> : MonoBehaviour where T : Component
    {
        static T s_Instance;

        /// <summary>The existing T (kept across scene loads), else a new GameObject carrying one.</summary>
        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = UnityEngine.Object.FindObjectOfType<T>();
                    if (s_Instance == null) s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    UnityEngine.Object.DontDestroyOnLoad(s_Instance.gameObject);
                }
                return s_Instance;
            }
        }
    }
}
