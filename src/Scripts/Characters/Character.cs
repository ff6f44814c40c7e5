/*
 * Records in the game manager's interaction history that this named character was selected.
 */
using UnityEngine;
using Assets.PrototypingKit.Patterns;
using KidDictionary;

public class Character : MonoBehaviour
{
	public KidByName.CharacterName CharacterName;

    public virtual void OnSelect()
    {
        Singleton<GameManager>.Instance.UpdateInteractionHistory(CharacterName);
    }
}
