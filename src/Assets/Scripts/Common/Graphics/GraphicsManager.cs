/*
 * Keeps the screen resolution and fullscreen settings as a singleton over Unity's Screen and
 * PlayerPrefs. GetAvailableResolutions filters Screen.resolutions by minimum size and a forbidden
 * list, removes duplicates, caches the list and records the largest entry as TopResolution, which
 * NativeAspectRatio depends on. SetResolution stores width, height and fullscreen in PlayerPrefs
 * and applies them. ApplyResolution re-applies the stored values at startup, and
 * GetCurrentSetResolution reports the stored or current size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Менеджер для настройки разрешений экрана.
/// </summary>
public class GraphicsManager
{
	public const int MIN_WIDTH = 1280;
	public const int MIN_HEIGHT = 768;

	private GraphicsManager() { }
	/// <summary>
	/// PlayerPrefs keys shared by the writers and readers below; renaming one makes previously
	/// stored settings unreadable.
	/// </summary>
	private static string SCREEN_WIDTH = "SCREEN_WIDTH";
	private static string SCREEN_HEIGHT = "SCREEN_HEIGHT";
	private static string IS_FULLSCREEN = "IS_FULLSCREEN";

	/// <summary>
	/// Экземпляр класса GraphicsManager.
	/// </summary>
	public static GraphicsManager Instance { get { return _instance; } }
	private static GraphicsManager _instance = new GraphicsManager();

	/// <summary>
	/// Matched on width and height only, so every refresh rate of these sizes is excluded; 1280x768
	/// meets the minimums exactly but is still rejected.
	/// </summary>
	private static List<Resolution> FORBIDDEN_RESOLUTIONS = new List<Resolution>()
	{
		new Resolution() { width = 1280, height = 768 },
		new Resolution() { width = 1280, height = 800 }, 
		new Resolution() { width = 1280, height = 960 }
	};
	/// <summary>
	/// Stays 0x0 until GetAvailableResolutions runs; before that, NativeAspectRatio computes 0/0
	/// and returns NaN.
	/// </summary>
	private Resolution TopResolution;
	private List<Resolution> AvailableResolutions { get; set; }
	public float NativeAspectRatio { get { return (float)TopResolution.width / (float)TopResolution.height; } }

	/// <summary>
	/// Получить доступные разрешения экрана.
	/// </summary>
	public List<Resolution> GetAvailableResolutions()
	{
		// The first result is cached and the same list instance is returned each time, so later
		// changes to Screen.resolutions are not seen, and callers that edit the list edit the
		// cache.
		if (AvailableResolutions != null)
			return AvailableResolutions;

		TopResolution.width = 0;
		TopResolution.height = 0;

		AvailableResolutions = new List<Resolution>();

		foreach (Resolution resolution in Screen.resolutions)
		{
			// Duplicates are judged by width, height and refresh rate, so one size at two refresh
			// rates is kept twice.
			if (IsResolutionAvailable(resolution) && AvailableResolutions.FindIndex((obj) => IsResolutionSame(obj, resolution)) == -1)
			{
				AvailableResolutions.Add(resolution);

				// Both dimensions must be strictly larger: after 1920x1080, a later 2560x1080 does
				// not replace it because its height is equal.
				if (resolution.width > TopResolution.width && resolution.height > TopResolution.height)
					TopResolution = resolution;
			}
		}

		return AvailableResolutions;
	}

	public void SetFullscreen(bool isFullscreen)
	{
		// The preference is stored even when the mode already matches; the screen is touched only
		// on a change.
		PlayerPrefs.SetInt(IS_FULLSCREEN, isFullscreen ? 1 : 0);

		if (Screen.fullScreen != isFullscreen)
			Screen.fullScreen = isFullscreen;
	}

	/// <summary>
	/// Switches the mode, waits two frames, then re-applies Screen.width and Screen.height with the
	/// new mode.
	/// </summary>
	private IEnumerator FullscreenSwith(bool isFullscreen)
	{ 
		Screen.fullScreen = isFullscreen;
		yield return null;
		yield return null;

		int width = Screen.width;
		int height = Screen.height;
		Screen.SetResolution(width, height, Screen.fullScreen);

	}

	/// <summary>
	/// Являются ли разрешения экранов одинаковыми.
	/// </summary>
	public bool IsResolutionSame(Resolution firstResolution, Resolution secondResolution)
	{
		return firstResolution.height == secondResolution.height &&
			   firstResolution.width == secondResolution.width &&
			   firstResolution.refreshRate == secondResolution.refreshRate;
	}
	
	/// <summary>
	/// Доступно ли данное разрешение экрана для игры.
	/// </summary>
	public bool IsResolutionAvailable(Resolution resolution)
	{
		return resolution.height >= MIN_HEIGHT && resolution.width >= MIN_WIDTH && !IsResolutionForbidden(resolution);
	}
	
	/// <summary>
	/// Является ли соотношение сторон текущего разрешения. 
	/// </summary>
	public bool IsResolutionNativeAspect(Resolution resolution)
	{
		// Tolerance is 0.01: with a 1920x1080 native ratio of about 1.778, 1366x768 (about 1.779)
		// matches and 1280x1024 (1.25) does not.
		return Mathf.Abs((float)resolution.width / (float)resolution.height - NativeAspectRatio) < 0.01f;
	}

	/// <summary>
	/// Получить текущее разрешение экрана.
	/// </summary>
	public Resolution GetCurrentSetResolution() // узнать установленое разрешение экрана.
	{
		int width;
		int height;

		// Both keys must be present; with only one stored, the current resolution is used.
		if (PlayerPrefs.HasKey(SCREEN_WIDTH) && PlayerPrefs.HasKey(SCREEN_HEIGHT))
		{
			width = PlayerPrefs.GetInt(SCREEN_WIDTH);
			height = PlayerPrefs.GetInt(SCREEN_HEIGHT);
		}
		else
		{
			width = Screen.currentResolution.width;
			height = Screen.currentResolution.height;
		}

		// Returns the first listed mode with that size, which fixes its refresh rate; if none
		// matches, the current resolution is returned even if it differs from the stored size.
		foreach (Resolution item in Screen.resolutions)
		{
			if (item.width == width && item.height == height)
				return item;
		}
		return Screen.currentResolution;

	}

	/// <summary>
	/// Применить разрешение к игре (Данный метод испоьзуется при загрузке приложения).
	/// </summary>
	public void ApplyResolution() // применить запомненное разрешение экрана.
	{
		// Defaults to fullscreen when nothing is stored; any nonzero stored int means true.
		bool fullScreen = PlayerPrefs.HasKey(IS_FULLSCREEN) ? Convert.ToBoolean(PlayerPrefs.GetInt(IS_FULLSCREEN)) : true;
		if (PlayerPrefs.HasKey(SCREEN_WIDTH) && PlayerPrefs.HasKey(SCREEN_HEIGHT))
		{
			int width = PlayerPrefs.GetInt(SCREEN_WIDTH);
			int height = PlayerPrefs.GetInt(SCREEN_HEIGHT);
			Screen.SetResolution(width, height, fullScreen);
		}
		else
		{
			// With no stored size, the current window size is re-applied with the chosen mode.
			Screen.SetResolution(Screen.width, Screen.height, fullScreen);
		}
	}

	/// <summary>
	/// Применить разрешение к игре и запомнить разрешение. 
	/// </summary>
	public void SetResolution(Resolution resolution) // Установить разрешение экрана и запомнить его
	{
		// Keeps whatever fullscreen mode is active now.
		SetResolution(resolution.width, resolution.height, Screen.fullScreen);
	}

	public void SetResolution(int width, int height, bool isFullscreen)
	{
		// Stores the values before applying them; the size is not checked against the available
		// list.
		PlayerPrefs.SetInt(SCREEN_WIDTH, width);
		PlayerPrefs.SetInt(SCREEN_HEIGHT, height);
		PlayerPrefs.SetInt(IS_FULLSCREEN, isFullscreen ? 1 : 0);
		Screen.SetResolution(width, height, isFullscreen);
	}

	/// <summary>
	/// Находится ли данное разрешение в числе запрещенных разрешений.  
	/// </summary>
	public bool IsResolutionForbidden(Resolution resolution)
	{
		for (int i = 0; i < FORBIDDEN_RESOLUTIONS.Count; i++)
		{
			Resolution current = FORBIDDEN_RESOLUTIONS[i];
			if (resolution.width == current.width && resolution.height == current.height)
				return true;
		}
		return false;
	}
}
