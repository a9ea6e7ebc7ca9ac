// Stand-in for the Steam client API; no part of the game. Steam is "not running" unless a test's own
// call switches it on; its remote storage keeps files in a local folder.
using System.IO;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>Only a test sets this, to run the game as if the Steam client were there.</summary>
        public static bool RunningForTests;

        public static bool Init() { return RunningForTests; }
    }

    public static class SteamRemoteStorage
    {
        private const string Folder = "SteamCloud";

        private static string PathOf(string fileName) { return Path.Combine(Folder, fileName); }

        public static bool FileExists(string fileName) { return File.Exists(PathOf(fileName)); }

        public static byte[] FileRead(string fileName) { return File.ReadAllBytes(PathOf(fileName)); }

        public static bool FileWrite(string fileName, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(fileName), data);
            return true;
        }
    }
}
