using UnityEngine.Events;

public class DidSwitchViewEvent : UnityEvent<InterfaceManager.InterfaceState>
{
}
