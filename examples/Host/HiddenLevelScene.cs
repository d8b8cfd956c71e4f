using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene "HiddenLevel": GameManagerObject with MainLevelManager, and under its levelsObject the thirty
/// scenes Level1 to Level30 (MainLevelManager shows only the player's one), the AnimbalBoard popup and the
/// three tutorial steps. Each scene holds its sub-1 objects, Black_Overlay, Black_Overlay_Tutorial and
/// Sub2 to Sub4 with their objects, as its data file Level/HiddenLevel{n} places them
/// ("object = id:N, sub:K"), plus three cats and an animal board.
/// Depth (the camera at z -10 looks along +z): scene 20, its objects 19, Black_Overlay 18, an open
/// sub-scene 17 and its objects 16, Black_Overlay_Tutorial 14, the tutorial arrows 12, so an open
/// sub-scene and its overlay lie in front of the scene under them.
/// </summary>
static class HiddenLevelScene
{
	const float ItemSize = 80;

	public static void Build()
	{
		Make.CameraAndEventSystem();
		MainLevelManager manager = Make.Obj("GameManagerObject", null).AddComponent<MainLevelManager>();
		Transform levels = Make.Obj("Levels", null).transform;

		for (int n = 1; n <= 30; n++)
		{
			BuildScene(levels, n);
		}

		Picture("AnimbalBoard", levels, 0, 0, 6.125f, false);
		GameObject tutorial1 = Picture("Tutorial1", levels, 0, 0, 12, false);
		Arrow("Tutorial_Arrow1", tutorial1.transform, -300, -300);
		Arrow("Tutorial_Arrow2", tutorial1.transform, 300, -300);
		Arrow("Tutorial_Arrow3", Picture("Tutorial2", levels, 0, 0, 12, false).transform, 700, 200);
		Arrow("Tutorial_Arrow4", Picture("Tutorial3", levels, 0, 0, 12, false).transform, 600, 380);

		manager.levelsObject = levels.gameObject;
		Transform panel = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform;
		manager.textCoins = panel.Find("TextCoins").GetComponent<UnityEngine.UI.Text>();
		manager.textTopBox = panel.Find("TopBox/TopBoxText").GetComponent<UnityEngine.UI.Text>();
		manager.prefabMyFlyParticle = Resources.Load("PrefabMyFlyParticle") as GameObject;
	}

	/// <summary>Scene n, left inactive: MainLevelManager.LevelActive shows the player's scene.</summary>
	static void BuildScene(Transform levels, int n)
	{
		string prefix = "Level" + n;
		Transform scene = Picture(prefix, levels, 0, 0, 20, false).transform;

		// Object names by sub-scene (1 to 4), in the file's order.
		List<string>[] names = new List<string>[5];
		for (int k = 1; k <= 4; k++)
		{
			names[k] = new List<string>();
		}
		TextAsset data = Resources.Load<TextAsset>("Level/HiddenLevel" + n);
		if (data != null)
		{
			foreach (string line in data.text.Split('\n'))
			{
				string[] keyValue = line.Split(new char[] { '=' }, 2);
				if (keyValue.Length < 2 || keyValue[0].Trim() != "object")
				{
					continue;
				}
				string id = null;
				int sub = 1;
				foreach (string part in keyValue[1].Split(','))
				{
					string[] field = part.Split(':');
					if (field[0].Trim() == "id")
					{
						id = field[1].Trim();
					}
					else if (field[0].Trim() == "sub")
					{
						sub = int.Parse(field[1].Trim());
					}
				}
				names[sub].Add(prefix + "_sub" + sub + "_id" + id);
			}
		}
		// The cats end in a letter, so that the "[..]" id MainLevelManager makes of a cat's name ("[A]")
		// never matches a listed item's id; the board's makes "[]".
		names[1].Add(prefix + "_sub1_catA");
		names[2].Add(prefix + "_sub2_catB");
		names[3].Add(prefix + "_sub3_catC");
		names[4].Add(prefix + "_sub4_animalboard");

		for (int j = 0; j < names[1].Count; j++)
		{
			Item(names[1][j], scene, -600 + (j % 9) * 150, 330 - (j / 9) * 150, -1);
		}
		Hidden("Black_Overlay", scene, 0, 0, -2, 1600, 900);
		Hidden("Black_Overlay_Tutorial", scene, 0, 0, -6, 1600, 900).SetActive(false);
		for (int k = 2; k <= 4; k++)
		{
			Transform sub = Hidden("Sub" + k, scene, 0, 0, -3, 1000, 640).transform;
			for (int j = 0; j < names[k].Count; j++)
			{
				Item(names[k][j], sub, -400 + (j % 6) * 160, 220 - (j / 6) * 150, -1);
			}
		}
	}

	static void Item(string name, Transform parent, float x, float y, float z)
	{
		HiddenItem item = Hidden(name, parent, x, y, z, ItemSize, ItemSize).GetComponent<HiddenItem>();
		if (name.Contains("_cat"))
		{
			item.catID = name[name.Length - 1] - 'A' + 1;
		}
	}

	/// <summary>A clickable object of the scene: SpriteRenderer, HiddenItem and a box collider.</summary>
	static GameObject Hidden(string name, Transform parent, float x, float y, float z, float width, float height)
	{
		GameObject go = Picture(name, parent, x, y, z, true);
		go.AddComponent<HiddenItem>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static GameObject Picture(string name, Transform parent, float x, float y, float z, bool active)
	{
		GameObject go = Make.Obj(name, parent, x, y, z, active);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	static void Arrow(string name, Transform tutorial, float x, float y)
	{
		Picture(name, tutorial, x, y, 0, true).AddComponent<Animator>();
	}
}
