/*
 * Plays each mini-game from inside its level through the Play host, building pointer commands from
 * object positions rather than fixed coordinates. Objects gathers components from every scene
 * object, inactive ones included, so placed or hidden pieces can still be checked. Drag and
 * DragPiece turn positions into down, move and up commands. Outlines reads target places straight
 * from the level files, and Timer pulls the countdown out of the screen text. Each test checks
 * that a press just off target does nothing, plays the game to its end, and checks which buttons
 * appear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One short test for each mini-game job of the plan (11 to 19), played through the host's commands.</summary>
public class MiniGameJobTests
{
	/// <summary>Every component of that type on a scene object, active or not.</summary>
	static List<T> Objects<T>() where T : Component
	{
		return Engine.SceneObjects.Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
	}

	static string[] Drag(Vector3 from, Vector3 to)
	{
		return new[] { At("down", from), At("move", to), At("up", to) };
	}

	static MyFlyParticle Particle()
	{
		return (MyFlyParticle)UnityEngine.Object.FindObjectOfType(typeof(MyFlyParticle));
	}

	/// <summary>The outlines' places by id, as the level file gives them.</summary>
	static Dictionary<int, Vector3> Outlines(string file)
	{
		// The groups are id, x and y. Parsing uses the invariant culture, so a dot reads as the
		// decimal point whatever culture the tests run under.
		return Regex.Matches(File.ReadAllText(Path.Combine(Engine.resourcesPath, "Level", file)), @"id:(\d+), x:(-?[\d.]+), y:(-?[\d.]+)")
			.ToDictionary(m => int.Parse(m.Groups[1].Value), m => new Vector3(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), 0));
	}

	/// <summary>Presses on a colour piece still in play, then drops whichever piece came up (the one lifted nearest) at where(piece).</summary>
	static Jigsaw1ColorPiece DragPiece(Play play, Func<Jigsaw1ColorPiece, Vector3> where)
	{
		Vector3 at = Objects<Jigsaw1ColorPiece>().First(p => p.gameObject.activeSelf).transform.position;
		play.Run(At("down", at));
		// Several pieces can lie under the pointer, so the held one is taken as the active piece
		// with the lowest z.
		Jigsaw1ColorPiece held = Objects<Jigsaw1ColorPiece>().Where(p => p.gameObject.activeSelf).OrderBy(p => p.transform.position.z).First();
		// Keeps the offset between the press point and the held piece, so the piece itself lands
		// on the target. For example, a press at (10,0) on a piece at (12,0) with target (100,50)
		// drops at (98,50), a move of 88 that brings the piece to (100,50).
		Vector3 to = where(held) - (held.transform.position - at);
		play.Run(At("move", to), At("up", to));
		return held;
	}

	static Jigsaw1GrayPiece Outline(int id)
	{
		return Objects<Jigsaw1GrayPiece>().Single(g => g.id == id);
	}

	static int Timer(string screen)
	{
		// Accepts a minus sign, and int.Parse throws if the screen shows no timer.
		return int.Parse(Regex.Match(screen, "TextTimer \"(-?\\d+)\"").Groups[1].Value);
	}

	[Fact]
	public void Job11_DifferFindsMirrorsHintsCountsDownThenSkipsToTheMap()
	{
		using (Play play = AtLevel(2))
		{
			string start = play.Show();
			Assert.Contains("state GameStatePlayLevel, scene Differ", start);
			Assert.Contains("two pictures (10)", start);
			// A press just above a difference counts nothing. Clicking both sides of difference 1
			// lowers the count from 10 to 9 and puts one check mark on each side.
			play.Run(Press(JustAbove(GameObject.Find("Difference1Right").transform)));
			Assert.Contains("two pictures (10)", play.Show());
			Assert.Contains("two pictures (9)", play.Run("down Difference1Right", "up Difference1Right", "down Difference1Left", "up Difference1Left", "show"));
			Vector2[] checks = Objects<SpriteRenderer>().Where(s => s.name == "PrefabChecked(Clone)").Select(s => (Vector2)s.transform.position).ToArray();
			Assert.Equal(2, checks.Length);
			Assert.Contains((Vector2)GameObject.Find("Difference1Left").transform.position, checks);
			Assert.Contains((Vector2)GameObject.Find("Difference1Right").transform.position, checks);

			Transform aim = GameObject.Find("AimCursor").transform;
			// The aim cursor copies the pointer onto the other picture. x 100 gives -558, 658 to
			// the left, and x -300 gives 358, 658 to the right, while y is kept.
			play.Run("move 100 50");
			Assert.Equal(-558f, aim.position.x, 1);
			Assert.Equal(50f, aim.position.y, 1);
			play.Run("move -300 20");
			Assert.Equal(358f, aim.position.x, 1);

			// The hint empties its button and sends the fly particle to the next unfound
			// difference, Difference2Left.
			Assert.Contains("DifferButtonHint fill=0", play.Run("click DifferButtonHint", "show"));
			Assert.Equal(GameObject.Find("Difference2Left").transform.position, Particle().destPosition);

			string counting = play.Run("wait 20", "show");
			// After 20 seconds the timer has dropped by at least 19 and is still positive. Ten
			// seconds later it is gone and Skip has appeared.
			Assert.InRange(Timer(counting), 1, Timer(start) - 19);
			Assert.DoesNotContain("DifferButtonSkip", counting);
			string skip = play.Run("wait 10", "show");
			Assert.Contains("DifferButtonSkip", skip);
			Assert.DoesNotContain("TextTimer", skip);
			// Skip ends the game and removes the hint. Continue goes back to the map with level ID
			// 3, one past this level.
			string done = play.Run("click DifferButtonSkip", "show");
			Assert.Contains("DifferButtonContinue", done);
			Assert.DoesNotContain("DifferButtonHint", done);
			Assert.Contains("state GameStateMap, scene Main", play.Run("click DifferButtonContinue", "wait 1", "show"));
			Assert.Equal(3, PlayerManager.Instance.currentPlayer.currentLevelID);
		}
	}

	[Fact]
	public void Job12_Jigsaw1PiecesGoOntoTheirOutlinesFromTheLevelFile()
	{
		using (Play play = AtLevel(4))
		{
			Dictionary<int, Vector3> outlines = Outlines("Jigsaw1-level1.txt");
			// One piece for each outline in the level file, so every piece has a target in the
			// dictionary.
			Assert.Equal(outlines.Count, Objects<Jigsaw1ColorPiece>().Count);
			// A piece dropped on its outline vanishes and fills the outline. The loop places
			// pieces until none is active, and then Continue shows and the menu button goes.
			Jigsaw1ColorPiece placed = DragPiece(play, p => outlines[p.id]);
			Assert.False(placed.gameObject.activeSelf);
			Assert.True(Outline(placed.id).isFilled);
			Assert.DoesNotContain("PuzzleButtonContinue", play.Show());
			while (Objects<Jigsaw1ColorPiece>().Any(p => p.gameObject.activeSelf))
			{
				DragPiece(play, p => outlines[p.id]);
			}
			string done = play.Show();
			Assert.Contains("PuzzleButtonContinue", done);
			Assert.DoesNotContain("PuzzleButtonMenu", done);
		}
	}

	[Fact]
	public void Job13_PaperCutFindsHiddenAnimalsAndHints()
	{
		using (Play play = AtLevel(8))
		{
			Assert.Contains("paper cut (5)", play.Show());
			SpriteRenderer animal = GameObject.Find("Animal1").GetComponent<SpriteRenderer>();
			// The count starts at 5, and a press just above Animal1 leaves it hidden. Two clicks
			// on it reveal it and drop the count to 4.
			play.Run(Press(JustAbove(animal)));
			Assert.False(animal.enabled);
			Assert.Contains("paper cut (4)", play.Run("down Animal1", "up Animal1", "down Animal1", "up Animal1", "show"));
			Assert.True(animal.enabled);

			Assert.Contains("DifferButtonHint fill=0", play.Run("click DifferButtonHint", "show"));
			Assert.Equal(GameObject.Find("Animal2").transform.position, Particle().destPosition);
			// Pressing animals 2 to 5 finds the rest and brings up Continue.
			play.Run("down Animal2", "down Animal3", "down Animal4", "down Animal5", "up Animal5");
			Assert.Contains("DifferButtonContinue", play.Show());
		}
	}

	[Fact]
	public void Job14_PairKeepsAMatchOpenTurnsOthersBackAndF2EndsItForTheCheatPlayer()
	{
		using (Play play = AtLevel(10, "cheat"))
		{
			PairGameManager game = GameObject.Find("GameManagerObject").GetComponent<PairGameManager>();
			List<PairItem> cards = Objects<PairItem>();
			Assert.Equal(24, cards.Count);
			PairItem card = cards[0];
			PairItem twin = cards.First(c => c != card && c.id == card.id);
			PairItem other = cards.First(c => c.id != card.id);
			Sprite cover = game.SpriteLevelCover;
			// A press above the topmost card selects nothing.
			play.Run(Press(JustAbove(cards.OrderBy(c => c.transform.position.y).Last())));
			Assert.Null(game.selectedPairItem1);
			play.Run(Press(card.transform.position));
			play.Run("wait 0.5");
			// Two cards with different ids stay face up in RevealForUser. After 1.5 seconds more,
			// both show the cover again and the game waits for input.
			play.Run(Press(other.transform.position));
			play.Run("wait 0.5");
			Assert.Equal(PairGameState.RevealForUser, game.pairGameState);
			Assert.NotSame(cover, other.sr.sprite);
			play.Run("wait 1.5");
			Assert.Equal(PairGameState.WaitForInput, game.pairGameState);
			Assert.False(card.isOpened || other.isOpened);
			Assert.Same(cover, card.sr.sprite);
			Assert.Same(cover, other.sr.sprite);

			play.Run(Press(card.transform.position));
			play.Run("wait 0.5");
			// Cards with matching ids stay open and show the same face. The level is still
			// unfinished until F2, which ends it for the cheat player.
			play.Run(Press(twin.transform.position));
			play.Run("wait 1.5");
			Assert.True(card.isOpened && twin.isOpened);
			Assert.NotSame(cover, card.sr.sprite);
			Assert.Same(card.sr.sprite, twin.sr.sprite);
			Assert.DoesNotContain("PuzzleButtonContinue", play.Show());
			Assert.Contains("PuzzleButtonContinue", play.Run("key F2", "show"));
		}
	}

	[Fact]
	public void Job15_JigsawCircleTilesTurnByAStepUntilAllAreUpright()
	{
		using (Play play = AtLevel(12))
		{
			// Adding 360 and rounding maps Euler angles such as 269.99 or -90 to whole degrees
			// from 0 to 359.
			Func<Transform, float> turn = t => Mathf.Round(t.eulerAngles.z + 360) % 360;
			List<JigsawCirclePiece> tiles = Objects<JigsawCirclePiece>();
			Assert.Equal(35, tiles.Count);
			JigsawCirclePiece tile = tiles[0];
			int angle = tile.angle;
			Assert.InRange(angle, 1, 3);
			// Each step of angle turns the tile 90 degrees away from upright: angle 1 shows 270
			// and angle 3 shows 90. A press adds one step modulo 4, so angle 3 becomes 0, upright.
			Assert.Equal((360 - 90 * angle) % 360, turn(tile.transform));
			JigsawCirclePiece top = tiles.OrderBy(t => t.transform.position.y).Last();
			int topAngle = top.angle;
			play.Run(Press(JustAbove(top)));
			Assert.Equal(topAngle, top.angle);
			play.Run(Press(tile.transform.position));
			Assert.Equal((angle + 1) % 4, tile.angle);
			Assert.Equal((360 - 90 * (angle + 1)) % 360, turn(tile.transform));
			Assert.DoesNotContain("PuzzleButtonContinue", play.Show());

			foreach (JigsawCirclePiece t in tiles)
			{
				// Presses 4 minus angle times, for example three for angle 1, and not at all for a
				// tile already at 0.
				for (int i = t.angle; i > 0 && i < 4; i++)
				{
					play.Run(Press(t.transform.position));
				}
			}
			Assert.All(tiles, t => Assert.Equal(0, turn(t.transform)));
			Assert.Contains("PuzzleButtonContinue", play.Run("wait 0.1", "show"));
		}
	}

	[Fact]
	public void Job16_UntangleEndsWhenNoRopeCrossesAnother()
	{
		// A crossing-free drawing of the game's twelve nodes and twenty ropes, node by node.
		float[,] free = { { -400, -200 }, { -120, 290 }, { 240, 80 }, { 320, -130 }, { 40, 290 }, { -80, 220 }, { 80, 10 }, { 400, -200 }, { 120, -60 }, { -240, 80 }, { -40, 150 }, { 200, 10 } };
		using (Play play = AtLevel(14))
		{
			UntangleGameManager game = GameObject.Find("GameManagerObject").GetComponent<UntangleGameManager>();
			Vector3 node = game.ButtonArray[0].transform.position;
			// A drag that starts just above node 0 must leave it where it was.
			play.Run(Drag(JustAbove(game.ButtonArray[0].transform), new Vector3(0, -300, 0)));
			Assert.Equal(node, game.ButtonArray[0].transform.position);
			// A press takes the first node created under it: one moved by mistake has a lower ID, and goes to its place later.
			Action<int, Vector3> move = (i, to) =>
			{
				// Up to three drags per node, stopping once it is within 0.5 units of the target.
				for (int tries = 0; tries < 3 && Vector3.Distance(game.ButtonArray[i].transform.position, to) > 0.5f; tries++)
				{
					play.Run(Drag(game.ButtonArray[i].transform.position, to));
				}
				Assert.True(Vector3.Distance(game.ButtonArray[i].transform.position, to) < 0.5f);
			};
			// Node 11 is parked at (-400,290) first, so nodes 10 down to 0 can be placed. With 11
			// parked a rope is still red, and moving it to its own place turns all ropes green and
			// shows Continue.
			move(11, new Vector3(-400, 290, 0));
			for (int i = 10; i >= 0; i--)
			{
				move(i, new Vector3(free[i, 0], free[i, 1], 0));
			}
			play.Run("wait 0.1");
			Assert.Contains(game.RopeArray, r => r.ropecolor == ROPECOLOR.RopeRed);
			Assert.DoesNotContain("PuzzleButtonContinue", play.Show());
			move(11, new Vector3(free[11, 0], free[11, 1], 0));
			Assert.Contains("PuzzleButtonContinue", play.Run("wait 0.1", "show"));
			Assert.All(game.RopeArray, r => Assert.Equal(ROPECOLOR.RopeGreen, r.ropecolor));
		}
	}

	[Fact]
	public void Job17_ChineseCharacterPiecePlacedOnlyOnItsOutline()
	{
		using (Play play = AtLevel(18))
		{
			Dictionary<int, Vector3> outlines = Outlines("ChineseCharacter-level1.txt");
			Jigsaw1ColorPiece missed = DragPiece(play, p => outlines[p.id] + new Vector3(60, 0, 0));
			Assert.True(missed.gameObject.activeSelf);
			Assert.Equal(outlines[missed.id].x + 60, missed.transform.position.x, 1);
			Assert.False(Outline(missed.id).isFilled);

			Jigsaw1ColorPiece placed = DragPiece(play, p => outlines[p.id]);
			Assert.False(placed.gameObject.activeSelf);
			Assert.True(Outline(placed.id).isFilled);
			Assert.False(Outline(placed.id).gameObject.activeSelf);
		}
	}

	[Fact]
	public void Job18_WordDraggedInALineOverAListedWordIsCrossedOut()
	{
		using (Play play = AtLevel(20))
		{
			WordGameManager game = GameObject.Find("GameManagerObject").GetComponent<WordGameManager>();
			// Takes the first word= entry of the level file.
			string word = Regex.Match(File.ReadAllText(Path.Combine(Engine.resourcesPath, "Level", "word-level1.txt")), @"word=(\w+)").Groups[1].Value;
			WordChar first = null, last = null, beforeLast = null;
			for (int x = 0; x < 12 && first == null; x++)
			{
				for (int y = 0; y < 12 && first == null; y++)
				{
					for (int d = 0; d < 9 && first == null; d++)
					{
						// d runs over a 3 by 3 neighbourhood with dx = d % 3 - 1 and dy = d / 3 -
						// 1. So d 5 is (1,0), d 4 is (0,0) and is skipped, and n is the offset of
						// the last letter.
						int dx = d % 3 - 1, dy = d / 3 - 1, n = word.Length - 1;
						if ((dx != 0 || dy != 0) && x + n * dx >= 0 && x + n * dx < 12 && y + n * dy >= 0 && y + n * dy < 12
							&& Enumerable.Range(0, word.Length).All(i => game.MapChar[x + i * dx, y + i * dy].charText == word[i]))
						{
							first = game.MapChar[x, y];
							last = game.MapChar[x + n * dx, y + n * dy];
							beforeLast = game.MapChar[x + (n - 1) * dx, y + (n - 1) * dy];
						}
					}
				}
			}
			Assert.NotNull(first);
			// The list holds words in lower case, so the grid word is lowered to find its entry.
			WordWord listed = game.wordObjectList.Single(w => w.wordText == word.ToLower());

			// A drag starting just above the first letter, and one stopping a letter short, both
			// leave the word alone. Only the full line crosses it out, highlights both ends and
			// deletes no other word.
			play.Run(Drag(JustAbove(first), last.transform.position));
			Assert.False(listed.isDeleted);
			play.Run(Drag(first.transform.position, beforeLast.transform.position));
			Assert.False(listed.isDeleted);
			play.Run(Drag(first.transform.position, last.transform.position));
			Assert.True(listed.isDeleted);
			Assert.True(first.isHighlight && last.isHighlight);
			Assert.Equal(1, game.wordObjectList.Count(w => w.isDeleted));
		}
	}

	[Fact]
	public void Job19_Jigsaw3AndMatch3SkipEndsTheLevelAndContinueGoesOn()
	{
		// Level 6 is a Jigsaw3 game and level 16 a Match3 game. Both hide Skip at first and show
		// it by 30 seconds, and Skip then Continue returns to the map one level on.
		foreach (int level in new[] { 6, 16 })
		{
			using (Play play = AtLevel(level))
			{
				string start = play.Show();
				Assert.Contains(level == 6 ? "scene Jigsaw3" : "scene Match3", start);
				Assert.DoesNotContain("PuzzleButtonSkip", start);
				string done = play.Run("wait 30", "click PuzzleButtonSkip", "show");
				Assert.Contains("PuzzleButtonContinue", done);
				Assert.DoesNotContain("PuzzleButtonSkip", done);
				Assert.Contains("state GameStateMap", play.Run("click PuzzleButtonContinue", "wait 1", "show"));
				Assert.Equal(level + 1, PlayerManager.Instance.currentPlayer.currentLevelID);
			}
		}
	}
}
