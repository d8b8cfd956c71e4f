using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The current player and the players' files: one "key = value" file per player, named
/// player_NAME.txt under Application.persistentDataPath.
/// </summary>
public class PlayerManager : UnitySingletonPersistent<PlayerManager>
{
	// The one player for whom the cheat keys work.
	const string cheatUserName = "cheat";

	// Empty while there is no player.
	public string playerName = string.Empty;
	public PlayerData currentPlayer = new PlayerData();

	public override void Awake()
	{
		base.Awake();
		// The settings keep the current player's name; ConfigManager must be awake first.
		ChangePlayer(UnitySingletonPersistent<ConfigManager>.Instance.currentPlayerName, false);
	}

	public bool IsCheatUser()
	{
		return playerName == cheatUserName;
	}

	public void CreateNewPlayer(string _name)
	{
		UnitySingletonPersistent<ConfigManager>.Instance.userList.Add(_name);

		playerName = _name;
		currentPlayer = new PlayerData();
		SavePlayerData(playerName);

		UnitySingletonPersistent<ConfigManager>.Instance.currentPlayerName = playerName;
		UnitySingletonPersistent<ConfigManager>.Instance.SaveConfigData();
	}

	/// <summary>
	/// A name that is not listed changes nothing. With _save the choice is kept in the settings.
	/// </summary>
	public void ChangePlayer(string _name, bool _save)
	{
		if (!UnitySingletonPersistent<ConfigManager>.Instance.userList.Contains(_name)) {
			return;
		}

		playerName = _name;
		currentPlayer = LoadPlayerData(_name);

		if (_save) {
			UnitySingletonPersistent<ConfigManager>.Instance.currentPlayerName = playerName;
			UnitySingletonPersistent<ConfigManager>.Instance.SaveConfigData();
		}
	}

	/// <summary>
	/// When the current player is deleted the first remaining one becomes current, or none.
	/// </summary>
	public void DeletePlayer(string _name)
	{
		if (!UnitySingletonPersistent<ConfigManager>.Instance.userList.Remove(_name)) {
			return;
		}

		string path = GetPlayerFilePath(_name);
		if (File.Exists(path)) {
			File.Delete(path);
		}

		if (_name == playerName) {
			if (UnitySingletonPersistent<ConfigManager>.Instance.userList.Count > 0) {
				ChangePlayer(UnitySingletonPersistent<ConfigManager>.Instance.userList[0], false);
			} else {
				playerName = string.Empty;
				currentPlayer = new PlayerData();
			}
			UnitySingletonPersistent<ConfigManager>.Instance.currentPlayerName = playerName;
		}

		UnitySingletonPersistent<ConfigManager>.Instance.SaveConfigData();
	}

	string GetPlayerFilePath(string _name)
	{
		return Application.persistentDataPath + "/player_" + _name + ".txt";
	}

	/// <summary>
	/// Writes the current player's data under _name; with no player nothing is written.
	/// </summary>
	public void SavePlayerData(string _name)
	{
		if (_name == string.Empty) {
			return;
		}

		List<string> lines = new List<string>();
		lines.Add("name = " + _name);
		lines.Add("currentLevelID = " + currentPlayer.currentLevelID.ToString());
		lines.Add("maxLevelID = " + currentPlayer.maxLevelID.ToString());
		lines.Add("currentProgress = " + currentPlayer.currentProgress.ToString());
		lines.Add("totalCoins = " + currentPlayer.totalCoins.ToString());
		lines.Add("gameMode = " + currentPlayer.gameMode);
		lines.Add("currentStars = " + currentPlayer.currentStars);
		lines.Add("levelHistory = " + currentPlayer.levelHistory);
		lines.Add("currentCats = " + currentPlayer.currentCats);
		lines.Add("currentAnimalBoard = " + currentPlayer.currentAnimalBoard);
		lines.Add("currentGifts = " + currentPlayer.currentGifts);

		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(GetPlayerFilePath(_name), lines);
	}

	/// <summary>
	/// A missing file or key keeps the new player's value.
	/// </summary>
	PlayerData LoadPlayerData(string _name)
	{
		PlayerData data = new PlayerData();
		string path = GetPlayerFilePath(_name);
		if (!File.Exists(path)) {
			return data;
		}

		foreach (string line in File.ReadAllLines(path)) {
			int eq = line.IndexOf('=');
			if (eq < 0) {
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim();

			if (key == "currentLevelID") {
				data.currentLevelID = ParseInt(value, data.currentLevelID);
			} else if (key == "maxLevelID") {
				data.maxLevelID = ParseInt(value, data.maxLevelID);
			} else if (key == "currentProgress") {
				data.currentProgress = ParseInt(value, data.currentProgress);
			} else if (key == "totalCoins") {
				data.totalCoins = ParseInt(value, data.totalCoins);
			} else if (key == "gameMode") {
				data.gameMode = value;
			} else if (key == "currentStars") {
				data.currentStars = value;
			} else if (key == "levelHistory") {
				data.levelHistory = value;
			} else if (key == "currentCats") {
				data.currentCats = value;
			} else if (key == "currentAnimalBoard") {
				data.currentAnimalBoard = value;
			} else if (key == "currentGifts") {
				data.currentGifts = value;
			}
		}
		return data;
	}

	int ParseInt(string value, int defaultValue)
	{
		int i;
		if (int.TryParse(value, out i)) {
			return i;
		}
		return defaultValue;
	}
}
