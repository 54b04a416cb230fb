using UnityEngine;

namespace Assets.Scripts.GameStateScripts
{
    /// <summary>
    /// One instance for the game: the live one, or a new one made on first use when there is none.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>, new()
    {
        public static T Instance
        {
            get
            {
                var instances = FindObjectsOfType<T>();
                return instances.Length > 0 ? instances[0] : new GameObject(typeof(T).Name).AddComponent<T>();
            }
        }
    }
}
