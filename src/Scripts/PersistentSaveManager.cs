/*
 * Keeps data that outlives a single playthrough: the completed-playthrough count, total playtime,
 * per-kid sticker counts indexed by day, and every dialogue the player has viewed. The data sits
 * in the profile's persistent file under a "Persistent" field. UpdatePersistentSave makes sure the
 * file exists and is loaded. OnCompletedGame folds a finished run's results into it and then calls
 * SaveFileManager.DeleteSaveFiles. OnApplicationQuit adds session time and saves. Other code reads
 * the viewed-dialogue list through GetViewedDialogue.
 */
using System.Collections.Generic;
using Assets.PrototypingKit.Patterns;
using PrototypingKit.UnityJSON;
using System.IO;
using System.Linq;
using UnityEngine;

public class PersistentSaveManager : Singleton<PersistentSaveManager>
{
    /// <summary>
    /// This is the top-level field name used both when writing and when reading the file.
    /// </summary>
    private const string ObjectName = "Persistent";

    private PersistentJson _persistentJson;

    // Use this for initialization
    private void Start ()
    {
	    // Start must run before OnCompletedGame or OnApplicationQuit, because both use
	    // _persistentJson directly.
	    UpdatePersistentSave();
    }

    /// <summary>
    /// Returns false only when there is no SaveFileManager. In both other branches the file is
    /// written and the data is loaded.
    /// </summary>
    public bool UpdatePersistentSave()
    {
        if (!SaveFileManager.Instance)
        {
            Debug.LogWarning("[PersistentSaveManager] There is no instance of the save file manager. Something is wrong!");
            return false;
        }

        SaveFileManager sfm = SaveFileManager.Instance;

        // This looks in the profile folder for any name ending in "persistent.json". Reads and
        // writes use Profile.PersistentFilePath, so that path has to match the pattern for an
        // existing file to be found.
        if(!FileUtility.FileExists(Path.Combine(Application.persistentDataPath, sfm.Profile.ProfileFolderName), "*persistent.json"))
        {
            SaveDefault();
            Load();
        }
        else
        {
            if(_persistentJson == null)
                Load();

            // An existing file is re-saved from memory, so on-disk data gets the format that Print
            // produces.
            Save();
        }

        return true;
    }

    public void OnCompletedGame()
    {
        _persistentJson.CompletePlaythroughs += 1;

        // Days 0 through 5 are scanned. Each sticker array must therefore have at least six
        // entries, or the increments below throw IndexOutOfRangeException.
        for (var day = 0; day < 6; day++)
        {
            var succeeded = GameManager.Instance.GetFriendshipSuccessByDay(day);
            
            succeeded.ForEach(kidName =>
            {
                // Only the seven kids with sticker arrays are counted. Other listed characters are
                // ignored, and an unlisted enum value throws.
                switch (kidName)
                {
                    case KidDictionary.KidByName.CharacterName.Blythe:
                        _persistentJson.StickersBlythe[day]++;
                        break;
                    case KidDictionary.KidByName.CharacterName.Janey:
                        _persistentJson.StickersJaney[day] += 1;
                        break;
                    case KidDictionary.KidByName.CharacterName.AnthonyAmber:
                        _persistentJson.StickersAnthonyAmber[day]++;
                        break;
                    case KidDictionary.KidByName.CharacterName.Donna:
                        _persistentJson.StickersDonna[day]++;
                        break;
                    case KidDictionary.KidByName.CharacterName.Jimmy:
                        _persistentJson.StickersJimmy[day] += 1;
                        break;
                    case KidDictionary.KidByName.CharacterName.Harold:
                        _persistentJson.StickersHarold[day]++;
                        break;
                    case KidDictionary.KidByName.CharacterName.Linda:
                        _persistentJson.StickersLinda[day]++;
                        break;
                    case KidDictionary.KidByName.CharacterName.Dana:
                        break;
                    case KidDictionary.KidByName.CharacterName.Kimmy:
                        break;
                    case KidDictionary.KidByName.CharacterName.KimmyMom:
                        break;
                    case KidDictionary.KidByName.CharacterName.Mom:
                        break;
                    case KidDictionary.KidByName.CharacterName.Dean:
                        break;
                    case KidDictionary.KidByName.CharacterName.Joshua:
                        break;
                    case KidDictionary.KidByName.CharacterName.Dog:
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException("kidName", kidName, null);
                }
            });
        }

        if (_persistentJson.ViewedDialogue == null)
            _persistentJson.ViewedDialogue = new string[0];

        var oldList = _persistentJson.ViewedDialogue.ToList();
        var newList =GameManager.Instance.GetViewedDialogueList();

        // Union keeps first-seen order and drops duplicates. For example, old {a, b} plus new {b,
        // c} gives {a, b, c}.
        var combinedList = oldList.Union(newList).ToArray();

        _persistentJson.ViewedDialogue = combinedList;

        // Persistent data is written before DeleteSaveFiles is called, so this run's results are
        // on disk first.
        Save();
        SaveFileManager.DeleteSaveFiles();
    }

