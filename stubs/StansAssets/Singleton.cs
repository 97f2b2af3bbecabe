// Stand-in for Stan's Assets (SA.Common.Pattern): the MonoBehaviour singleton its services derive from.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _Instance;

        // The scene's T, or a new GameObject carrying one when there is none.
        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType<T>();
                    if (_Instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).FullName);
                        DontDestroyOnLoad(go);
                        _Instance = go.AddComponent<T>();
                    }
                }
                return _Instance;
            }
        }
    }
}
