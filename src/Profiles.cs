using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The different profiles on a machine.
/// </summary>
public static class Profiles
{
    #region Constants

    /// <summary>
    /// The file holds a revision number, then an optional selected-profile name, then each profile
    /// in turn.
    /// </summary>
    private const string fileName = "Profiles.data";
    /// <summary>
    /// Must match the revision written in the file, or loading discards every stored profile.
    /// </summary>
    private const int formatRevision = 6;
    private const int maxProfileCount = 20;
    public const int MaxProfileNameLength = 25;
    #endregion

    #region static fields
    /// <summary>
    /// Level ids unlocked in every new profile.
    /// </summary>
    private static readonly int[] defaultUnlockedLevels = new int[] { 2 };
    /// <summary>
    /// Duplicates are intended: each entry adds one pickup, so a new profile starts with two
    /// ModuleJ and four RocketSmall.
    /// </summary>
    private static readonly string[] defaultModules = new string[] 
                                    { 
                                        "Standard:ModuleJ",
                                        "Standard:ModuleJ",
                                        "Standard:RocketSmall",
                                        "Standard:RocketSmall",
                                        "Standard:RocketSmall",
                                        "Standard:RocketSmall", 
                                    };

    /// <summary>
    /// Contains the names of modules defined in the game. It's just convinience for the level generation.
    /// </summary>
    public static readonly string[] ModuleNames = new string[] { 
        "ModuleI", "ModuleJ", "ModuleL", "ModuleT", "ModuleV", "ModuleX", "ModuleY",
        "RocketLarge", "RocketMedium", "RocketSmall", "ToolTractorBeamPull", "ToolTractorBeamPush" };

    public static readonly int TotalLevelCount = 14;
    /// <summary>
    /// Fixed totals for progress display; nothing here checks them against stored counts.
    /// </summary>
    public static readonly int TotalPickupCount = 60;
    #endregion

	#region fields
	private static GameObject moduleTrackerFolder;
    private static PlayerProfile currentProfile;
    private static List<PlayerProfile> profiles;
    private static ShipBuilderModuleTracker moduleTracker;
    #endregion

	#region static properties
    #region public
    public static GameObject ModuleTrackerFolder { 
		get{ return moduleTrackerFolder; } 
	}

    /// <summary>
    /// Returns a list of all profiles on the machine.
    /// </summary>
    public static List<PlayerProfile> PlayerProfiles { get { return profiles; } }

    /// <summary>
    /// Returns the currently selected profile.
    /// </summary>
    public static PlayerProfile SelectedProfile { get { return currentProfile; } }

    /// <summary>
    /// Returns the module tracker, which keeps track which modules the player can use in the ship builder.
    /// </summary>
    public static ShipBuilderModuleTracker ModuleTracker { get { return moduleTracker; } }

    /// <summary>
    /// Returns the amount of profile slots left.
    /// </summary>
    public static int ProfileSlotsLeft { get { return maxProfileCount - profiles.Count; } }

	#endregion
    #endregion

	#region static methods
    #region public

    /// <summary>
    /// Checks if a specified pickup have been collected in the current profile.
    /// </summary>
    public static bool HasCollectedModule(string moduleId, Guid guid)
    {
        return currentProfile.HasCollectedModule(moduleId, guid);
    }

    /// <summary>
    /// Initializes the profile system. Must be called before anything else can work.
    /// </summary>
    public static void Initialize()
    {
        if (profiles == null) // Check first run
        {
            currentProfile = CloudLoadAllProfiles();

            // Create a game object for the false ship used to keep track of the modules the player got.
            moduleTrackerFolder = new GameObject("ModuleTracking");
            // Keeps the tracker's hidden modules far off camera, away from the play area.
            moduleTrackerFolder.transform.position = new Vector3(0f, 0f, -42000f);
            // The tracker must survive scene loads because it is only created on the first
            // Initialize.
            UnityEngine.Object.DontDestroyOnLoad(moduleTrackerFolder);

            // Create the actual tracker
            moduleTracker = new ShipBuilderModuleTracker();

            // Falls back to the first profile when no selected name was stored or it no longer
            // matches.
            if (currentProfile == null && profiles.Count > 0)
            {
                currentProfile = profiles[0];
            }

            UpdateModuleTracker();
        }
    }