	public void Save()
	{
		JSONObject objData = new JSONObject(JSONObject.Type.OBJECT);
		// The in-memory data is printed and re-parsed, then nested under ObjectName, which is the
		// shape Load reads.
		JSONObject persistent = new JSONObject(_persistentJson.Print(), -2, false, false);

		objData.AddField(ObjectName, persistent);

		try
		{
			FileUtility.WriteToFile(SaveFileManager.Instance.Profile.PersistentFilePath, objData.Print(fancyPrinting:true));
		}
		catch (System.Exception)
		{
			throw;
		}
	}

	/// <summary>
	/// Writes the defaults from Resources/JSON/persistent. InitArrays runs first so the written
	/// file carries the sticker arrays.
	/// </summary>
	public void SaveDefault()
	{
		JSONObject objData = new JSONObject(JSONObject.Type.OBJECT);
		PersistentJson defaultPersistentJson = MonoJson<PersistentJson>.Load(Resources.Load("JSON/persistent") as TextAsset);
        defaultPersistentJson.InitArrays();
        JSONObject defaultPersistent = new JSONObject(defaultPersistentJson.Print(), -2, false, false);

		objData.AddField(ObjectName, defaultPersistent);

		try
		{
			FileUtility.WriteToFile(SaveFileManager.Instance.Profile.PersistentFilePath, objData.Print(fancyPrinting:true));
		}
		catch (System.Exception)
		{
			throw;
		}
	}

	private void Load()
	{
		JSONObject json = JSONObjectExtensions.GetJSONFromPath(SaveFileManager.Instance.Profile.PersistentFilePath);
		
		json.GetField(ObjectName, (obj) =>
		{
		    // InitArrays runs first so every sticker array has a value before any field from the
		    // file replaces it.
		    PersistentJson persistentJson = new PersistentJson();
		    persistentJson.InitArrays();

            obj.GetField("CompletePlaythroughs", (value) =>
            {
                // Numbers come back as floats; the count is truncated to int.
                persistentJson.CompletePlaythroughs = (int) value.n;
            });

            obj.GetField("Playtime", (value) =>
            {
                persistentJson.Playtime = value.n;
            });

            obj.GetField("StickersAnthonyAmber", (values) =>
            {
                // Each sticker array in the file replaces the initialized array as a whole, with
                // its values converted to ints.
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersAnthonyAmber = temp;
            });

            obj.GetField("StickersBlythe", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersBlythe = temp;
            });

            obj.GetField("StickersDonna", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersDonna = temp;
            });

            obj.GetField("StickersHarold", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersHarold = temp;
            });

            obj.GetField("StickersJaney", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersJaney = temp;
            });
            obj.GetField("StickersJimmy", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersJimmy = temp;
            });
            obj.GetField("StickersLinda", (values) =>
            {
                int[] temp = values.list.ConvertArrayToInt();
                persistentJson.StickersLinda = temp;
            });
            obj.GetField("ViewedDialogue", (values) =>
            {
                string[] temp = values.list.ConvertArrayToString();
                persistentJson.ViewedDialogue = temp;
            });

		    // The loaded data replaces _persistentJson only after every field has been copied.
		    _persistentJson = persistentJson;
		});
	}

    private void OnApplicationQuit()
    {
        // Time.time is the number of seconds since the app started, so a ten-minute session adds
        // about 600.
        _persistentJson.Playtime += Time.time;
        Save();
    }

    /// <summary>
    /// The data is loaded on demand if needed. The caller gets a new list, so changing it does not
    /// alter the stored array.
    /// </summary>
    public List<string> GetViewedDialogue()
    {
        if (_persistentJson == null)
            UpdatePersistentSave();

        return _persistentJson.ViewedDialogue.ToList();
    }
}
