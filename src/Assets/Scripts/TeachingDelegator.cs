/*
 * Routes each StartTeachingEvent to the teacher whose RespondsToPiece matches the requested piece.
 */
using UnityEngine;
using Assets.PrototypingKit.Patterns;
using System.Linq;

public class TeachingDelegator : MonoBehaviour
{
	public GameObject[] Teachers;
	
	private void Awake()
	{
		Singleton<EventManager>.Instance.StartTeachingEvent.AddListener(SelectTeacher);
	}

	private void SelectTeacher(GamePieces whichPiece)
	{
		bool didActivate = false;
		Teachers.ToList().ForEach(t =>
		{
			TeachingManager tm = t.GetComponent<TeachingManager>();			
			if (tm.RespondsToPiece == whichPiece)
			{
				tm.Activate();
				didActivate = true;
			}
		});

		// Every matching teacher is activated; when none matches, an error is logged and the
		// interface returns to the map.
		if (!didActivate)
		{
			Debug.LogError("[Teaching Delegator] Wasn't able to find a teacher for this game!");
			Singleton<InterfaceManager>.Instance.SwitchInterface(InterfaceManager.InterfaceState.Map);
		}
	}
}
