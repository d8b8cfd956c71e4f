using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level-wide flags (pause, hint recharges) and the hidden-object list of the current scene, read
/// from its data file "Level/HiddenLevel{scene}".
/// </summary>
public class LevelManager : UnitySingletonPersistent<LevelManager>
{
	public bool bPaused = false;
	public bool bHintRecharge = false;
	public bool bSuperHintRecharge = false;
	public List<HiddenObject> hiddenObjectList = new List<HiddenObject>();

	private List<HiddenObject> levelData = new List<HiddenObject>();
	private int levelDataScene = 0;

	public void LoadLevelData(int levelID)
	{
		// Two level IDs share one scene: IDs 5 and 6 both read scene 3.
		int scene = (levelID + 1) / 2;
		levelData.Clear();
		levelDataScene = scene;

		// Each line "item = ids:[4][9], text:Two apples" is one entry; other lines are skipped.
		TextAsset levelContent = (TextAsset)Resources.Load("Level/HiddenLevel" + scene.ToString(), typeof(TextAsset));
		string[] separator = new string[] { Environment.NewLine, "\r\n", "\r", "\n" };
		string[] lines = levelContent.text.Split(separator, StringSplitOptions.None);
		foreach (string line in lines) {
			string lineTrim = line.Trim();
			if (lineTrim == string.Empty) {
				continue;
			}
			string[] lineContent = lineTrim.Split(new char[] { '=' }, 2);
			if (lineContent[0].Trim() == "item") {
				HiddenObject ho = new HiddenObject();
				foreach (string oneLineContent in lineContent[1].Split(',')) {
					string[] oneObject = oneLineContent.Split(new char[] { ':' }, 2);
					if (oneObject[0].Trim() == "ids") {
						ho.IDs = oneObject[1].Trim();
					} else if (oneObject[0].Trim() == "text") {
						ho.Text = oneObject[1].Trim();
					}
				}
				levelData.Add(ho);
			}
		}
	}

	public void CreateHiddenObjectList(int levelID)
	{
		if (levelDataScene != (levelID + 1) / 2) {
			LoadLevelData(levelID);
		}

		// A fresh copy of every entry, in the file's order, none of them listed yet.
		hiddenObjectList = new List<HiddenObject>();
		foreach (HiddenObject data in levelData) {
			HiddenObject ho = new HiddenObject();
			ho.IDs = data.IDs;
			ho.Text = data.Text;
			ho.HOState = HiddenObjectState.None;
			hiddenObjectList.Add(ho);
		}
	}
}
