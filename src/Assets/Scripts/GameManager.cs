using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Assets.PrototypingKit.Patterns;
using PrototypingKit.UnityJSON;

/// <summary>
/// The only thing that persists between game instances is the <c>UserInfo</c>
/// class. This class is marked for Don't Destroy on Load, and handles saving
/// and loading between the Main Menu and Main Game scene.
/// </summary>
public class GameManager : GameManagerBase<GameManager>
{
	private struct PlayerInteractionHistory
	{
		public List<KidDictionary.KidByName.CharacterName> Interacted;
		public List<KidDictionary.KidByName.CharacterName> FriendshipComplete;
	}

	/// <summary>
	/// The player's info. Do not modify or assign into this during runtime,
	/// as this will break any associated save systems. If you need to save
	/// data that isn't directly part of the user, create a new section and
	/// assign it to <c>PlayerPrefs.</c> Do not use both!
	/// <br/><br/>
	/// This may seem inconvenient, but it keeps the save file tidy. Write
	/// whatever you like into <c>PlayerPrefs</c> for debug testing...
	/// Release code will be more critical.
	/// </summary>
	public UserInfo UserInfo
	{
		get; set;
	}

	public const int TurnCounterInit = 5;

	[SerializeField]
	public System.Collections.Generic.List<Kid> Kids;

	public JSONObject SaveFile;

	/* Store these here for convenience; this script is DontDestroyOnLoad	*/
	public GameObject AudioManagerPrefab;
	public GameObject SaveManagerPrefab;

	public Mom TheMoms;
	public Assets.PrototypingKit.AlphaFadeOut AutosaveIcon;
	public CalendarImage Calendar;

	public bool SaveOnQuit;
	public bool EnablePlaydates;
	private const int HistoryLength = 6;
	private PlayerInteractionHistory[] _playerInteractionHistories;
	private List<PlaydateManager.PlaydateInfo> _playdateHistory;
	private List<string> _viewedDialogueFilenames;
	private bool _didStartTutorial;
	public TextAsset Json;

	/* Debug stuff	*/
	public GameObject DebugGameControllerPrefab;
	public bool DoggeMode;

	[Tooltip("Will retain all save files by moving old ones to the Data folder")]
	public bool VerboseBackups;

	/*
	 * MODIFIES:	UserInfo
	 * EFFECTS:		Loads the default user info and creates a blank history
	 * 					for each day.
	 */
	protected override void Awake()
	{
		startDebug = false;

		//Load the mom sprites
		if (TheMoms == null)
			TheMoms = FindObjectOfType<Mom>();

		// Defaults from the Json asset stay in place until Start loads a save.
		UserInfo = MonoJson<UserInfo>.Load(Json);

		/* create a blank instance for each day	*/
		_playerInteractionHistories = new PlayerInteractionHistory[HistoryLength];
		_playdateHistory = new List<PlaydateManager.PlaydateInfo>();

		for (var i = 0; i < HistoryLength; i++)
		{
			_playerInteractionHistories[i].Interacted = new List<KidDictionary.KidByName.CharacterName>();
			_playerInteractionHistories[i].FriendshipComplete = new List<KidDictionary.KidByName.CharacterName>();
		}

		_viewedDialogueFilenames = new List<string>();
	}

	/*
	 * EFFECTS: 	If no save files exist, make a new save file. Then load
	 * 				the chosen save file.
	 */
	protected override void Start()
	{
		base.Start();

		//Determine if the right levels have been loaded
		var fileManager = FindObjectOfType<SaveFileManager>();

		// Without a SaveFileManager nothing is loaded and UserInfo keeps the Awake defaults.
		if (!fileManager)
		{
			Debug.LogError("[GameManager] You loaded the main game scene without going through the main menu! That's a problem!");
			return;
		}

		if (!fileManager.SaveFilesExist)
		{
			// The save must exist before CheckSaveFiles rescans the profile.
			CreateCleanSave();
			fileManager.CheckSaveFiles();
		}
		else if (string.IsNullOrEmpty(fileManager.LoadFromThisFile))
		{
			fileManager.SetMostRecentFile();
		}

		gameState = new GameState(MainState);

		LoadFromJson(Singleton<SaveFileManager>.Instance.LoadFromThisFile);

		// Runs after the load so TurnHelper sees the loaded UserInfo.
		Singleton<TurnHelper>.Instance.Synchronize();

		// Don't permit duplicate audio managers
		var audioManager = FindObjectOfType<AudioManager>();

		if (!audioManager)
		{
			Instantiate(AudioManagerPrefab).GetComponent<AudioManager>();
		}
	}

