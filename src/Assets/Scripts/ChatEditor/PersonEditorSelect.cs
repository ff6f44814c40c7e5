/*
 * Fills a dropdown with "All" followed by every kid name. When the choice changes, it combines
 * that name with the CategorySelect caption to filter ChatEditor's file list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using KidDictionary;
using UnityEngine;
using UnityEngine.UI;

public class PersonEditorSelect : Singleton<PersonEditorSelect>
{

	// Use this for initialization
	void Start ()
	{
        var dropdown = GetComponent<Dropdown>();
        dropdown.onValueChanged.AddListener(Callback);

	    dropdown.ClearOptions();
	    // "All" is option 0; the kid names follow in the enum's declaration order.
	    var options = new List<Dropdown.OptionData> {new Dropdown.OptionData("All")};
        var names = Enum.GetNames(typeof(KidByName.CharacterName));
	    names.ToList().ForEach(name =>
	    {
	        options.Add(new Dropdown.OptionData(name));
	    });

	    dropdown.AddOptions(options);
	}

    void Update()
    {
    }

    public CategorySelect CategorySelect;

    /// <summary>
    /// The person caption is lowercased, and "all" becomes empty. If the category caption is
    /// exactly "All", files containing the name are listed. Otherwise the files starting with
    /// "&lt;category&gt;_&lt;name&gt;" are listed, for example "intro_" when the person is All.
    /// </summary>
    public void Callback(int value)
    {
        var dropdown = GetComponent<Dropdown>();
        var caption = dropdown.captionText.text.ToLower();
        

        if (caption == "all")
        {
            caption = string.Empty;
        }
        if (Singleton<CategorySelect>.Instance.Dropdown.captionText.text == "All")
        {
            var s = caption;
            Singleton<ChatEditor>.Instance.ListFilesContaining(s);
            return;
        }
        var criteria = Singleton<CategorySelect>.Instance.Dropdown.captionText.text.ToLower() + "_" + caption;
        Singleton<ChatEditor>.Instance.ListFilesStartingWith(criteria);

    }
}
