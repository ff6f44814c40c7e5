/*
 * Base class for a multiple-choice teaching session. Activate loads a queue of question tables
 * from a JSON resource, opens the choice UI, starts the chat text with the game's name and shows
 * the first question. Each OnSelectChoice scores the answer, plays a sound and moves on. When the
 * queue is empty, Dismiss hides the UI and raises EndTeachingEvent with whether every answer was
 * right. UpdateString appends text to FinalString and pushes it to the chat text box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.PrototypingKit.Patterns;
using KidDictionary;

public abstract class TeachingManager : MonoBehaviour
{
	/// <summary>
	/// LoadChoices fills this queue, and NextChoice takes items from the front.
	/// </summary>
	protected Queue<MultipleChoiceDialogueTable> Choices;
	public GameObject ChoiceObject;
	public GamePieces RespondsToPiece;
	private int _nextCorrectChoice;
	private int _totalChoices;
	private int _correctChoices;
	public string FinalString;
	private string[,] _starters;
	public AudioSource Audio;
	public AudioClip CorrectAudioClip;
	public AudioClip WrongAudioClip;
	
	/* Delegator messages and events */
	
	public virtual void Activate(string filename = "")
	{
		gameObject.SetActive(true);
		ChoiceObject.SetActive(true);
		LoadChoices(filename);
		object[] replacementArgs = new object[Singleton<ChatManager>.Instance.ReplacementArgs.Length];
		// Element 3 of ReplacementArgs must hold a Games.Game value, because it is cast below to
		// get the game's name.
		Singleton<ChatManager>.Instance.ReplacementArgs.CopyTo(replacementArgs, 0);
		
		// Get the name of the game.
		string gameName = KidDictionary.Games.GetReadableName((Games.Game)replacementArgs[3]);
		string startText = "Ok, I'll teach you how to play " + gameName + ". ";
		FinalString = startText;
		// LoadChoices must run before this call; with an empty table, NextChoice dismisses at once
		// and reports failure.
		NextChoice();
		Singleton<ChatManager>.Instance.TextBox.UpdateString(FinalString);
	}

	protected virtual void Dismiss()
	{
		gameObject.SetActive(false);
		Choices.Clear();
		ChoiceObject.SetActive(false);
		// Success needs every answer right and at least one question: 3 of 3 gives true, while 2
		// of 3 or 0 of 0 gives false.
		Singleton<EventManager>.Instance.EndTeachingEvent.Invoke(RespondsToPiece,
			_correctChoices == _totalChoices && _correctChoices > 0);
	}

	/* State changes */

	protected virtual void NextChoice()
	{
		// If that was the last one, dismiss the interface.
		if (Choices.Count < 1)
		{
			Dismiss();
			return;
		}

		MultipleChoiceDialogueTable table = Choices.Dequeue();
		_nextCorrectChoice = table.CorrectChoice;
		
		// Get the multiple choice object.
		ChoiceObject.GetComponent<MultipleChoiceSet>().UpdateButtons(this, table.Choices);
	}

	/* Loads the dialogue list. */

	protected void LoadChoices(string fromFile = "")
	{
		// Get the file from the right JSON.
		string filename = fromFile == string.Empty ? "generic" : fromFile;
		
		Choices = LoadTable(filename);
		// -1 stays until NextChoice reads the first table's CorrectChoice.
		_nextCorrectChoice = -1;
		_correctChoices = 0;
		_totalChoices = -1;

		// Do the All-Important Counting of the Total Choices.
		_totalChoices = Choices.Count;
	}

	public void UpdateString(string choiceText)
	{
		FinalString += choiceText + " ";
		Singleton<ChatManager>.Instance.TextBox.UpdateString(FinalString);
	}

	/* UI Responses */
	
	public void OnSelectChoice(int which)
	{
		// One choice is scored per table; NextChoice then either loads the next correct index or
		// dismisses.
		if (which == _nextCorrectChoice)
		{
			_correctChoices++;
			Audio.PlayOneShot(CorrectAudioClip);
		}
		
		else
		{
			Audio.PlayOneShot(WrongAudioClip);
		}

		NextChoice();
	}
	
	/* Static Accessors */

	protected static Queue<MultipleChoiceDialogueTable> LoadTable(string filename)
	{
		string path = "JSON/ChoiceTables/" + filename;
		TextAsset bindData = Resources.Load(path) as TextAsset;
		JSONObject loadedJson = new JSONObject(bindData.ToString());

		Queue<MultipleChoiceDialogueTable> returnValue = new Queue<MultipleChoiceDialogueTable>();
		
		// Tables are keyed "1", "2" and so on, and are read in that order until the first missing
		// key, so keys 1, 2 and 4 yield only two tables.
		int counter = 1;
		bool hasFields = true;
		while (hasFields)
		{
			// Try to extract a table with this index.
			loadedJson.GetField(counter.ToString(), delegate(JSONObject table)
			{
				var result = new MultipleChoiceDialogueTable()
				{
					Message = table.GetField("Message").str,
					MessageParameter = (int)table.GetField("MessageParameter").n,
					CorrectChoice = (int)table.GetField("CorrectChoice").n
				};
				
				table.GetField("Choices", delegate(JSONObject choices)
				{
					List<string> choiceArray = new List<string>();
					
					choices.list.ForEach(element =>
					{
						// element.ToString() keeps the JSON string quotes, which are trimmed off
						// here.
						string response = element.ToString();
						response = response.TrimEnd('"');
						response = response.TrimStart('"');
						
						choiceArray.Add(response);
					});
					
					// Let's convert this to a string array.
					result.Choices = choiceArray.ToArray();
				});
				
				returnValue.Enqueue(result);
			}, delegate(string fail)
			{
				// If we failed, we couldn't get this field...
				hasFields = false;
			});
			
			counter++;
		}

		return returnValue;
	}
	
	protected static string[,] LoadStarterText()
	{
		string path = "JSON/ChoiceTables/starters";
		TextAsset bindData = Resources.Load(path) as TextAsset;
		JSONObject loadedJson = new JSONObject(bindData.ToString());

		// Sized for four keys of up to four strings each; key "1" fills row 0.
		string[,] starters = new string[4,4];
		
		int counter = 1;
		bool hasFields = true;
		while (hasFields)
		{
			// Try to extract a table with this index.
			int index = counter;
			loadedJson.GetField(counter.ToString(), delegate(JSONObject table)
			{
				var converted = JSONObjectExtensions.ConvertArrayToString(table.list);
				for (int i = 0; i < converted.Length; i++)
				{
					starters[index - 1, i] = converted[i];
				}
			}, delegate(string fail)
			{
				// If we failed, we couldn't get this field...
				hasFields = false;
			});
			
			counter++;
		}
		
		return starters;
	}
}
