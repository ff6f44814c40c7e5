/*
 * At start, gives each child EventFlagToggle the flag whose numeric value equals its position in
 * GetComponentsInChildren order, counting from zero.
 */
using System.Linq;
using Chat;
using UnityEngine;

public class EventFlagEditor : MonoBehaviour
{
    private System.Collections.Generic.List<EventFlagToggle> _eventToggles;

	// Use this for initialization
	void Start ()
	{
	    _eventToggles = gameObject.GetComponentsInChildren<EventFlagToggle>().ToList();
	    var index = 0;
		_eventToggles.ForEach(
            toggle =>
		    {
		        toggle.Setup((EventFlags.Flags)index);
                index++;
            });
	}
	
}