    /// <summary>
    /// Checks if a profile with a specified name exists on this machine.
    /// </summary>
    /// <param name="profileName">The name of the profile to check for.</param>
    /// <returns>True if there is a profile with the specified name, false otherwise.</returns>
    public static bool ProfileExists(string profileName)
    {
        return FindProfile(profileName) != null;
    }

    /// <summary>
    /// Copies a specified profile.
    /// </summary>
    /// <param name="profileToCopy">The profile to copy.</param>
    /// <param name="newName">The name of the new profile.</param>
    /// <param name="autoSelect">Should the new identical profile be selected</param>
    public static void CopyProfile(PlayerProfile profileToCopy, string newName, bool autoSelect)
    {
        // Checks run before the copy, so a failed call leaves both the list and the file
        // unchanged.
        if (ProfileSlotsLeft <= 0)
        {
            throw new InvalidOperationException("No profile slots left");
        }
        if (newName.Length > MaxProfileNameLength)
        {
            throw new ArgumentException("The profile name is too long.");
        }
        if (ProfileExists(newName))
        {
            throw new ArgumentException("A profile with the name '" + newName +
                "' already exists.");
        }

        PlayerProfile newProfile = new PlayerProfile(profileToCopy);
        newProfile.Name = newName;

        // Select it?
        if (autoSelect)
        {
            // Selecting before adding makes SelectProfile save the list without the new profile;
            // the save below then adds it.
            SelectProfile(newProfile);
        }
        profiles.Add(newProfile);
        CloudSaveAllProfiles();
    }

    /// <summary>
    /// Creates a new profile.
    /// </summary>
    /// <param name="profileName">Profile name</param>
    /// <param name="autoSelect">Should the profile be selected after creation</param>
    public static void CreateProfile(string profileName, bool autoSelect)
    {
        if (ProfileSlotsLeft <= 0)
        {
            throw new InvalidOperationException("No profile slots left.");
        }
        if (profileName.Length > MaxProfileNameLength)
        {
            throw new ArgumentException("The profile name is too long.");
        }
        if (ProfileExists(profileName))
        {
            throw new ArgumentException("A profile with the name '" + profileName +
                "' already exists.");
        }
        // This check runs after the duplicate check, so an empty name is rejected only if no
        // profile matches it.
        if (profileName.Length == 0 || profileName == String.Empty)
		{
			throw new ArgumentException("Invalid profile name");
		}
        
        PlayerProfile profile = CreateProfile(profileName);

        // Select it?
        if (autoSelect)
        {
            SelectProfile(profile);
        }

        //Save it
        profiles.Add(profile);
        CloudSaveAllProfiles();

    }

    /// <summary>
    /// Intitializes the the profile stuff for use in edit
    /// </summary>
    public static void EditorInitialize()
    {
        // Edit-mode setup skips the module tracker, because it creates scene objects.
        if (Application.isPlaying) throw new InvalidOperationException("Can only use this method in edit mode");

        if (profiles == null) // Check first run
        {
            currentProfile = CloudLoadAllProfiles();

            if (currentProfile == null && profiles.Count > 0)
            {
                currentProfile = profiles[0];
            }
        }
    }

    /// <summary>
    /// Cleans up the profiles. For editorscript only.
    /// </summary>
    public static void EditorCleanup()
    {
        if (Application.isPlaying) throw new InvalidOperationException("Can only use this method in edit mode");
        // Clearing the list makes the next Initialize reload everything from storage.
        profiles = null;
    }