	private void MainState()
	{
		/* If the player needs to do the tutorial, pop up the tutorial	*/
		if (UserInfo.DidTutorial == false && _didStartTutorial == false)
		{
			Singleton<InterfaceManager>.Instance.StartChat(Resources.Load(Chat.TutorialChat.Path[Chat.TutorialChat.Category.PartOne]) as TextAsset);
			_didStartTutorial = true;
			Singleton<TutorialExploreView>.Instance.GoToNeighborhood(TutorialExploreView.TutorialNeighborhood.Home);
		}
    }

	/*
	 * EFFECTS: 	Resets save to day start, but allows for loading of an old
	 * 				save while preserving day changes.
	 */
	public void ReloadToDayStart()
	{
		// The save is reset before reloading, so the reloaded scene reads the day-start data.
		SaveFileManager.ResetSaveToDayStart();
		ReloadScene();
	}

	public void UpdateInteractionHistory(KidDictionary.KidByName.CharacterName characterName)
	{
		// CurrentDay is 1-based but the history array is 0-based, so day 1 maps to index 0; a
		// CurrentDay outside 1..HistoryLength throws. A kid already listed for the day is skipped,
		// so repeated calls store each name once.
		if (_playerInteractionHistories[UserInfo.CurrentDay - 1].Interacted.Contains(characterName))
			return;

		_playerInteractionHistories[UserInfo.CurrentDay - 1].Interacted.Add(characterName);
	}
	public void UpdateFriendshipCompleteForDay(KidDictionary.KidByName.CharacterName characterName)
	{
		// Same 1-based day mapping and duplicate guard as the interaction history.
		if (_playerInteractionHistories[UserInfo.CurrentDay - 1].FriendshipComplete.Contains(characterName))
			return;

		_playerInteractionHistories[UserInfo.CurrentDay - 1].FriendshipComplete.Add(characterName);
	}

	public void UpdatePlaydateHistory(PlaydateManager.PlaydateInfo newPlaydate)
	{
		_playdateHistory.Add(newPlaydate);
	}

	/// <summary>
	/// Returns true if the file was already seen; otherwise records it and returns false, so each
	/// name is stored once.
	/// </summary>
	public bool UpdateViewedDialogueFiles(string filename)
	{
		if (_viewedDialogueFilenames.Contains(filename))
			return true;

		_viewedDialogueFilenames.Add(filename);
		Debug.Log($"[GameManager]  Added {filename} to list of seen files!");
		return false;
	}

	public List<string> GetViewedDialogueList()
	{
		// Returns the live list; anything added here is written to DialogueHistory on Save.
		return _viewedDialogueFilenames;
	}

	public List<int> GetFriends()
	{
		// ToList makes a copy; editing the result does not change UserInfo.Friends.
		var friends = UserInfo.Friends.ToList();
		return friends;
	}

	/// <summary>
	/// whichDay is a 0-based index, unlike UserInfo.CurrentDay. Returns the stored list itself, so
	/// caller edits end up in the next save.
	/// </summary>
	public List<KidDictionary.KidByName.CharacterName> GetFriendshipSuccessByDay(int whichDay)
	{
		return _playerInteractionHistories[whichDay].FriendshipComplete;
	}

	/// <summary>
	/// 0-based day index; returns the live list, not a copy.
	/// </summary>
	public List<KidDictionary.KidByName.CharacterName> GetInteractedByDay(int whichDay)
	{
		return _playerInteractionHistories[whichDay].Interacted;
	}

	public void GoToMenu()
	{
		SceneManager.LoadScene("Menu");
	}

	public void RemoveGamePiece(GamePieces whichPiece)
	{
		// Decrements with a floor of zero: 3 becomes 2, 0 stays 0. The enum value is used as the
		// array index, so it must be below the GamePieces length.
		UserInfo.GamePieces[(int)whichPiece] = (UserInfo.GamePieces[(int)whichPiece] - 1) >= 0 ? UserInfo.GamePieces[(int)whichPiece] - 1 : 0;
	}

