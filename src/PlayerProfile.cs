using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Profile info for a player.
/// </summary>
public class PlayerProfile
{
	public const string Folder = "Profiles";

    private const int FormatRevision = 7;
    private const string extension = "profile";

    // Fields
	private string player = "Unnamed";
    private bool useTimer = false;

    // Collections 
    private Dictionary<string, List<Guid>> acquiredModules;
	private Dictionary<int, ModuleCollectedData> collectedModules;
    private Dictionary<int, TimeSpan> completedLevels;
    private Dictionary<int, int> unlockedLevels;

    /// <summary>
    /// Creates an empty profile.
    /// </summary>
    public PlayerProfile()
    {
        // Initialize collections
        acquiredModules = new Dictionary<string, List<Guid>>();
        completedLevels = new Dictionary<int, TimeSpan>();
        unlockedLevels = new Dictionary<int, int>();
        collectedModules = new Dictionary<int, ModuleCollectedData>();
    }

    /// <summary>
    /// Creates a new profile that is a copy of a specified profile.
    /// </summary>
    public PlayerProfile(PlayerProfile profileToCopy)
    {
        // Initialize collections
        acquiredModules = new Dictionary<string, List<Guid>>();
        // Each module's GUID list is copied so the copy can pick up modules without changing the
        // source profile; the other dictionaries hold value types, so a shallow copy is enough.
        foreach (KeyValuePair<string, List<Guid>> pair in profileToCopy.acquiredModules)
        {
            acquiredModules.Add(pair.Key, new List<Guid>(pair.Value));
        }
        // The player name is not copied here; callers set the name after copying.
        useTimer = profileToCopy.useTimer;
        completedLevels = new Dictionary<int, TimeSpan>(profileToCopy.completedLevels);
        unlockedLevels = new Dictionary<int, int>(profileToCopy.unlockedLevels);
        collectedModules = new Dictionary<int, ModuleCollectedData>(profileToCopy.collectedModules);
    }

    /// <summary>
    /// Access the player's name.
    /// </summary>
    public string Name
    {
        get { return player; }
        set { player = value; }
    }

    /// <summary>
    /// The number of levels the player have completed.
    /// </summary>
    public int CompletedLevelCount
    {
        get { return completedLevels.Count; }
    }

    /// <summary>
    /// The number of pickups found.
    /// </summary>
    public int PickupFoundCount
    {
        get
        {
            int pickupCount = 0;
            // Counts every stored GUID, duplicates included, so the default modules added with an
            // empty GUID count once each.
            foreach (List<Guid> value in acquiredModules.Values)
            {
                pickupCount += value.Count;
            }
            return pickupCount;
        }
    }



    /// <summary>
    /// Checks if the player has completed a specific level.
    /// </summary>
    /// <param name="levelindex">The level to check for.</param>
    /// <returns>True if the level have been completed, false otherwise.</returns>
    public bool IsLevelCompleted(int levelindex)
    {
        return completedLevels.ContainsKey(levelindex);
    }

    /// <summary>
    /// Checks if the player have unlocked a specific level.
    /// </summary>
    /// <param name="levelIndex">The level to check for.</param>
    /// <returns>True if the level can be played, false otherwise.</returns>
    public bool IsLevelUnlocked(int levelIndex)
    {
        return unlockedLevels.ContainsKey(levelIndex);
    }

    /// <summary>
    /// Gets the best time of a level.
    /// </summary>
    /// <param name="levelIndex">The level to check for.</param>
    /// <returns>The time for the best run</returns>
    public TimeSpan GetCompletionTime(int levelIndex)
    {
        if (completedLevels.ContainsKey(levelIndex))
        {
            return completedLevels[levelIndex];
        }
        else
        {
            // Callers must check IsLevelCompleted first, since an uncompleted level has no time to
            // return.
            throw new ArgumentException("Level with ID " + levelIndex +
                " is not completed and therefore have no completion time.");
        }
    }

