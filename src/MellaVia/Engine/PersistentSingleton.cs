using UnityEngine;

namespace MellaVia.Engine
{
    /// <summary>
    /// One instance of T that stays across scene loads. Instance also works before T's own Awake
    /// has run, by looking the object up in the scene.
    /// </summary>
    public abstract class PersistentSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A second instance destroys its own object; the derived Awake still runs after this.
        /// </summary>
        protected virtual void Awake()
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