	public void AddFriend(KidDictionary.KidByName.CharacterName whichKid)
	{
		var curFriends = UserInfo.Friends.ToList();
		var newFriend = new List<int> { (int)whichKid };

		// Union drops duplicates, so adding an existing friend leaves the array unchanged; a new
		// id is appended at the end.
		IEnumerable<int> newArray = curFriends.Union(newFriend);
		UserInfo.Friends = newArray.ToArray();
	}

	public Kid GetKidByName(KidDictionary.KidByName.CharacterName whichKid)
	{
		// Returns null when no kid has that name.
		return Kids.Find(kid => kid.CharacterName == whichKid);
	}

	/// <summary>
	/// Loads provided save file into memory.
	/// </summary>
	/// <param name="path">Path to the JSON file to load.</param>
	private void LoadFromJson(string path = "")
	{
		// Only logs and carries on; an empty path then fails File.Exists and falls through to
		// creating a clean save.
		if (string.IsNullOrEmpty(path))
		{
			Debug.LogException(new NullReferenceException("[Game Manager] Save file path is null!"));
		}

		if (!File.Exists(path))
		{
			CreateCleanSave();
			// The retry relies on CreateCleanSave writing the manual file and selecting it as the
			// file to load.
			LoadFromJson(Singleton<SaveFileManager>.Instance.LoadFromThisFile);
			return;
		}

		var obj = path.GetJSONFromPath();

		/* load user info	*/
		var player = new UserInfo();
		obj.GetField("Player", delegate(JSONObject field)
		{
			field.GetField("CurrentDay", v => player.CurrentDay = (int) v.n);
			field.GetField("Money", v => player.Money = (int)v.n);
			field.GetField("GamePieces", v => player.GamePieces = v.list.ConvertArrayToInt());
			field.GetField("HasInteracted", v => player.HasInteracted = v.list.ConvertArrayToInt());
			field.GetField("Friends", v => player.Friends = v.list.ConvertArrayToInt());
			field.GetField("TurnsRemaining", v => player.TurnsRemaining = (int) v.n);
			field.GetField("DidTutorial", v => player.DidTutorial = v.b);
			field.GetField("UsedStoreToday", v => player.UsedStoreToday = v.b);
		});
		// Replaces the whole UserInfo object rather than editing fields, so values absent from the
		// file keep UserInfo's defaults.
		Singleton<GameManager>.Instance.UserInfo = player;

		obj.GetField("MomVisible", v => TheMoms.gameObject.SetActive(v.b));

		/* load store inventory	*/
		obj.GetField("StoreInventory", v =>
		{
			// The day's preset must be applied before the saved stock, which then overwrites it.
			Singleton<StoreInventoryManager>.Instance.UpdateStockToPreset(player.CurrentDay);
			Singleton<StoreInventoryManager>.Instance.SetStock(v.list.ConvertArrayToInt());
		});

		/* load user history	*/
		obj.GetField("History", delegate(JSONObject field)
		{
			field.GetField("Playdates", delegate(JSONObject playdates)
			{
				for (var i = 0; i < playdates.Count; i++)
				{
					// Entries are keyed "0", "1", … in the order AddHistory numbers them.
					playdates.GetField(i.ToString(), delegate(JSONObject info)
					{
						var date = new PlaydateManager.PlaydateInfo {InvolvedKids = new List<KidDictionary.KidByName.CharacterName>()};

						info.GetField("Kids", delegate(JSONObject v)
						{
							var arr = v.list.ConvertArrayToString();
							if (arr.Length > 0)
							{
								// Enum.Parse throws if a saved name is not a CharacterName value.
								arr.ToList().ForEach(kid => date.InvolvedKids.Add((KidDictionary.KidByName.CharacterName)Enum.Parse(typeof(KidDictionary.KidByName.CharacterName), kid)));
							}
						});
						info.GetField("Date", d => date.Date = (int) d.f);
						_playdateHistory.Add(date);
					});
				}
			});

			for (var day = 0; day < HistoryLength; day++)
			{
				field.GetField(day.ToString(), delegate(JSONObject dayField)
				{
					List<string> kidList = new List<string>();

					dayField.GetField("Interacted", delegate(JSONObject kids)
					{
						// A null list means the day has no entries for this key.
						kidList = kids.list == null ? null : kids.list.ConvertArrayToString().ToList();
					});
					if (kidList != null)
					{
						kidList.ForEach(kidString => _playerInteractionHistories[day].Interacted.Add((KidDictionary.KidByName.CharacterName)Enum.Parse(typeof(KidDictionary.KidByName.CharacterName), kidString)));
					}
					dayField.GetField("FriendshipComplete", delegate(JSONObject kids)
					{
						kidList = kids.list == null ? null : kids.list.ConvertArrayToString().ToList();
					});
					if (kidList != null)
					{
						kidList.ForEach(kidString => _playerInteractionHistories[day].FriendshipComplete.Add((KidDictionary.KidByName.CharacterName)Enum.Parse(typeof(KidDictionary.KidByName.CharacterName), kidString)));
					}
				});
			}
		});

		/* load kid appearing progression */
		obj.GetField("KidVisible", delegate(JSONObject field)
		{
			for (var i = 0; i < ExploreView.Instance.KidButtons.Length; i++)
			{
				var kidButton = ExploreView.Instance.KidButtons[i];
				// KidVisible is indexed by button position, so the saved array must have at least
				// as many entries as KidButtons, in the same order.
				var shouldBeActive = field[i].b;

				// At the start of a day (turns still at TurnCounterInit, e.g. 5) every kid is
				// shown whatever the save says; day 6 instead uses the saved flags.
				if (player.TurnsRemaining == TurnCounterInit && player.CurrentDay != 6)
				{
					kidButton.SetActive(true);
					
					if (!shouldBeActive)
					{
						Debug.LogWarningFormat("[GameManager] Kid {0} was set to be invisible on Day {1} start. Something is wrong!", (KidDictionary.KidByName.CharacterName)i, player.CurrentDay);
					}
				}
				else
				{
					kidButton.SetActive(shouldBeActive);
				}

				/* Update Day 6 messages if needed	*/
				if (player.CurrentDay != 6)
					continue;
				// On day 6 a hidden kid counts as already talked to; button index i is taken as
				// the CharacterName enum position.
				if (!shouldBeActive)
				{
					var who = Enum.GetNames(typeof(KidDictionary.KidByName.CharacterName))[i];
					DaySixManager.Instance.DidTalkToCharacter(who);
				}
			}
		});

		/* load individual kid data - games they know	*/
		foreach (var kid in Kids)
		{
			obj.GetField(kid.CharacterName.ToString(), delegate(JSONObject field)
			{
				var games = field.list.ConvertArrayToBool();

				kid.SetGamesKnown(games);
			});
		}

		/* load up dialogue history	*/
		obj.GetField("DialogueHistory", delegate(JSONObject viewedFiles)
		{
			// Appends to the existing list without clearing it.
			viewedFiles.list.ForEach(element =>
			{
				_viewedDialogueFilenames.Add(element.str);
			});
		});

		Calendar.CalendarSetDay(player.CurrentDay);

		// Must run after MomVisible is applied, because day 6 hides the mom regardless of the
		// saved flag.
		if (player.CurrentDay == 6)
		{
			TheMoms.gameObject.SetActive(false);
			DaySixManager.Instance.Activate(player.CurrentDay);

			if (player.UsedStoreToday == true)
			{
				// On day 6, having used the store counts as talking to "Dean".
				DaySixManager.Instance.DidTalkToCharacter("Dean");
			}
		}

		Debug.LogFormat("[GameManager] Save file loaded: {0}", path);
	}

