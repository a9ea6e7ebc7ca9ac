using System.Collections.Generic;
using System.Collections;

using UnityEngine;

[AddComponentMenu("Menu/Splash Menu")]
public class SplashMenu : MonoBehaviour {
	 // public variables
	public float AutoTransitionTime;
	public float SkipDelay;
	public float FadeInTime;
	public float FadeOutTime;
	public Texture Logo;
	
	// private members
	private float totalTime = 0f;
	private float timeWaited = 0f;
	private float alpha;
	private GUIStyle style;
	
	
	// creation time initializers
	void Awake() {
		alpha = 0;
		totalTime = 0;
		timeWaited = 0f;
		style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		
		// Restore the saved screen settings
		int screenWidth = PlayerPrefs.GetInt("ScreenWidth", 1024);
		int screenHeight = PlayerPrefs.GetInt("ScreenHeight", 768);
		int refresh = PlayerPrefs.GetInt("Refresh", 0);
		bool fullscreen = PlayerPrefs.GetInt("Fullscreen", 0) != 0;
		Screen.SetResolution(screenWidth, screenHeight, fullscreen, refresh);
		CloudFile.Initialize();
		StartCoroutine(ShowLogo());
	}
	
	// logic call
	void Update() {
		totalTime += Time.deltaTime;
	}
	
	// coroutine to handle animation and display times of the splash screen
	IEnumerator ShowLogo()
	{	
		// fade logo in
		yield return StartCoroutine(FadeIn());
		
		// wait for a minimum preset amount
		yield return StartCoroutine(WaitForInput());
		
		// fade logo out
		yield return StartCoroutine(FadeOut());
		
		// call the start screen
		Application.LoadLevel(1);
	}
	
	// subroutine for fading in the logo
	IEnumerator FadeIn()
	{
		while (alpha < 1)
		{
			// Ramps from 0 to 1 over FadeInTime seconds; a FadeInTime of zero jumps straight to 1.
			alpha += (1 / FadeInTime) * Time.deltaTime;
			if (alpha > 1) alpha = 1;
			yield return 0;
		}
	}
	
	// subroutine for waiting
	IEnumerator WaitForInput()
	{
		while (timeWaited < AutoTransitionTime)
		{
			timeWaited += Time.deltaTime;
			
			// skip if want and time to skip is right
			if (Input.anyKeyDown && totalTime >= SkipDelay)
			{
				timeWaited = AutoTransitionTime;
			}
			
			yield return 0;
		}
	}
	
	// subroutine for fading out the logo
	IEnumerator FadeOut()
	{
		while (alpha > 0)
		{
			alpha -= (1 / FadeOutTime) * Time.deltaTime;
			if (alpha < 0) alpha = 0f;
			yield return 0;
		}
	}
	
	void OnGUI()
	{
		Rect logoLoc = new Rect(0f, 0f, Screen.width, Screen.height);
		
		// since the color only applies to this one draw call, set it here
		Color lastGUIColor = GUI.color;
		// The new alpha stays set for the rest of OnGUI; the Box below is the only draw call that
		// uses it.
		lastGUIColor.a = alpha;
		GUI.color = lastGUIColor;
		
		// draw the logo
		GUI.Box(logoLoc, Logo, style);
	}
}
