/*
 * Draws a "Loading" label above an animated texture centred on screen, using settings loaded from
 * resources; Update advances the animation and OnGUI draws it.
 */
using UnityEngine;
public class LoadingBar
{
	/// <summary>
	/// Static, so it is loaded once and shared, animation state included, by every instance.
	/// </summary>
	private static LoadingBarData settings;
	
	public LoadingBar()
	{
		if (settings == null)
		{
			settings = Resources.Load("Data/LoadingBarData", typeof(LoadingBarData)) as LoadingBarData;
		}
	}
	
	public void Show(int levelNumber, AsyncOperation loadingData)
	{
		// Only validates its argument and draws nothing.
		if (loadingData == null)
		{
			throw new System.ArgumentNullException("loadingData");
		}
	}
	
	public void Update()
	{
		settings.Animation.Update();
	}
	
	public void OnGUI()
	{
		// Centres the animation; on a 1080-high screen with a 100-high animation it starts at y
		// 490, with the label ending just above.
		float windowX = Screen.width / 2f - settings.Animation.Width / 2f;
		float windowY = Screen.height / 2f - settings.Animation.Height / 2f;

		GUIContent loadingContent = new GUIContent("Loading");
		GUIStyle loadingStyle = settings.Skin.FindStyle("LoadingText");
		
		float loadingHeight = loadingStyle.CalcHeight(loadingContent, Screen.width);
		
		Rect loadingPosition = new Rect(0, windowY - loadingHeight, Screen.width, loadingHeight);
		
		GUI.Label(loadingPosition, loadingContent, loadingStyle);
		
		Rect animationPosition = new Rect(windowX, windowY, settings.Animation.Width, settings.Animation.Height);
		
		GUI.DrawTexture(animationPosition, settings.Animation.CurrentFrame);
    }
}