	/// <summary>
	/// Creates a new save file.
	/// </summary>
	public static void CreateCleanSave()
	{
		// Returns without writing anything or changing the file to load when no profile is set.
		if (string.IsNullOrEmpty(Singleton<SaveFileManager>.Instance.Profile.ProfileFolderName))
		{
			Debug.LogError("[GameManager] The Save File Manager profile is empty. Set the profile before calling this method!");
			return;
		}

		var obj = new JSONObject(JSONObject.Type.OBJECT);

		/* load the initial save JSON and create a new save from it - also, set the date we made this file	*/
		var json = Resources.Load("JSON/player") as TextAsset;
		var player = MonoJson<UserInfo>.Load(json);
		var playerJson = new JSONObject(player.Print(false));

		var now = DateTime.Now;

		obj.AddField("SaveName", $"Day: {player.CurrentDay} - Hours Remaining: {player.TurnsRemaining}");
		obj.AddField("SaveTime", now.ToString("f"));

		obj.AddField("Player", playerJson);

		var stock = Singleton<StoreInventoryManager>.Instance.Info.One;

		var stockList = new JSONObject(JSONObject.Type.ARRAY);
		foreach (var stockItem in stock)
		{
			stockList.Add(stockItem);
		}

		obj.AddField("StoreInventory", stockList);
		obj.AddField("MomVisible", true);

		/* add user's playdate and friend/enemy history	*/

		obj.AddField("History", delegate (JSONObject field)
		{
			field.AddField("Playdates", delegate (JSONObject playdateField)
			{

			});
			for (var day = 0; day < HistoryLength; day++)
			{
				field.AddField(day.ToString(), delegate (JSONObject dayField)
				{
					dayField.AddField("Friends", delegate (JSONObject friendsField)
					{

					});
					dayField.AddField("Enemies", delegate (JSONObject enemiesField)
					{

					});
					dayField.AddField("Interacted", delegate (JSONObject interactField)
					{

					});
					dayField.AddField("FriendshipComplete", delegate (JSONObject completeField)
					{

					});
				});
			}
		});

		/* all kids start out visible	*/
		var kidList = new JSONObject(JSONObject.Type.ARRAY);
		// One true per CharacterName value; load indexes this by button position.
		for (var i = 0; i < Enum.GetNames(typeof(KidDictionary.KidByName.CharacterName)).Length; i++)
			kidList.Add(true);

		obj.AddField("KidVisible", kidList);

		/* add kid data - games that they know are all unknown at first	*/
		var kidSource = Singleton<GameManager>.Instance.Kids;
		foreach (var kid in kidSource)
		{
			var kidGamesList = new JSONObject(JSONObject.Type.ARRAY);
			// One false per Game value, matching the array SetGamesKnown receives on load.
			for (var i = 0; i < Enum.GetNames(typeof(KidDictionary.Games.Game)).Length; i++)
				kidGamesList.Add(false);

			obj.AddField(kid.CharacterName.ToString(), kidGamesList);
		}

		/* add user's viewed dialogue; if it's a new save, this should be here already.	*/

		var viewedFiles = new JSONObject(JSONObject.Type.ARRAY);
		// Dialogue already viewed is taken from PersistentSaveManager, so it carries over into the
		// new save.
		var dialogueHandler = Singleton<PersistentSaveManager>.Instance;

		var viewedFilesLoad = dialogueHandler.GetViewedDialogue();
		viewedFilesLoad.ForEach(delegate(string chat)
		{
			viewedFiles.Add(chat);
		});

		obj.AddField("DialogueHistory", viewedFiles);

		/* duplicate save data	*/
		var saveFilePaths = new[] { Singleton<SaveFileManager>.Instance.Profile.ManualFilePath, Singleton<SaveFileManager>.Instance.Profile.DayStartFilePath };
		// The same clean save goes to both the manual and the day-start path; any existing file is
		// first copied to .bak, replacing the previous .bak.
		foreach (var saveFile in saveFilePaths)
		{
			if (File.Exists(saveFile))
			{
				File.Copy(saveFile, saveFile + ".bak", overwrite: true);
			}

			try
			{
				FileUtility.WriteToFile(saveFile, obj.Print(true));
			}
			catch (Exception)
			{
				// Rethrows, so a failed write stops the remaining path and skips selecting the
				// file to load.
				throw;
			}
		}

		// LoadFromJson depends on this selection after creating a clean save.
		Singleton<SaveFileManager>.Instance.SetFilePathToLoad(Singleton<SaveFileManager>.Instance.Profile.ManualFilePath);
	}

