/*
 * Loads the saved settings in Awake, over the defaults set in the field initialisers, then in
 * Start applies the full-screen flag and sets the scaler of each tagged canvas. SaveConfigData
 * writes every setting and every user name in the same format that LoadConfigData parses, so a
 * saved file loads back into the same values, with users in list order. Other classes read the
 * public fields directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's constants and the settings that the player changes. The settings are kept in
/// settings.txt under Application.persistentDataPath, one "key = value" a line.
/// </summary>
public class ConfigManager : UnitySingletonPersistent<ConfigManager>
{
	public LANGUAGETYPE Language = LANGUAGETYPE.english;

	public bool isDebugMode = false;

	public float musicVolume = 0.8f;
	public float ambienceVolume = 0.8f;
	public float soundVolume = 0.8f;

	public bool isFullScreen = false;
	public bool isCustomCursor = true;

	/// <summary>
	/// Filled from the player1, player2 … lines of the file and written back in index order.
	/// </summary>
	public List<string> userList = new List<string>();
	// The current player's name; PlayerManager loads it when it wakes.
	public string currentPlayerName = string.Empty;

	public float casualHintRechargeTime = 15f;
	public float challengeHintRechargeTime = 30f;
	public float casualSuperHintRechargeTime = 30f;
	public float challengeSuperHintRechargeTime = 60f;

	public int itemFoundBonus = 100;
	public int catFoundBonus = 200;
	public int eagleEyeBonus = 500;

	// Gift prices, keys 1 to 15.
	public Dictionary<int, int> priceDict = new Dictionary<int, int>() {
		{ 1, 500 }, { 2, 600 }, { 3, 700 }, { 4, 800 }, { 5, 1000 },
		{ 6, 1200 }, { 7, 1500 }, { 8, 1800 }, { 9, 2000 }, { 10, 2500 },
		{ 11, 3000 }, { 12, 3500 }, { 13, 4000 }, { 14, 5000 }, { 15, 6000 },
	};

	const string settingsFileName = "settings.txt";

	public override void Awake()
	{
		base.Awake();
		// Loading in Awake puts the saved values in place before Start, so ChangeResolution below
		// already sees the saved isFullScreen.
		LoadConfigData();
	}

	void Start()
	{
		ChangeResolution(isFullScreen);
		CalcUIScaler();
	}

	public LANGUAGETYPE GetLanguage()
	{
		return Language;
	}

	// Thirty hidden-object levels and thirty mini-games.
	public int GetLevelCount()
	{
		return 60;
	}

	public float GetLogoDuration()
	{
		return 2f;
	}

	public float GetSkipTime()
	{
		// Jigsaw3GameManager starts its countdown from this value and shows the skip button when
		// it reaches zero.
		return 30f;
	}

	string GetSettingsPath()
	{
		return Application.persistentDataPath + "/" + settingsFileName;
	}

	/// <summary>
	/// With no file every value keeps its default.
	/// </summary>
	public void LoadConfigData()
	{
		string path = GetSettingsPath();
		if (!File.Exists(path)) {
			// This return also skips the Clear below, so userList keeps whatever it already held.
			return;
		}

		// The list is cleared only once a file exists, so the file's player lines replace it
		// rather than add to it. Fields whose key is absent keep their current value.
		userList.Clear();
		foreach (string line in File.ReadAllLines(path)) {
			// The line splits at the first '=', so a value may itself contain '='. Lines without
			// one, such as blank lines, are skipped. For example, "musicVolume = 0.5" gives key
			// "musicVolume" and value "0.5".
			int eq = line.IndexOf('=');
			if (eq < 0) {
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();

			if (key == "language") {
				LANGUAGETYPE lang;
				if (Enum.TryParse<LANGUAGETYPE>(value, out lang)) {
					Language = lang;
				}
			} else if (key == "musicVolume") {
				musicVolume = ParseFloat(value, musicVolume);
			} else if (key == "ambienceVolume") {
				ambienceVolume = ParseFloat(value, ambienceVolume);
			} else if (key == "soundVolume") {
				soundVolume = ParseFloat(value, soundVolume);
			} else if (key == "isFullScreen") {
				// Only the exact lowercase text "true" gives true; "True" or anything else gives
				// false.
				isFullScreen = value == "true";
			} else if (key == "isCustomCursor") {
				isCustomCursor = value == "true";
			} else if (key == "currentPlayer") {
				currentPlayerName = value;
			} else if (key.StartsWith("player") && value != string.Empty) {
				// player1, player2 ... in the order they were written
				userList.Add(value);
			}
		}
	}

	float ParseFloat(string value, float defaultValue)
	{
		float f;
		// Parsing in the invariant culture matches how SaveConfigData writes the volumes, so "0.8"
		// reads the same under a comma-decimal locale. A failed parse keeps the previous value.
		if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
			return f;
		}
		return defaultValue;
	}

	public void SaveConfigData()
	{
		List<string> lines = new List<string>();
		lines.Add("language = " + Language.ToString());
		lines.Add("musicVolume = " + musicVolume.ToString(CultureInfo.InvariantCulture));
		lines.Add("ambienceVolume = " + ambienceVolume.ToString(CultureInfo.InvariantCulture));
		lines.Add("soundVolume = " + soundVolume.ToString(CultureInfo.InvariantCulture));
		lines.Add("isFullScreen = " + (isFullScreen ? "true" : "false"));
		lines.Add("isCustomCursor = " + (isCustomCursor ? "true" : "false"));
		lines.Add("currentPlayer = " + currentPlayerName);
		// Players are numbered from 1: a list of two names writes "player1 = …" and "player2 = …".
		// An empty name is still written, but LoadConfigData skips it.
		for (int i = 0; i < userList.Count; i++) {
			lines.Add("player" + (i + 1).ToString() + " = " + userList[i]);
		}

		// Creating the folder first keeps the write from failing on a fresh install. WriteAllLines
		// then replaces the whole file.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(GetSettingsPath(), lines);
	}

	public void ChangeResolution(bool fullScreen)
	{
		// Only the full-screen mode changes; the width and height stay at the current screen size.
		Screen.SetResolution(Screen.width, Screen.height, fullScreen);
	}

	/// <summary>
	/// A screen wider than 16:9 matches the canvas's height, any other matches its width.
	/// </summary>
	public void CalcUIScaler()
	{
		// The search returns only active objects that carry the tag, and any without a
		// CanvasScaler are skipped.
		GameObject[] canvases = GameObject.FindGameObjectsWithTag("TagUICanvas");
		foreach (GameObject canvas in canvases) {
			CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
			if (scaler == null) {
				continue;
			}
			// At 2560x1080 the ratio is about 2.37, above 1.78, so height is matched (1). At
			// 1920x1080 the ratio equals 16:9 and width is matched (0), as it is at 1280x1024.
			if ((float)Screen.width / Screen.height > 16f / 9f) {
				scaler.matchWidthOrHeight = 1f;
			} else {
				scaler.matchWidthOrHeight = 0f;
			}
		}
	}
}