    /// <summary>
    /// Creates a profile. For use in edit mode by editor scripts.
    /// </summary>
    /// <param name="profileName">The name of the profile</param>
    /// <returns>The newly created profile</returns>
    public static PlayerProfile EditorCreateProfile(string profileName)
    {
        if (Application.isPlaying) throw new InvalidOperationException("Can only use this method in edit mode");
        if (ProfileSlotsLeft <= 0)
        {
            throw new InvalidOperationException("No profile slots left");
        }
        if (profileName.Length > MaxProfileNameLength)
        {
            throw new ArgumentException("The profile name is too long.");
        }
        if (ProfileExists(profileName))
        {
            throw new ArgumentException("A profile with the name '" + profileName +
                "' already exists.");
        }
        if (profileName.Length == 0 || profileName == String.Empty)
		{
			throw new ArgumentException("Invalid profile name");
		}
        
        PlayerProfile profile = CreateProfile(profileName);

        //Save it
        profiles.Add(profile);
        CloudSaveAllProfiles();
        return profile;
    }

    /// <summary>
    /// Changes default profile. For use in edit mode by editor scripts.
    /// </summary>
    /// <param name="profile">The profile to use as default. Must be in list of profiles</param>
    public static void EditorChangeDefaultProfile(PlayerProfile profile)
    {
        if (Application.isPlaying) throw new InvalidOperationException("Can only use this method in edit mode");
        if (profile == null) throw new ArgumentNullException("profile");
        // The profile is not checked against the list; one not in it is saved only by name and is
        // not found on reload.
        currentProfile = profile;

        CloudSaveAllProfiles();
    }

    /// <summary>
    /// Clears all avaiable profiles. For use in edit mode by editor scripts
    /// </summary>
    public static void EditorClearProfiles()
    {
        if (Application.isPlaying) throw new InvalidOperationException("Can only use this method in edit mode");
        profiles.Clear();
        currentProfile = null;
        CloudSaveAllProfiles();
    }

    /// <summary>
    /// Deletes a profile. Note that it is not possible to delete the active profile.
    /// </summary>
    /// <param name="profile">The profile to delete.</param>
    public static void DeleteProfile(PlayerProfile profile)
    {
        if (profile == null)
        {
            throw new ArgumentNullException("profile");
        }
        // The selected profile cannot be removed, so there is always a selected profile once one
        // exists.
        if (profile == currentProfile)
        {
            throw new ArgumentException("Can't delete the currently selected " +
                "profile.");
        }
        profiles.Remove(profile);

        CloudSaveAllProfiles();
    }

    /// <summary>
    /// Deletes a profile with a specified name.
    /// </summary>
    /// <param name="profileName">The name of the profile to delete.</param>
    public static void DeleteProfile(string profileName)
    {
        PlayerProfile profile = FindProfile(profileName);
        // An unknown name gives a null profile, which raises ArgumentNullException.
        DeleteProfile(profile);
    }

    /// <summary>
    /// Selects a specified profile as the current profile.
    /// </summary>
    /// <param name="profileName">The name of the profile to select.</param>
    public static void SelectProfile(string profileName)
    {
        PlayerProfile profile = FindProfile(profileName);
        if (profile == null)
        {
            throw new ArgumentException("The profile '" + profileName +
                "' does not exist.");
        }
        SelectProfile(profile);
    }

    /// <summary>
    /// Selects a profile as the current profile.
    /// </summary>
    /// <param name="profile">The profile to select.</param>
    public static void SelectProfile(PlayerProfile profile)
    {
        if (profile == null)
        {
            throw new ArgumentNullException("profile");
        }
        currentProfile = profile;

        // A ship built for one profile must not carry over into another profile's next level.
        AutomaticShipLoader.ShipToUseInNextLevel = null;

        // Update the ship builder module information
        UpdateModuleTracker();

        CloudSaveAllProfiles();
    }

    /// <summary>
    /// This method checks if the current profile have completed a specific level.
    /// </summary>
    /// <param name="levelID">The level to check for.</param>
    /// <returns>True if the level have been completed, false otherwise.</returns>
    public static bool IsLevelCompleted(int levelID)
    {
        return currentProfile.IsLevelCompleted(levelID);
    }

    /// <summary>
    /// Checks if the current profile have unlocked a specific level.
    /// </summary>
    /// <param name="levelId">Id of the level to check</param>
    /// <returns>True if the level is unlocked, false if not</returns>
    public static bool IsLevelUnlocked(int levelId)
    {
        return currentProfile.IsLevelUnlocked(levelId);
    }

