using UnityEngine;
public class LoadingBarData
	: ScriptableObject
{
	#region Public
	
	/// <summary>
	/// The dimensions of the window.
	/// </summary>
	public UnitySize WindowSize;
	
	/// <summary>
	/// The text position y
	/// </summary>
	public float TextPositionY;

	/// <summary>
	/// The bar position y
	/// </summary>
	public float BarPositionY;

	/// <summary>
	/// The bar image.
	/// </summary>
	public Texture2D BarImage;

	/// <summary>
	/// The bar background image.
	/// </summary>
	public Texture BarBackgroundImage;

	/// <summary>
	/// The skin.
	/// </summary>
	public GUISkin Skin;
	
	/// <summary>
	/// Not read by the loading bar shown here.
	/// </summary>
	public float TESTProgressSpeed;

	/// <summary>
	/// The animation.
	/// </summary>
	public GUIAnimation Animation;
	
	#endregion
}
