using UnityEngine;

namespace Assets.PrototypingKit.Patterns
{
    /// <summary>
    /// Gives access to the one live instance of <c>T</c> in the loaded scenes.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>
        /// The live instance, or null when there is none.
        /// </summary>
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
    }
}