    /// <summary>
    /// This method should be called when a level was completed.
    /// </summary>
    /// <param name="levelIndex">The level id.</param>
    /// <param name="completionTime">The time it took to complete the level.</param>
    public void LevelCompleted(int levelIndex, TimeSpan completionTime)
    {
        // See if the level hasn't been beaten before.
        if (completedLevels.ContainsKey(levelIndex))
        {
            TimeSpan bestTime = completedLevels[levelIndex];
            // Only a strictly faster run replaces the stored best time; an equal time keeps the
            // old entry.
            if (completionTime < bestTime)
            {
                // Completed it faster, so store the new faster time.
                completedLevels[levelIndex] = completionTime;
            }
        }
        else // First time
        {
            completedLevels.Add(levelIndex, completionTime);
        }
    }

    /// <summary>
    /// This method unlocks a specific level.
    /// </summary>
    /// <param name="unlockedLevelIndex"></param>
    public void UnlockLevel(int unlockedLevelIndex)
    {
        if (!unlockedLevels.ContainsKey(unlockedLevelIndex))
        {
            // The value is unused; the dictionary works as a set of unlocked level ids, and
            // unlocking twice is a no-op.
            unlockedLevels.Add(unlockedLevelIndex, 0);
        }
    }

    /// <summary>
    /// This method should be called when the player picks up a module.
    /// </summary>
    /// <param name="moduleID"></param>
    /// <param name="guid"></param>
    public void ModulePickedUp(string moduleID, Guid guid)
    {
        if (acquiredModules.ContainsKey(moduleID))
        {
            // The same GUID can be added more than once, so repeated pickups of one GUID each
            // raise the count.
            acquiredModules[moduleID].Add(guid);
        }
        else
        {
            List<Guid> guids = new List<Guid>();
            guids.Add(guid);
            acquiredModules.Add(moduleID, guids);
        }
    }

    /// <summary>
    /// Gets the modules currently acquired.
    /// </summary>
    public List<ModuleData> GetAcquiredModules()
    {
        List<ModuleData> returnValue = new List<ModuleData>();
        
        foreach (KeyValuePair<string, List<Guid>> data in acquiredModules)
        {
            returnValue.Add(new ModuleData(data));
        }
        
        return returnValue;
    }

    public bool UseTimer()
    {
        return useTimer;
    }

    public void UseTimer(bool use)
    {
        useTimer = use;
    }

    /// <summary>
    /// Throws KeyNotFoundException when nothing was recorded for the key.
    /// </summary>
    public ModuleCollectedData GetCollectedParts(int levelId)
    {
       return collectedModules[levelId];
    }

	public void PartsCollectedOnLevel(int levelId, int parts)
    {
        // Overwrites any earlier count for the level rather than keeping the larger one.
        collectedModules[levelId] = new ModuleCollectedData(levelId, parts);
	}

    public struct ModuleData
    {
        private string theme;
        private string name;
        public List<Guid> guids;

        public ModuleData(KeyValuePair<string, List<Guid>> data)
            : this(data.Key, data.Value)
        {
        }

        public ModuleData(string moduleID, List<Guid> guids)
        {
            this.guids = new List<Guid>();
            // Module ids must have the form "Theme:Name"; an id without a colon makes parts[1]
            // throw IndexOutOfRangeException.
            string[] parts = moduleID.Split(':');
            theme = parts[0];
            name = parts[1];
            // The GUIDs are copied so later pickups do not change a ModuleData already handed out.
            this.guids.AddRange(guids);
        }

        public string Theme { get { return theme; } }
        public string Name { get { return name; } }
        public int Count { get { return guids.Count; } }
    }

	public struct ModuleCollectedData 
	{
		public int LevelId;
		public int CollectedParts;

		public ModuleCollectedData(int levelId, int parts) {
			this.LevelId = levelId;
			this.CollectedParts = parts;
		}
	}

