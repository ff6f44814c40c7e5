using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class SkipDayButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(Callback);
    }

    private void Callback()
    {
        // Set this before switching, because finishing the switch to Map is what ends the day.
        TurnHelper.Instance.EndDayOnNextInterfaceChangeDidFinish();
        var switchView = InterfaceManager.Instance.SwitchInterface(InterfaceManager.InterfaceState.Map);
        if (!switchView)
            // If we're clicking this button from the Map, do this
            InterfaceManager.Instance.EventDidSwitchView.Invoke(InterfaceManager.InterfaceState.Map);
        // Otherwise Start the End Day process once we reach the Map view
    }
}
