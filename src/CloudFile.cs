using System.IO;
using Steamworks;

/// <summary>
/// Saved files: in Steam's remote storage when Steam runs, else in the working folder.
/// </summary>
public static class CloudFile
{
    public static bool UsingSteam { get; private set; }

    /// <summary>
    /// Asks whether Steam runs; called once at start.
    /// </summary>
    public static void Initialize()
    {
        UsingSteam = SteamAPI.Init();
    }

    public static bool FileExists(string fileName)
    {
        return UsingSteam ? SteamRemoteStorage.FileExists(fileName) : File.Exists(fileName);
    }

    public static byte[] ReadFromFile(string fileName)
    {
        return UsingSteam ? SteamRemoteStorage.FileRead(fileName) : File.ReadAllBytes(fileName);
    }

    public static void WriteToFile(string fileName, byte[] data)
    {
        if (UsingSteam)
        {
            SteamRemoteStorage.FileWrite(fileName, data);
        }
        else
        {
            File.WriteAllBytes(fileName, data);
        }
    }
}