    /// <summary>
    /// Initializes a new instance of the PlayerProfile class by loading the
    /// profile info from the reader.
    /// </summary>
    /// <param name="reader">A reader to read data from.</param>
    /// <returns>A new initialized profile.</returns>
    public static PlayerProfile CloudLoad(BinaryReader reader)
    {
        // Fields are read in exactly the order CloudSave writes them; any change to one side must
        // be made to the other.
        PlayerProfile profile = new PlayerProfile();
        profile.player = reader.ReadString();
        profile.useTimer = reader.ReadBoolean();

        int numberOfLevelsCompleted = reader.ReadInt32();
        for (int i = 0; i < numberOfLevelsCompleted; i++)
        {
            int levelId = reader.ReadInt32();
            int minutes = reader.ReadInt32();
            int seconds = reader.ReadInt32();
            // The file stores hundredths of a second, so a stored 45 becomes 450 ms.
            int miliseconds = reader.ReadInt32() * 10;
            // Only minutes, seconds and hundredths are stored, the hours inside the minutes: a
            // 1:02:03.456 run comes back as 1:02:03.450.
            profile.completedLevels.Add(levelId, new TimeSpan(0, 0, minutes, seconds, miliseconds));
        }

        int numberOfLevelsUnlocked = reader.ReadInt32();
        for (int i = 0; i < numberOfLevelsUnlocked; i++)
        {
            // A duplicate level id in the file makes Add throw and the whole load fail.
            profile.unlockedLevels.Add(reader.ReadInt32(), 0);
        }

        int uniqueModules = reader.ReadInt32();
        for (int i = 0; i < uniqueModules; i++)
        {
            string moduleID = reader.ReadString();
            List<Guid> guids = new List<Guid>();
            int occurences = reader.ReadInt32();
            for (int j = 0; j < occurences; j++)
            {
                // Each GUID takes exactly 16 bytes, matching Guid.ToByteArray in CloudSave.
                guids.Add(new Guid(reader.ReadBytes(16)));
            }
            profile.acquiredModules.Add(moduleID, guids);
        }

		int moduleCollectionLength = reader.ReadInt32();
		for( int i= 0; i < moduleCollectionLength; ++i)
		{
			int mapId = reader.ReadInt32();
			int levelId = reader.ReadInt32();
			int parts = reader.ReadInt32();

			// The first int is the dictionary key and the second is the stored LevelId; they are
			// kept separately.
			profile.collectedModules[mapId] = new ModuleCollectedData(levelId,parts);
		}

        return profile;
    }

    internal bool HasCollectedModule(string moduleId, Guid guid)
    {
        return acquiredModules.                 // we check in the modules the player has acquired
                ContainsKey(moduleId) &&        // if it has the module the same type,                  
                acquiredModules[moduleId].      // check if the guid is acquired
                Contains(guid);                 
    }

    /// <summary>
    /// Saves the profile info using a specified writer.
    /// </summary>
    /// <param name="writer">The writer to use for writing profile info.</param>
    public void CloudSave(BinaryWriter writer)
    {
        writer.Write(player);
        writer.Write(useTimer);

        writer.Write(completedLevels.Count);
        foreach (KeyValuePair<int, TimeSpan> pair in completedLevels)
        {
            writer.Write(pair.Key);
            // Whole minutes, hours included; loading turns them back into hours and minutes.
            writer.Write((int)pair.Value.TotalMinutes);
            writer.Write(pair.Value.Seconds);
            
            // Stored as hundredths of a second.
            writer.Write(pair.Value.Milliseconds / 10);
        }

        writer.Write(unlockedLevels.Count);
        foreach (int index in unlockedLevels.Keys)
        {
            writer.Write(index);
        }

        writer.Write(acquiredModules.Count);
        foreach (KeyValuePair<string, List<Guid>> pair in acquiredModules)
        {
            writer.Write(pair.Key);
            writer.Write(pair.Value.Count);
            foreach (Guid guid in pair.Value)
            {
                writer.Write(guid.ToByteArray());
            }
        }

		writer.Write (collectedModules.Count);

		foreach(KeyValuePair<int, ModuleCollectedData> data in collectedModules)
		{
			writer.Write(data.Key);
			writer.Write(data.Value.LevelId);
			writer.Write(data.Value.CollectedParts);
		}
    }
}
