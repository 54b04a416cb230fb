using UnityEngine;

namespace Assets.Scripts.GameStateScripts
{
    /// <summary>
    /// One instance for a scene: the one the scene holds, set when it wakes.
    /// </summary>
    public class SingletonPerSceneMonoBehaviour<T> : MonoBehaviour where T : SingletonPerSceneMonoBehaviour<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T) this;
        }
    }
}
