// Stand-in for Unity's UnityEngine.Time; no part of the game. The host advances it one fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed length of every frame in seconds.</summary>
        public static float deltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }
}
