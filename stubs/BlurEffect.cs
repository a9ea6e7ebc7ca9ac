// Stand-in for the BlurEffect image effect of Unity's standard assets; no part of the game.
// It blurs nothing: the ship builder only adds and removes it around one render.
public class BlurEffect : UnityEngine.MonoBehaviour
{
}
