/*
 * Whenever a file is selected in ChatEditor, fills the Friends, Enemies and Notify fields with the
 * current table's values, separated by commas.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;
using UnityEngine.UI;

public class RelationshipEditor : MonoBehaviour
{
    public InputField Friends;
    public InputField Enemies;
    public InputField Notify;

	// Use this for initialization
	void Start ()
    {
        Singleton<ChatEditor>.Instance.FileSelectEvent.AddListener(ReadFile);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    
    private void ReadFile()
    {
        var cTable = Singleton<ChatEditor>.Instance.CurrentTable;
        PopulateField(cTable.Friends, Friends);
        
        PopulateField(cTable.Enemies, Enemies);

        var notifyLines = new List<string>();
        // Notification lines are turned into strings with ToString. If NotificationLines is null,
        // Enumerable.ToList throws ArgumentNullException.
        cTable.NotificationLines.ToList().ForEach(line =>
        {
            notifyLines.Add(line.ToString());
        }
            );
        PopulateField(notifyLines.ToArray(), Notify);
        
    }


    /// <summary>
    /// A null array returns early and leaves the field's previous text. Otherwise ["a","b"] gives
    /// "a, b" and an empty array gives an empty field.
    /// </summary>
    private static void PopulateField(string[] forField, InputField toInput)
    {
        
        if (forField == null)
        {
            return;
        }
        toInput.text = string.Empty;
        var list = forField.ToList();
        var index = 0;
        list.ForEach(element =>
        {
            toInput.text += element;
            index++;
            if (index < list.Count)
            {
                toInput.text += ", ";
            }
        });
    }
}
