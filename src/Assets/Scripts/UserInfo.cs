/*
 * Player save data serialized through MonoJson; ResetFile sets the defaults for a new game.
 */
using System;
using PrototypingKit.UnityJSON;
using CN = KidDictionary.KidByName.CharacterName;

[Serializable]
public class UserInfo : MonoJson<UserInfo>
{
	public int CurrentDay, TurnsRemaining,	Money;
	public int[] Friends, HasInteracted, GamePieces;
	public bool UsedStoreToday, DidTutorial;
	
	public void ResetFile()
	{
		CurrentDay = 0;
		TurnsRemaining = 5;
		Friends = new int[0];
		// One interaction counter per CharacterName value, indexed by that name's enum number.
		HasInteracted = new int[Enum.GetNames(typeof(CN)).Length];
		GamePieces = new int[21];
		Money = 25;
		UsedStoreToday = false;
		DidTutorial = false;
	}

    
}