    /// <summary>
    /// Gets the best time of a level for the current profile.
    /// </summary>
    /// <param name="levelID">The level to check for.</param>
    /// <returns>The time for the best run</returns>
    public static TimeSpan GetBestTime(int levelID)
    {
        return currentProfile.GetCompletionTime(levelID);
    }

    /// <summary>
    /// This method should be called when a level is completed.
    /// </summary>
    /// <param name="levelId">The level id.</param>
    /// <param name="completionTime">The time it took to complete the level.</param>
    public static void CompletedLevel(int levelId, TimeSpan completionTime)
    {
        currentProfile.LevelCompleted(levelId, completionTime);
        CloudSaveAllProfiles();
    }

    /// <summary>
    /// This method unlocks a specified level.
    /// </summary>
    /// <param name="levelID">Level index.</param>
    public static void UnlockLevel(int levelID)
    {
        currentProfile.UnlockLevel(levelID);
        CloudSaveAllProfiles();
    }

    /// <summary>
    /// This method should be called when the player picks up a module.
    /// </summary>
    /// <param name="moduleID">The module's id</param>
    /// <param name="guid">The guid of the collected module</param>
    public static void ModulePickedUp(string moduleID, Guid guid)
    {
        // Save in player profile
        currentProfile.ModulePickedUp(moduleID, guid);

        // Update the GameObjects in the tracker
        UpdateModuleTracker();

        CloudSaveAllProfiles();
    }

    /// <summary>
    /// This returns a copy of the list of modules the player currently have.
    /// </summary>
    /// <returns></returns>
    public static List<ShipBuilderModuleTracker.Module> GetAvailableModules()
    {
        return moduleTracker.GetModuleList();
    }
    #endregion

    #region private
    /// <summary>
    /// Rebuilds the tracker from scratch on every pickup and selection, so its contents always
    /// match the current profile.
    /// </summary>
    private static void UpdateModuleTracker()
    {
        PlayerProfile profile = currentProfile;

        moduleTracker.Clear();

        if (profile != null)
        {
            List<PlayerProfile.ModuleData> modules = profile.GetAcquiredModules();

            foreach (PlayerProfile.ModuleData module in modules)
            {
                // Colour themes and cabins are not offered as building modules.
                if (module.Theme != "Color" &&
                    !(module.Name.Contains("Cabin")))
                {
					ShipModuleBlueprint bluePrint = new ShipModuleBlueprint(module.Theme, module.Name);
					ShipModuleSB shipModule = bluePrint.CreateShipBuilderModule(ModuleTrackerFolder.transform);
					shipModule.transform.localPosition = Vector3.zero;
                    ModuleTracker.AddModule(shipModule, module.Count);
                }
            }
        }
    }

    /// <summary>
    /// Creates a profile with a specified name.
    /// </summary>
    /// <param name="profileName"></param>
    /// <returns></returns>
    private static PlayerProfile CreateProfile(string profileName)
    {
        // Duplicates the public callers' slot check so this helper cannot overfill the list on its
        // own.
        if (ProfileSlotsLeft <= 0)
        {
            throw new InvalidOperationException("No profile slots left");
        }

        // Create the profile
        PlayerProfile newProfile = new PlayerProfile();
        newProfile.Name = profileName;

        // Add standard stuff:
        foreach (string moduleName in defaultModules)
        {
            // Default modules use an empty GUID because they are not tied to a pickup placed in
            // any level.
            newProfile.ModulePickedUp(moduleName, Guid.Empty);
        }

        foreach (int levelId in defaultUnlockedLevels)
        {
            newProfile.UnlockLevel(levelId);
        }

        return newProfile;
    }

    /// <summary>
    /// This method finds the profile with a specified name,
    /// or null if it doesn't exist.
    /// </summary>
    /// <param name="profileName">The player name to search for.</param>
    /// <returns>The profile with the name specified, or null on failure.</returns>
    private static PlayerProfile FindProfile(string profileName)
    {
        foreach (PlayerProfile profile in profiles)
        {
            // Names are matched ignoring case, so "Bob" and "bob" count as the same profile.
            if (profile.Name.Equals(profileName,
                StringComparison.OrdinalIgnoreCase))
            {
                return profile;
            }
        }

        return null;
    }