	public void Autosave()
	{
		Save(Singleton<SaveFileManager>.Instance.Profile.AutoFilePath);
		AutosaveIcon.DoFade();
	}

	/// <summary>
	/// Saves user info to the provided folder path. Makes a backup copy of any
	/// existing file before over-writing.
	/// </summary>
	/// <param name="path">Path to the JSON file to over-write or create.</param>
	public void Save(string path)
	{
		/* If a save file already exists, make a copy of it before saving.	*/
		if (File.Exists(path))
		{
			// The .bak file holds only the previous save and is replaced each time.
			File.Copy(path, path + ".bak", overwrite: true);

			/* If we want to retain all old saves, do so	*/
			if (VerboseBackups)
			{
				var saveDirectory = Application.dataPath + "/Resources/";
				// Copies land in the project's Resources folder. The name has no year, and saves
				// within the same second overwrite each other.
				File.Copy(path, string.Format(saveDirectory + "save_{0}_{1}_{2}_{3}_{4}.json", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second), overwrite: true);
			}
		}

		/*
		 * Create a new JSON object to house our save.
		 */
		var obj = new JSONObject(JSONObject.Type.OBJECT);

		var userInfo = Singleton<GameManager>.Instance.UserInfo;
		var playerJson = new JSONObject(userInfo.Print(false));

		var now = DateTime.Now;

		// The "(Autosave)" prefix depends on the path containing lowercase "autosave".
		obj.AddField("SaveName", $"{(path.Contains("autosave") ? "(Autosave)" : string.Empty)} Day: {userInfo.CurrentDay} - Hours Remaining: {userInfo.TurnsRemaining}");
		obj.AddField("SaveTime", now.ToString("f"));

		obj.AddField("Player", playerJson);
		obj.AddField("MomVisible", TheMoms.gameObject.activeSelf);

		/* store store inventory	*/
		var stock = Singleton<StoreInventoryManager>.Instance.GetCurrentStock();
		var stockList = new JSONObject(JSONObject.Type.ARRAY);
		
		foreach (var stockItem in stock)
		{
			stockList.Add(stockItem);
		}

		obj.AddField("StoreInventory", stockList);

		// History uses the same keys LoadFromJson reads back.
		AddHistory(obj);


		/* store all kid buttons	*/
		var set = new JSONObject(JSONObject.Type.ARRAY);

		foreach (var kidButton in ExploreView.Instance.KidButtons)
		{
			// Button order fixes the KidVisible order that LoadFromJson maps back to buttons and
			// enum positions.
			set.Add(kidButton.activeSelf);
		}

		obj.AddField("KidVisible", set);

		/* store games known attached to each kid	*/
		foreach (var kid in Kids)
		{
			var kidGamesList = new JSONObject(JSONObject.Type.ARRAY);
			foreach (var i in kid.GamesKnown)
				kidGamesList.Add(i);

			obj.AddField(kid.CharacterName.ToString(), kidGamesList);
		}

		var viewedFiles = new JSONObject(JSONObject.Type.ARRAY);

		_viewedDialogueFilenames.ForEach(delegate(string chat)
		{
			viewedFiles.Add(chat);
		});

		obj.AddField("DialogueHistory", viewedFiles);

		try
		{
			FileUtility.WriteToFile(path, obj.Print(true));
			// The most recent file is updated only after the write succeeds.
			Singleton<SaveFileManager>.Instance.SetMostRecentFile();
		}
		catch(Exception)
		{
			throw;
		}
	}

