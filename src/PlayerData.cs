using UnityEngine;

/// <summary>
/// One player's progress. A new player starts on level 1, on the map, with no coins and every
/// char '0'.
/// </summary>
public class PlayerData
{
	public int currentLevelID = 1;
	public int maxLevelID = 1;
	// 1 while on the map.
	public int currentProgress = 1;
	public int totalCoins = 0;
	public string gameMode = "casual";

	// One char per scene, except currentCats with three per scene and currentGifts with one per gift.
	public string currentStars = new string('0', 30);
	public string levelHistory = new string('0', 30);
	public string currentCats = new string('0', 90);
	public string currentAnimalBoard = new string('0', 30);
	public string currentGifts = new string('0', 15);
}
