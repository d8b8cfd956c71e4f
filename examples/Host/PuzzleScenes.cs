using UnityEngine;

/// <summary>
/// The mini-game scenes: each a GameManagerObject holding its manager, and the world objects that the
/// manager's inspector fields name or that it finds by name. The camera shows x -800..800, y -450..450;
/// pieces the managers create sit at z 0, so backgrounds lie behind them at z 10.
/// </summary>
static class PuzzleScenes
{
	public static void Build(string sceneName)
	{
		if (System.Array.IndexOf(Names, sceneName) < 0)
		{
			return;
		}
		Make.CameraAndEventSystem();
		switch (sceneName)
		{
			case "Differ": Differ(); break;
			case "Jigsaw1": Manager<Jigsaw1GameManager>().backgroundObject = Picture("Background", null, 0, 0, 10); break;
			case "Jigsaw3": Manager<Jigsaw3GameManager>(); break;
			case "PaperCut": PaperCut(); break;
			case "Pair": Manager<PairGameManager>().BackgroundObject = Picture("Background", null, 0, 0, 10); break;
			case "JigsawCircle": JigsawCircle(); break;
			case "Untangle": Untangle(); break;
			case "Match3": Manager<GameManager>(); break;
			case "ChineseCharacter": ChineseCharacter(); break;
			case "Word": Word(); break;
		}
	}

	static readonly string[] Names = { "Differ", "Jigsaw1", "Jigsaw3", "PaperCut", "Pair", "JigsawCircle", "Untangle", "Match3", "ChineseCharacter", "Word" };

	static T Manager<T>() where T : MonoBehaviour
	{
		return Make.Obj("GameManagerObject", null).AddComponent<T>();
	}

	/// <summary>A picture without collider.</summary>
	static GameObject Picture(string name, Transform parent, float x, float y, float z, bool active = true)
	{
		GameObject go = Make.Obj(name, parent, x, y, z, active);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	/// <summary>A picture with a box collider, for the objects the managers raycast.</summary>
	static GameObject Clickable(string name, Transform parent, float x, float y, float size)
	{
		GameObject go = Picture(name, parent, x, y, -1);
		go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
		return go;
	}

	/// <summary>Three pictures, ten differences each: a DifferItem on the left half (x &lt; 0) and its mirror
	/// 658 to the right, both with the same id, each the other's mirrorObject.</summary>
	static void Differ()
	{
		DifferManager manager = Manager<DifferManager>();
		GameObject[] backgrounds = new GameObject[3];
		for (int level = 1; level <= 3; level++)
		{
			GameObject background = Picture("Level" + level + "Background", null, 0, 0, 10);
			backgrounds[level - 1] = background;
			for (int id = 1; id <= 10; id++)
			{
				float x = -590 + ((id - 1) % 5) * 120 + (level - 1) * 10;
				float y = ((id - 1) / 5 == 0 ? 220 : -180) - (level - 1) * 30;
				DifferItem left = Clickable("Difference" + id + "Left", background.transform, x, y, 60).AddComponent<DifferItem>();
				DifferItem right = Clickable("Difference" + id + "Right", background.transform, x + 658, y, 60).AddComponent<DifferItem>();
				left.id = id;
				right.id = id;
				left.mirrorObject = right.gameObject;
				right.mirrorObject = left.gameObject;
			}
		}
		manager.level1Background = backgrounds[0];
		manager.level2Background = backgrounds[1];
		manager.level3Background = backgrounds[2];
		manager.aimCursor = Picture("AimCursor", null, 0, 0, -2);
	}

	/// <summary>Level1 to Level3 (found by name), each holding only its animals, hidden until clicked.</summary>
	static void PaperCut()
	{
		Manager<PaperCutManager>();
		Picture("Background", null, 0, 0, 10);
		float[,] places = { { -520, 230 }, { -180, 120 }, { 200, 260 }, { 520, 60 }, { -420, -200 }, { 60, -150 }, { 420, -260 } };
		for (int level = 1; level <= 3; level++)
		{
			Transform levelObject = Make.Obj("Level" + level, null, 0, 0, 5).transform;
			for (int i = 0; i < 5 + level - 1; i++)
			{
				Clickable("Animal" + (i + 1), levelObject, places[i, 0], places[i, 1], 90);
			}
		}
	}

	static void JigsawCircle()
	{
		JigsawCircleGameManager manager = Manager<JigsawCircleGameManager>();
		manager.BackgroundObject = Picture("Background", null, 0, 0, 10);
		manager.FrameObject = Picture("Frame", null, 0, 0, 5);
	}

	static void Untangle()
	{
		UntangleGameManager manager = Manager<UntangleGameManager>();
		manager.SpriteRopeGreen = Prefabs.RopeGreen;
		manager.SpriteRopeRed = Prefabs.RopeRed;
	}

	/// <summary>The background holds a picture as the editor saved it: the pieces scatter over its size before
	/// CreateLevel sets the level's own (the three have one size).</summary>
	static void ChineseCharacter()
	{
		ChineseCharacterGameManager manager = Manager<ChineseCharacterGameManager>();
		GameObject background = Picture("Background", null, 0, 0, 10);
		background.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("ChineseCharacter_Level1Background");
		manager.backgroundObject = background;
	}

	/// <summary>The letter sprites, plain and highlighted, blank placeholders named after their letter.</summary>
	static void Word()
	{
		WordGameManager manager = Manager<WordGameManager>();
		for (char letter = 'A'; letter <= 'Z'; letter++)
		{
			typeof(WordGameManager).GetField("spriteChar" + letter).SetValue(manager, Prefabs.Blank(letter.ToString(), 44, 44));
			typeof(WordGameManager).GetField("spriteCharHightlight" + letter).SetValue(manager, Prefabs.Blank(letter + "_highlight", 44, 44));
		}
	}
}
