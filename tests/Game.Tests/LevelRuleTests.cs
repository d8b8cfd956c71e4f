/*
 * Checks the rules under the levels by calling their managers and components directly inside a
 * Play. It covers hidden-object lists built from shared scene data, the delayed return of pooled
 * objects, and the found-item button animation. It also covers jigsaw, character and word level
 * files read in any culture, sub-scene buttons for items with several IDs, and the untangle
 * segment test. Frames advances the engine in fixed 1/60 second steps, so timed behaviour is
 * checked without the host's wait command.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The rules the levels rest on: their data files, the object pool, the item buttons, the untangle crossing test.</summary>
public class LevelRuleTests
{
	/// <summary>
	/// Steps until the float sum reaches the given seconds, and rounding can add one step, so
	/// Frames(0.5f) runs about 30 frames.
	/// </summary>
	static void Frames(float seconds)
	{
		for (float t = 0; t < seconds; t += 1f / 60f)
		{
			Engine.RunFrame(1f / 60f);
		}
	}

	[Fact]
	public void TwoLevelsShareAScenesDataAndEachListStartsUnlisted()
	{
		using (new Play())
		{
			LevelManager.Instance.CreateHiddenObjectList(5);
			List<HiddenObject> five = LevelManager.Instance.hiddenObjectList;
			five[0].HOState = HiddenObjectState.Founded;
			// Levels 5 and 6 read the same data and give the same item count. The Founded state
			// set on level 5's list does not appear in level 6's, so each call builds fresh
			// objects.
			LevelManager.Instance.CreateHiddenObjectList(6);
			List<HiddenObject> six = LevelManager.Instance.hiddenObjectList;

			Assert.True(six.Count >= 6);
			Assert.Equal(five.Count, six.Count);
			Assert.All(six, ho => Assert.Equal(HiddenObjectState.None, ho.HOState));
			// IDs is a bracketed list, here naming two scene objects for one listed entry.
			Assert.Equal("[4][5]", six[1].IDs);
			Assert.False(string.IsNullOrEmpty(six[1].Text));
		}
	}

	[Fact]
	public void ThePoolGivesBackAFreedObjectOnlyAfterItsDelay()
	{
		using (new Play())
		{
			GameObject prefab = Engine.CreatePrefab("TestPooled");
			ExtendGameObject first = ObjectManager.Instance.GetObjectFromPool(prefab, OBJECTTYPE.MYFLYPARTICLE);
			// Pushed back with a one-second delay, the object is not handed out again at half a
			// second. After 1.5 seconds in all it is inactive, and the next request reuses it and
			// makes it active.
			ObjectManager.Instance.PushObjectToPool(first.gameObject, 1f);
			Frames(0.5f);
			Assert.NotSame(first, ObjectManager.Instance.GetObjectFromPool(prefab, OBJECTTYPE.MYFLYPARTICLE));
			Frames(1f);
			Assert.False(first.gameObject.activeSelf);
			ExtendGameObject again = ObjectManager.Instance.GetObjectFromPool(prefab, OBJECTTYPE.MYFLYPARTICLE);
			Assert.Same(first, again);
			Assert.True(again.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AFoundItemButtonShrinksAwayThenGrowsBackWithTheNewItem()
	{
		using (new Play())
		{
			GameObject go = new GameObject("ButtonItem1");
			new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(go.transform, false);
			ButtonItem button = go.AddComponent<ButtonItem>();
			Frames(0.1f);
			// The found animation lasts about a second, after which the button waits for a new
			// item. StartNewItem then grows it back to scale one within another second, still
			// active.
			button.StartFounded();
			Assert.True(button.bFounded);
			Frames(1f);
			Assert.False(button.bFounded);
			Assert.True(button.bWaitForNewItem);
			button.StartNewItem();
			Assert.True(button.bNewItem);
			Frames(1f);
			Assert.False(button.bNewItem);
			Assert.True(go.activeSelf);
			Assert.Equal(Vector3.one, go.transform.localScale);
		}
	}

	[Fact]
	public void LevelFilesReadAsTheirGamesNeed()
	{
		using (new Play())
		{
			List<PIECESTRUCE> jigsaw = new List<PIECESTRUCE>();
			// Level 1 of the jigsaw file holds six pieces, the first at x -120. Character pieces
			// come back in id order 1, 2, 3 and on, and the word level gives eight words, each
			// found in the 12 by 12 grid.
			new GameObject().AddComponent<Jigsaw1GameManager>().ReadLevel(1, ref jigsaw);
			Assert.Equal(6, jigsaw.Count);
			Assert.Equal(-120f, jigsaw[0].x);

			List<PIECESTRUCE> character = new List<PIECESTRUCE>();
			new GameObject().AddComponent<ChineseCharacterGameManager>().ReadLevel(3, ref character);
			for (int i = 0; i < character.Count; i++)
			{
				Assert.Equal(i + 1, character[i].id);
			}

			char[,] grid = new char[12, 12];
			List<string> words = new List<string>();
			new GameObject().AddComponent<WordGameManager>().ReadWordLevel(1, ref grid, ref words);
			Assert.Equal(8, words.Count);
			Assert.All(words, word => Assert.True(InGrid(grid, word), word + " is not in the grid"));
		}
	}

	[Fact]
	public void LevelFilesReadADotAsTheDecimalSeparatorInAnyCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
		using (new Play())
		{
			Directory.CreateDirectory(Path.Combine(folder, "Level"));
			// The files use dots as decimal separators but are read under German culture, whose
			// separator is a comma. Culture-dependent parsing would misread values such as -120.5.
			File.WriteAllText(Path.Combine(folder, "Level", "Jigsaw1-level1.txt"), "object = id:1, x:-120.5, y:60.25\n");
			File.WriteAllText(Path.Combine(folder, "Level", "ChineseCharacter-level1.txt"), "object = id:1, x:-80.5, y:0.75\n");
			Engine.resourcesPath = folder;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				List<PIECESTRUCE> jigsaw = new List<PIECESTRUCE>();
				new GameObject().AddComponent<Jigsaw1GameManager>().ReadLevel(1, ref jigsaw);
				Assert.Equal(-120.5f, jigsaw[0].x);
				Assert.Equal(60.25f, jigsaw[0].y);
				List<PIECESTRUCE> character = new List<PIECESTRUCE>();
				new GameObject().AddComponent<ChineseCharacterGameManager>().ReadLevel(1, ref character);
				Assert.Equal(-80.5f, character[0].x);
				Assert.Equal(0.75f, character[0].y);
			}
			finally
			{
				// The culture is put back and the temporary folder removed even when an assertion
				// fails.
				CultureInfo.CurrentCulture = culture;
				Directory.Delete(folder, true);
			}
		}
	}

	[Fact]
	public void EachIdOfAListedItemLightsTheSideBarButtonOfItsSubScene()
	{
		using (Play play = Play.AtLevel(3))
		{
			// The bucket, the only listed item in sub-scene 2, listed as two objects: one in the main view, one in sub-scene 2.
			LevelManager.Instance.hiddenObjectList.Find(ho => ho.IDs == "[2]").IDs = "[3][2]";
			// Once cat B is found in sub-scene 2 and two seconds pass, the screen must still list
			// ButtonSub2 and the bucket's sub-scene object.
			string open = play.Run("click ButtonSub2", "down Level2_sub2_catB", "up 0 0", "wait 2", "show");
			Assert.Contains("ButtonSub2", open);
			Assert.Contains("Level2_sub2_id2", open);
		}
	}

	static bool InGrid(char[,] grid, string word)
	{
		// Checks only four directions: along x, down y, and the two diagonals that advance x. A
		// word is found only when read forwards from its first letter; for example, CAT at (2,5)
		// with {1,1} checks (2,5), (3,6) and (4,7).
		int[,] directions = { { 1, 0 }, { 0, -1 }, { 1, -1 }, { 1, 1 } };
		for (int x = 0; x < 12; x++)
		for (int y = 0; y < 12; y++)
		for (int d = 0; d < 4; d++)
		{
			int i = 0;
			// x never decreases, so only its upper bound is checked, while y is bounded both ways.
			while (i < word.Length && x + i * directions[d, 0] < 12 && y + i * directions[d, 1] >= 0 && y + i * directions[d, 1] < 12
				&& grid[x + i * directions[d, 0], y + i * directions[d, 1]] == word[i])
			{
				i++;
			}
			if (i == word.Length)
			{
				return true;
			}
		}
		return false;
	}

	[Fact]
	public void RopesCrossOnlyWhenTheirSegmentsMeet()
	{
		UntangleGameManager untangle = new GameObject().AddComponent<UntangleGameManager>();
		// The crossing diagonals meet at (5,5). The short segment stops at (4,4) before the other
		// line, and the parallel horizontals never meet.
		Assert.True(untangle.FasterLineSegmentIntersection(new Vector2(0, 0), new Vector2(10, 10), new Vector2(0, 10), new Vector2(10, 0)));
		Assert.False(untangle.FasterLineSegmentIntersection(new Vector2(0, 0), new Vector2(4, 4), new Vector2(0, 10), new Vector2(10, 0)));
		Assert.False(untangle.FasterLineSegmentIntersection(new Vector2(0, 0), new Vector2(10, 0), new Vector2(0, 5), new Vector2(10, 5)));
	}
}
