using System;
using System.IO;
using System.Linq;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

/// <summary>
/// Knows where the profile's save, options and persistent files live, which save file
/// the next game loads, and outlives scene loads.
/// </summary>
public class SaveFileManager : Singleton<SaveFileManager>
{
    [Serializable]
    public class SaveProfile
    {
        public string ProfileFolderName = "Default";

        public string FolderPath
        {
            get { return Path.Combine(Application.persistentDataPath, ProfileFolderName); }
        }

        public string ManualFilePath
        {
            get { return Path.Combine(FolderPath, "save.json"); }
        }

        public string AutoFilePath
        {
            get { return Path.Combine(FolderPath, "autosave.json"); }
        }

        public string DayStartFilePath
        {
            get { return Path.Combine(FolderPath, "daystart.json"); }
        }

        public string OptionsFilePath
        {
            get { return Path.Combine(FolderPath, "options.json"); }
        }

        public string PersistentFilePath
        {
            get { return Path.Combine(FolderPath, "persistent.json"); }
        }

        public string[] SaveFilePaths
        {
            get { return new[] { ManualFilePath, AutoFilePath, DayStartFilePath }; }
        }
    }

    public SaveProfile Profile = new SaveProfile();

    public bool SaveFilesExist { get; private set; }

    public string[] ExistingSaveFiles
    {
        get { return Profile.SaveFilePaths.Where(File.Exists).ToArray(); }
    }

    /// <summary>
    /// The save file the next game loads.
    /// </summary>
    public string LoadFromThisFile { get; private set; }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        CheckSaveFiles();
    }

    public void CheckSaveFiles()
    {
        SaveFilesExist = ExistingSaveFiles.Length > 0;
    }

    /// <summary>
    /// The next game loads the newest save file.
    /// </summary>
    public void SetMostRecentFile()
    {
        CheckSaveFiles();
        if (SaveFilesExist)
        {
            LoadFromThisFile = ExistingSaveFiles.OrderBy(File.GetLastWriteTimeUtc).Last();
        }
    }

    public void SetFilePathToLoad(string path)
    {
        LoadFromThisFile = path;
    }

    /// <summary>
    /// Deletes the save files and their backups; options and persistent data stay.
    /// </summary>
    public static void DeleteSaveFiles()
    {
        foreach (var path in Instance.Profile.SaveFilePaths.SelectMany(save => new[] { save, save + ".bak" }).Where(File.Exists))
        {
            File.Delete(path);
        }

        Instance.LoadFromThisFile = string.Empty;
        Instance.CheckSaveFiles();
    }

    /// <summary>
    /// The next load takes the save made at the start of the day.
    /// </summary>
    public static void ResetSaveToDayStart()
    {
        Instance.LoadFromThisFile = Instance.Profile.DayStartFilePath;
    }
}
