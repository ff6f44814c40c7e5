using UnityEngine;
using UnityEngine.Audio;

namespace Assets.PrototypingKit.Patterns
{
    /// <summary>
    /// Base of the audio manager: the first one outlives scene loads, any later copy removes itself.
    /// </summary>
    public class AudioManagerBase<T> : Singleton<T> where T : MonoBehaviour
    {
        public AudioMixer MasterMixer;

        protected virtual void Awake()
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        protected virtual void Start()
        {
        }
    }
}
