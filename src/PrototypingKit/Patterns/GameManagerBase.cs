/*
 * Gives a scene's manager a per-frame dispatcher: Update runs whatever GameState a subclass stores
 * in gameState, and does nothing while it is null. Switching behaviour means replacing that field.
 * ReloadScene loads the active scene again by its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.PrototypingKit.Patterns
{
    /// <summary>
    /// Base of a scene's game manager: runs the current <c>GameState</c> every frame.
    /// </summary>
    public class GameManagerBase<T> : Singleton<T> where T : MonoBehaviour
    {
        public bool startDebug;

        protected GameState gameState;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
            if (gameState != null)
            {
                gameState.Run();
            }
        }

        public void ReloadScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
