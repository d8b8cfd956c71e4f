/*
 * Plays the hidden-object level and the level-to-level progression through the Play host, checking
 * screen text, coins and saved player fields. It then tests candy pieces and vector helpers
 * directly on objects built in code. The level tests start either from a saved player at the map
 * or inside a level through AtLevel. The last test needs a Play only so that the engine runs
 * frames.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 9, 10 and 24 of the plan, played through the host's commands from the start.</summary>
public class LevelJobTests
{
	[Fact]
	public void Job09a_HiddenObjectLevelOneTeachesFindsCatsSubScenesAndCompletes()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			Assert.Contains("TutorialBackground\n  Text \"Find the items listed", play.Run("click Place1", "wait 3", "show"));
			// After the first tutorial, finding two items and cat A gives 400 coins and shows Cat1
			// on screen.
			string found = play.Run("click ButtonTutorialOk", "down Level1_sub1_id1", "down Level1_sub1_id4", "down Level1_sub1_catA", "up 0 0", "show");
			Assert.Contains("TextCoins \"400\"", found);
			Assert.Contains("Text \"Apples\"", found);
			Assert.Contains("Cat1", found);

			// Two seconds later a found item has left the list, and the tutorial about items in
			// other parts of the scene appears.
			string second = play.Run("wait 2", "show");
			Assert.DoesNotContain("Umbrella", second);
			Assert.Contains("Text \"Some items are in other parts", second);
			// Finding an item and a cat in each of sub-scenes 2 and 3 brings the coins to 1000,
			// and the gift tutorial follows.
			string third = play.Run("click ButtonTutorialOk", "click ButtonSub2", "down Level1_sub2_id2", "down Level1_sub2_catB", "wait 2",
				"click ButtonSub3", "down Level1_sub3_id6", "down Level1_sub3_catC", "wait 3", "show");
			Assert.Contains("TextCoins \"1000\"", third);
			Assert.DoesNotContain("Teapot", third);
			Assert.Contains("Text \"You have enough coins for a gift", third);

			// The last finds include the animal board in sub-scene 4. Opening the pop menu holds
			// back the complete screen, which shows only after Resume.
			string complete = play.Run("click ButtonTutorialOk", "click ButtonSub4", "down Level1_sub4_id7", "down Level1_sub4_animalboard", "wait 2",
				"down Level1_sub1_id5", "down Level1_sub1_id3", "down Level1_sub1_id8", "down Level1_sub1_id9", "up 0 0", "click ButtonLevelMenu", "wait 4", "show");
			Assert.DoesNotContain("LevelCompleteBackground", complete);
			complete = play.Run("click ButtonPopMenuResume", "wait 0.5", "show");
			Assert.DoesNotContain("PopMenuBackground", complete);
			Assert.Contains("LevelCompleteBackground", complete);
			Assert.Contains("Star3", complete);
			// The level ends with three stars and 2200 coins. The saved strings are read one digit
			// per slot, as currentGifts is: currentStars 3000 gives level 1 three stars, and
			// currentCats 111000 marks the first three cats.
			Assert.Contains("CoinText \"2200\"", complete);
			string saved = play.Saved("player_Ann.txt");
			Assert.Contains("totalCoins = 2200", saved);
			Assert.Contains("currentStars = 3000", saved);
			Assert.Contains("levelHistory = 1000", saved);
			Assert.Contains("currentCats = 111000", saved);
			Assert.Contains("currentAnimalBoard = 1000", saved);
		}
	}

	[Fact]
	public void Job09b_HiddenObjectLevelHintsPauseMenuAndGiftShop()
	{
		using (Play play = Play.AtLevel(3))
		{
			HiddenItem kite = GameObject.Find("Level2_sub1_id1").GetComponent<HiddenItem>();
			// A press just above the kite must not find it.
			play.Run(Play.Press(Play.JustAbove(kite)));
			Assert.False(kite.bFounded);
			Assert.Contains("ButtonLevelHint fill=0\n", play.Run("click ButtonLevelHint", "show"));
			// The hint button empties on use and is full again 15.5 seconds later, and the super
			// hint then sets the kite flickering.
			Assert.Contains("ButtonLevelHint fill=1\n", play.Run("wait 15.5", "show"));
			Assert.Contains("ButtonLevelSuperHint fill=0\n", play.Run("click ButtonLevelSuperHint", "show"));
			Assert.True(GameObject.Find("Level2_sub1_id1").GetComponent<HiddenItem>().IsFlicker);

			Assert.Contains("PopMenuBackground", play.Run("click ButtonLevelMenu", "show"));
			string resumed = play.Run("click ButtonPopMenuResume", "show");
			Assert.DoesNotContain("PopMenuBackground", resumed);
			Assert.Contains("MainLevelPanel", resumed);
			// A trip to the gift shop and back keeps the level and its item list, with the kite
			// still first.
			Assert.Contains("state GameStateGiftShop", play.Run("click ButtonLevelGiftShop", "show"));
			string back = play.Run("click ButtonGiftShopBack", "show");
			Assert.Contains("state GameStatePlayLevel", back);
			Assert.Contains("ButtonItem1\n    Text \"Kite\"", back);
		}
	}

	[Fact]
	public void Job10_ProgressionGoesToTheNextLevelAndEndsWithThankYou()
	{
		using (Play play = Play.WithPlayer("cheat"))
		{
			// F2 ends the current level for the cheat player. Finishing level 1 opens level 2, the
			// Differ game, and raises maxLevelID to 2.
			Assert.Contains("scene Differ", play.Run("click Place1", "wait 1", "key F2", "click ButtonLevelCompleteOk", "wait 1", "show"));
			Assert.Equal(2, PlayerManager.Instance.currentPlayer.maxLevelID);
			string map = play.Run("key F2", "wait 1", "click DifferButtonContinue", "wait 1", "show");
			Assert.Contains("state GameStateMap", map);
			Assert.Contains("Place2", map);
			Assert.Contains("maxLevelID = 3", play.Saved("player_cheat.txt"));

			// After jumping to level 59 and completing it, the Word game follows. Completing that
			// one shows the thank-you screen and saves maxLevelID 60.
			PlayerManager.Instance.currentPlayer.currentLevelID = 59;
			PlayerManager.Instance.currentPlayer.currentProgress = 0;
			Assert.Contains("scene Word", play.Run("click ButtonMapMenu", "click ButtonMainMenuContinue", "wait 1", "key F2", "click ButtonLevelCompleteOk", "wait 1", "show"));
			Assert.Contains("ThankYouBackground", play.Run("key F2", "wait 1", "click PuzzleButtonContinue", "wait 1", "show"));
			Assert.Contains("maxLevelID = 60", play.Saved("player_cheat.txt"));
			Assert.Contains("state GameStateMainMenu", play.Run("click ButtonThankYouOk", "show"));
		}
	}

	/// <summary>
	/// Builds a bare candy at a world position, together with the sprite renderer whose alpha the
	/// flicker check reads.
	/// </summary>
	static Candy CandyAt(float x, float y)
	{
		GameObject go = new GameObject("Candy");
		go.AddComponent<SpriteRenderer>();
		go.transform.position = new Vector3(x, y, 0);
		return go.AddComponent<Candy>();
	}

	[Fact]
	public void Job24_PiecesUsedOnTheirOwn()
	{
		using (new Play())
		{
			Candy candy = CandyAt(0, 0);
			SpriteRenderer sr = candy.GetComponent<SpriteRenderer>();
			candy.StartFlicker();
			float min = 1, max = 0;
			// Sixty frames of 1/60 second make one second of flicker. The alpha must dip to 0.3
			// and rise to at least 0.9, and StopFlicker leaves it fully opaque.
			for (int i = 0; i < 60; i++)
			{
				Engine.RunFrame(1f / 60f);
				min = System.Math.Min(min, sr.color.a);
				max = System.Math.Max(max, sr.color.a);
			}
			Assert.Equal(0.3f, min, 3);
			Assert.InRange(max, 0.9f, 1f);
			candy.StopFlicker();
			Assert.Equal(1f, sr.color.a);

			// Top sits 50 above below, so the swap sends top down and below up, with top headed to
			// below's position. Candies on no board keep indices of -1, and left and right swap
			// the same way sideways.
			Candy top = CandyAt(0, 50), below = CandyAt(0, 0), left = CandyAt(-50, 0), right = CandyAt(0, 0);
			SwapCandy column = new SwapCandy(top, below);
			Assert.Equal(new[] { CANDYMOVE.MoveDown, CANDYMOVE.MoveUp }, new[] { top.CandyMove, below.CandyMove });
			Assert.Equal(new Vector3(0, 0, 0), column.candy1Destination);
			Assert.Equal(new[] { -1, -1, -1, -1 }, new[] { top.IndexX, top.IndexY, below.IndexX, below.IndexY });
			new SwapCandy(left, right);
			Assert.Equal(new[] { CANDYMOVE.MoveRight, CANDYMOVE.MoveLeft }, new[] { left.CandyMove, right.CandyMove });

			Assert.Equal(new Vector3(1, 2, 0), VectorTool.ZeroZAxis(new Vector3(1, 2, 3)));
			Assert.Equal(new Vector2(1, 2), VectorTool.ToVector2(new Vector3(1, 2, 3)));
		}
	}
}
