/*
 * Debug key shortcuts. Q creates a clean save, T fires the turn-end event, and S writes the
 * current user info through the game manager's JSON helper. Start also turns on the option that
 * keeps auto display mode always available, and then destroys this object.
 */
using Assets.PrototypingKit.Patterns;
using PrototypingKit.UnityJSON;
using UnityEngine;

public class DebugGameController : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject);
        Singleton<OptionsModule>.Instance.Options.AutoDisplayModeAlwaysAvailable = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            GameManager.CreateCleanSave();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            Singleton<EventManager>.Instance.TurnEndEvent.Invoke();
        }

        if (Input.GetKeyDown(KeyCode.S))
            Singleton<GameManager>.Instance.Json.WriteToFile(Singleton<GameManager>.Instance.UserInfo);
    }

    private void SkipTutorial()
    {
    }

    /// <summary>
    /// Does nothing when no turns remain. Otherwise it asks for a turn to be used once the next
    /// interface change finishes, then switches to the Map view.
    /// </summary>
    public void UseTurn()
    {
        if (Singleton<TurnHelper>.Instance.TurnsRemaining <= 0)
            return;
        Singleton<TurnHelper>.Instance.UseTurnOnNextInterfaceChangeDidFinish();
        var success = Singleton<InterfaceManager>.Instance.SwitchInterface(InterfaceManager.InterfaceState.Map);
        // A failed switch gets a manual EventDidSwitchView invoke, so listeners waiting for the
        // Map view still run.
        if (!success) //switch valid for same state for queueing next day properly
            Singleton<InterfaceManager>.Instance.EventDidSwitchView.Invoke(InterfaceManager.InterfaceState.Map);
    }

    private void StartNextDay()
    {
    }

    private void StartPreviousDay()
    {
    }

    private void TeachGame()
    {
    }
}