	private void AddHistory(JSONObject source)
	{
		source.AddField("History", delegate (JSONObject historyField)
		{
			historyField.AddField("Playdates", delegate (JSONObject playdateField)
			{
				int playdateNumber = 0;
				_playdateHistory.ForEach(playdate =>
				{
					var involvedKids = new JSONObject(JSONObject.Type.ARRAY);
					playdate.InvolvedKids.ForEach(kid =>
					{
						involvedKids.Add(kid.ToString());
					});

					playdateField.AddField(playdateNumber.ToString(), delegate (JSONObject i)
					{
						i.AddField("Date", playdate.Date);
						i.AddField("Kids", involvedKids);

						// The counter advances inside the field callback, giving keys "0", "1", …
						// that match the loader's 0..Count loop.
						playdateNumber++;
					});
				});
			});

			for (var day = 0; day < HistoryLength; day++)
			{
				// Copies the loop variable so the callback reads this iteration's day.
				var currentDay = day;
				historyField.AddField(day.ToString(), delegate (JSONObject dayField)
				{
					var kidJson = new JSONObject(JSONObject.Type.ARRAY);

					foreach (var i in _playerInteractionHistories[currentDay].Interacted)
					{
						kidJson.Add(i.ToString());
					}
					dayField.AddField("Interacted", kidJson);

					kidJson = new JSONObject(JSONObject.Type.ARRAY);
					foreach (var i in _playerInteractionHistories[currentDay].FriendshipComplete)
					{
						kidJson.Add(i.ToString());
					}
					dayField.AddField("FriendshipComplete", kidJson);
				});
			}
		});
	}
}
