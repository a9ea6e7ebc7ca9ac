/*
 * Shows a level's intro scene. It displays a chapter heading and an image, types out a text one
 * character at a time with a letter sound, and then fades in a "press any key" prompt. After a key
 * press it fades the text and loads the level asynchronously behind a loading animation. The
 * static ShowIntro stores the level index before loading this scene, and Awake reads it to pick
 * the intro entry. Each frame Update reads input, advances the typing, raises the prompt's alpha
 * and recomputes the layout; once loading starts, only the widget manager and the loading
 * coroutine keep running.
 */
using UnityEngine;
using System;
using System.Collections;
[RequireComponent(typeof(Sound))]
public class LevelIntroText
	: MonoBehaviour
{
	/// <summary>
	/// Level index of the first intro, subtracted when indexing LevelIntros, so levelIndex 2 reads
	/// entry 0.
	/// </summary>
	private const int FirstLevelIndex = 2;
	
	private LevelIntroData settings;
	
	// GUI for "Press any key to continue..."
	private EvtLabel guiHeading;
	private EvtLabel guiImage;
	private EvtLabel guiLevelText;
	private EvtLabel guiDoneText;
	private EvtColor guiDoneColor;
	
	private int charIndex;
	private float cooldown;
	private float doneTextAlpha;
	private bool fastForward;
	private Sound sound;
	private System.Array keyCodes;
	
	private bool isLoading;
	private LoadingBar loadingBar;
	
	/// <summary>
	/// Static, so the value set by ShowIntro survives the scene load and reaches Awake of the new
	/// instance.
	/// </summary>
	private static int levelIndex;
	/// <summary>
	/// Loaded once and then shared by every later intro.
	/// </summary>
	private static LevelIntroGlobalData globalSettings;
	
	#region Public methods
	
	/// <summary>
	/// Shows the intro
	/// </summary>
	public static void ShowIntro(int levelIndex)
	{
		LevelIntroText.levelIndex = levelIndex;
		
		Application.LoadLevel("LevelIntroText");
	}
	
	#endregion
	
	#region Monobehaviours
	
	private void Awake()
	{
		// Widgets left from the previous scene are dropped, as NewMainMenu does.
		EvtWidgetManager.Initialize();
		EvtWidgetManager.RemoveAllWidgets();
		
		if (globalSettings == null)
		{
			globalSettings = Resources.Load("Data/LevelIntro/LevelIntroGlobalData", typeof(LevelIntroGlobalData)) as LevelIntroGlobalData;
		}
		
		settings = globalSettings.LevelIntros[levelIndex - FirstLevelIndex];
		
		charIndex = 0;
		cooldown = 0;
		doneTextAlpha = 0;
		fastForward = false;
		
		isLoading = false;
		
		this.sound = GetComponent<Sound>();
		// Cached once, since CheckInput polls every KeyCode value on each frame.
		this.keyCodes = System.Enum.GetValues(typeof(KeyCode));
	}
	
	private void Start()
	{
		CreateGUI();
		UpdateGUI();
	}
	
	private void OnGUI()
	{
		EvtWidgetManager.UpdateGUI();
		
		if (loadingBar != null)
		{
			loadingBar.OnGUI();
		}
	}
	
	private void Update()
	{
		EvtWidgetManager.Update();
		
		// UpdateGUI rebuilds the styles from the skin, which would undo the colour fade in
		// DelayedLoad, so nothing else runs once loading has started.
		if (isLoading)
		{
			return;
		}
		
		// Check if the player wants to fast forward
		CheckInput();
		
		UpdateText();
		
		// Fade in the done text
		if (guiDoneText.enabled)
		{
			this.doneTextAlpha += globalSettings.DoneTextAlphaSpeed * Time.deltaTime;
		}
		
		UpdateGUI();
	}
	
	private void CheckInput()
	{
		fastForward = false;
		
		for (int i = 0; i < keyCodes.Length; i++)
		{
			if (Input.GetKey((KeyCode)keyCodes.GetValue(i)))
			{
				fastForward = true;
				break;
			}
		}
		
		// Runs before the Escape check, so the Escape press that reveals the full text does not
		// also start the level in that frame.
		if (guiDoneText.enabled)
		{
			// Check if the user wants to go ahead
			for (int i = 0; i < keyCodes.Length; i++)
			{
				if (Input.GetKeyDown((KeyCode)keyCodes.GetValue(i)))
				{
					StartLevel();
					break;
				}
			}
		}
		
		// Skip the text
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			charIndex = settings.Text.Length;
			SetString();
			
			guiDoneText.enabled = true;
			sound.Stop();
		}
	}
	
	private void StartLevel()
	{
		// Keeps a second call from starting another load coroutine.
		if (isLoading)
		{
			return;
		}
		
		// levelIndex 3 gives "Level_2_Art", matching the "Chapter 2" heading built in CreateGUI.
		int levelNumber = levelIndex - 1;
		string level = "Level_" + levelNumber + "_Art";
		
		// Load level
		isLoading = true;
		StartCoroutine(DelayedLoad(level));
	}
	
	private IEnumerator DelayedLoad(string levelName)
	{
		Color c = Color.white;
		
		// Fades the heading and level text from alpha 1; with BlendFadeOutSpeed 2 this takes about
		// half a second. The image and prompt are not faded here.
		while (c.a > 0)
		{
			c.a -= globalSettings.BlendFadeOutSpeed * Time.deltaTime;
			
			guiHeading.style.normal.textColor = c;
			guiLevelText.style.normal.textColor = c;
			
			yield return null;
		}
		
		AsyncOperation loadingData = Application.LoadLevelAsync(levelName);
		// Once this field is set, OnGUI starts drawing the loading bar.
		loadingBar = new LoadingBar();
		
		while (!loadingData.isDone)
		{
			loadingBar.Update();
			yield return null;
		}
		
		Hide();
		
		// Keeps the loading animation running after the widgets are hidden, for as long as this
		// object lives.
		while (true)
		{
			loadingBar.Update();
			yield return null;
		}
	}
	
	private void UpdateText()
	{
		cooldown -= Time.deltaTime;
		
		// cooldown is reset rather than accumulated, so at most one character appears per frame;
		// with TextSpeedNormal 20 a character appears every 0.05 s.
		if (cooldown <= 0 && !guiDoneText.enabled)
		{
			charIndex++;
			SetString();
			
			if (fastForward)
			{
				cooldown = 1 / globalSettings.TextSpeedFastForward;
			}
			else
			{
				cooldown = 1 / globalSettings.TextSpeedNormal;
				// The letter sound plays only at normal speed; fast-forward switches to its own
				// clip below.
				PlayNormalSound();
			}
			
			// Just finished
			if (charIndex == settings.Text.Length)
			{
				guiDoneText.enabled = true;
				sound.Stop();
			}
		}
		
		if (fastForward && !guiDoneText.enabled)
		{
			PlayFastForwardSound();
		}
	}
	
	private void SetString()
	{
		// A "|" in the text marks a line break, and while text remains a "_" cursor is appended,
		// so "Hi|yo" at charIndex 3 shows "Hi", a newline and "_".
		guiLevelText.content.text = settings.Text.Substring(0, charIndex);
		guiLevelText.content.text = guiLevelText.content.text.Replace('|', '\n');
		
		if (charIndex < settings.Text.Length)
		{
			guiLevelText.content.text += '_';
		}
	}
	
	private void PlayNormalSound()
	{
		// Restarts only when nothing is playing or the fast-forward clip is loaded, so a running
		// letter sound is not cut off at each character.
		if (!sound.IsPlaying || sound.ClipList == globalSettings.FastForwardSound)
		{
			sound.ClipList = globalSettings.LetterSound;
			sound.Play();
		}
	}
	
	private void PlayFastForwardSound()
	{
		if (!sound.IsPlaying || sound.ClipList == globalSettings.LetterSound)
		{
			sound.ClipList = globalSettings.FastForwardSound;
			sound.Play();
		}
	}
	
	#endregion
	
	#region GUI
	
	/// <summary>
	/// Creates the GUI
	/// </summary>
	private void CreateGUI()
	{
		this.guiHeading = new EvtLabel();
		this.guiImage = new EvtLabel();
		this.guiLevelText = new EvtLabel();
		this.guiDoneText = new EvtLabel();
		
		this.guiHeading.content = new GUIContent("Chapter " + (levelIndex - 1));
		this.guiImage.content = new GUIContent(settings.Image);
		this.guiLevelText.content = new GUIContent("");
		this.guiDoneText.content = new GUIContent("Press any key to continue...");
		
		// The prompt is registered only through this colour wrapper, and Hide removes the same
		// wrapper.
		this.guiDoneColor = new EvtColor(this.guiDoneText);
		this.guiDoneColor.color = Color.white;
		
		// Stays hidden until the text is finished or skipped; its enabled flag also serves as the
		// "typing done" state for Update and CheckInput.
		this.guiDoneText.enabled = false;
		
		EvtWidgetManager.AddWidget(this.guiImage);
		EvtWidgetManager.AddWidget(this.guiHeading);
		EvtWidgetManager.AddWidget(this.guiLevelText);
		EvtWidgetManager.AddWidget(this.guiDoneColor);
	}
	
	/// <summary>
	/// Updates the GUI
	/// </summary>
	private void UpdateGUI()
	{
		// Styles
		this.guiHeading.style = new GUIStyle(globalSettings.Skin.FindStyle("LevelIntroHeading"));
		this.guiLevelText.style = new GUIStyle(globalSettings.Skin.FindStyle("LevelIntroText"));
		// A copy, so setting the prompt's alpha below leaves the level text colour untouched.
		this.guiDoneText.style = new GUIStyle(guiLevelText.style);

		// Calculate size
		float doneTextX;
		float doneTextY;
		
		// Calculate sizes and position
		float centerX = EvtWidgetManager.Width / 2;
		float headingHeight = guiHeading.style.CalcHeight(guiHeading.content, EvtWidgetManager.Width);
		
		// Heading position
		this.guiHeading.position = new Rect(0, globalSettings.HeadingPositionY, EvtWidgetManager.Width, headingHeight);
		
		// Image position
		this.guiImage.position = new Rect(centerX - settings.Image.width / 2, globalSettings.ImagePositionY, settings.Image.width, settings.Image.height);
		
		// Level text size
		float textHeight = guiLevelText.style.CalcHeight(guiLevelText.content, globalSettings.TextWidth);
		// Centred horizontally, so with Width 1024 and TextWidth 600 the text starts at x 212; the
		// height from CalcHeight grows as characters are added.
		this.guiLevelText.position = new Rect(centerX - globalSettings.TextWidth / 2, globalSettings.TextPositionY, globalSettings.TextWidth, textHeight);
		
		// Done text position
		doneTextX = EvtWidgetManager.Width - globalSettings.DoneText.Width;
		doneTextY = EvtWidgetManager.Height - globalSettings.DoneText.Height;
		
		// Anchored to the bottom-right corner of the widget area.
		guiDoneText.position = new Rect(doneTextX, doneTextY, globalSettings.DoneText.Width, globalSettings.DoneText.Height);

		// Done text color
		Color color = guiDoneText.style.normal.textColor;
		// doneTextAlpha rises each frame in Update while the prompt is shown, which fades it in.
		color.a = doneTextAlpha;
		
		guiDoneText.style.normal.textColor = color;
	}
	
	private void Hide()
	{
		EvtWidgetManager.RemoveWidget(guiLevelText);
		EvtWidgetManager.RemoveWidget(guiHeading);
		EvtWidgetManager.RemoveWidget(guiImage);
		EvtWidgetManager.RemoveWidget(guiDoneColor);
	}
	
	#endregion
}