    /// <summary>
    /// Store that a number of module parts have been collected on a specific level
    /// </summary>
    public static void PartsCollectedOnLevel(int levelId, int parts)
    {
        // Unlike the other setters this does not save; the count is stored only on the next save.
        currentProfile.PartsCollectedOnLevel(levelId, parts);
    }

    /// <summary>
    /// Get the number of module parts collected on a specific level
    /// </summary>
    public static PlayerProfile.ModuleCollectedData GetCollectedParts(int levelId)
    {
        return currentProfile.GetCollectedParts(levelId);
    }

    /// <summary>
    /// Is the timer currently used on the current profile
    /// </summary>
    public static bool UseTimer()
    {
        return currentProfile.UseTimer();
    }

    /// <summary>
    /// Change whether the timer should be used on the current profile
    /// </summary>
    /// <param name="value">Should the timer be used</param>
    public static void UseTimer(bool value)
    {
        currentProfile.UseTimer(value);
        CloudSaveAllProfiles();
    }
    #endregion
    #endregion


    #region private

    #region File handling

    private static PlayerProfile CloudLoadAllProfiles()
    {
        // The list is reset before the file check, so a missing or outdated file gives an empty
        // list and no selected profile.
        profiles = new List<PlayerProfile>();

        // Check if the file already exists.
        if (!CloudFile.FileExists(fileName))
        {
            // On first run an empty file is written so later loads find a valid header.
            CloudCreateEmptyProfilesFile();
            return null;
        }

        // If it does exist, load all the profiles.
        MemoryStream stream = CloudOpenProfilesFileRead();
        BinaryReader reader = new BinaryReader(stream);

        int formatRevisionInFile = reader.ReadInt32();
        // A different revision drops all stored profiles; the next save writes over the old file
        // with the current format.
        if (formatRevisionInFile != formatRevision)
        {
            if (Application.isEditor) Debug.LogError("Can't load profiles. Old file format");
            reader.Close();
            stream.Close();
            return null;
        }

        bool curPlayer = reader.ReadBoolean();
        string curPlayerName = String.Empty;
        if (curPlayer)
        {
            curPlayerName = reader.ReadString();
        }

        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            PlayerProfile profile = PlayerProfile.CloudLoad(reader);
            profiles.Add(profile);
        }

        // An empty name matches no profile name, so the caller falls back to the first profile.
        return FindProfile(curPlayerName);
    }

    /// <summary>
    /// Creates an empty profiles file. 
    /// </summary>
    private static void CloudCreateEmptyProfilesFile()
    {
        profiles = new List<PlayerProfile>();
        CloudSaveAllProfiles();
    }

    /// <summary>
    /// Saves all profiles to the file system.
    /// </summary>
    private static void CloudSaveAllProfiles()
    {
        MemoryStream stream = CloudOpenProfilesFileWrite();
        BinaryWriter writer = new BinaryWriter(stream);
        // The revision must be the first value, because the loader reads it before anything else.
        writer.Write(formatRevision);

        // If there is a current profile then save its name
        bool curPlayer = (currentProfile != null);
        writer.Write(curPlayer);
        if (curPlayer)
        {
            writer.Write(currentProfile.Name);
        }

        writer.Write(profiles.Count);
        foreach (PlayerProfile profile in profiles)
        {
            profile.CloudSave(writer);
        }

        writer.Flush();
        stream.Flush();
        // The whole file is rewritten on every change, so each save costs time in proportion to
        // all profiles.
        CloudFile.WriteToFile(fileName, stream.ToArray());
    }

    /// <summary>
    /// Opens the profiles file for reading.
    /// </summary>
    /// <returns></returns>
    private static MemoryStream CloudOpenProfilesFileRead()
    {
        return new MemoryStream(CloudFile.ReadFromFile(fileName));
    }

    /// <summary>
    /// Opens the profiles file for writing.
    /// </summary>
    /// <returns></returns>
    private static MemoryStream CloudOpenProfilesFileWrite()
    {
        return new MemoryStream();
    }
    #endregion
    #endregion
}
