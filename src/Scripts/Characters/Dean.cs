/*
 * Opens and closes the store when this character is selected. The first visit each day starts the
 * store intro chat, and later visits go straight to the store interface. Leaving shows the outro
 * chat only if something was bought, and otherwise returns to exploring.
 */
using UnityEngine;
using Assets.PrototypingKit.Patterns;
using KidDictionary;

public class Dean : Character
{
    public void LeaveStore()
    {
        if (Singleton<StoreInventoryManager>.Instance.DidBuy)
        {
			Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.StoreChat.GetPath(Chat.StoreChat.Category.Outro,
			Singleton<GameManager>.Instance.UserInfo.CurrentDay, 1)) as TextAsset);
        }
        
        else
        {
            Singleton<InterfaceManager>.Instance.SwitchInterface(InterfaceManager.InterfaceState.Explore);
        }
        Singleton<StoreInventoryManager>.Instance.DidBuy = false;
        Singleton<AudioManager>.Instance.GoToPreviousState();
    }

	public override void OnSelect()
	{
	    base.OnSelect();
		// DidBuy is cleared on entry so a purchase from an earlier visit doesn't trigger the
		// outro; UsedStoreToday is set after the check and reset when a new day starts.
		Singleton<StoreInventoryManager>.Instance.DidBuy = false;
	    if (!Singleton<GameManager>.Instance.UserInfo.UsedStoreToday)
	    {
		    Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.StoreChat.GetPath(Chat.StoreChat.Category.Intro,
			    Singleton<GameManager>.Instance.UserInfo.CurrentDay, 1)) as TextAsset);
	    }
	    
	    else
	    {
			Singleton<InterfaceManager>.Instance.SwitchInterface(InterfaceManager.InterfaceState.Store);
	    }
		    
	    Singleton<GameManager>.Instance.UserInfo.UsedStoreToday = true;
	}
}
