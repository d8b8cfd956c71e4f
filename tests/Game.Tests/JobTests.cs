/*
 * Drives the whole game through the Play host's text commands, one test per job. Each test builds
 * a Play, either fresh or already holding a player through WithPlayer. It then sends clicks,
 * typing, key presses, slider moves and timed waits with Run. Each Run that ends in "show" is
 * checked as screen text, and Saved reads the save files back. Some tests also read the singleton
 * managers directly, and tests that build a second Play on the same SaveDir check what survives a
 * restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>One short test for each job of the plan, played through the host's commands from the start.</summary>
public class JobTests
{
	[Fact]
	public void Job01_StartShowsLogosLoadingThenMainMenu()
	{
		using (Play play = new Play())
		{
			Assert.Contains("state GameStateLogo", play.Show());
			// Three seconds in, the loading bar is asserted at 0.4. Another 2.5 seconds, 5.5 in
			// all, reaches the main menu, which still greets no player by name.
			Assert.Contains("LoadingBar fill=0.4", play.Run("wait 3", "show"));
			string menu = play.Run("wait 2.5", "show");
			Assert.Contains("state GameStateMainMenu", menu);
			Assert.Contains("PlayerName \"Welcome\"", menu);
		}
	}

	[Fact]
	public void Job02_NewPlayerOnFirstRunIgnoresBlankAndAnswersTakenName()
	{
		using (Play play = new Play())
		{
			// Seven seconds clear the logos and loading, and with no saved player the new-player
			// screen comes up instead of the menu.
			Assert.Contains("state GameStateNewPlayer", play.Run("wait 7", "show"));
			// A name of spaces only, and then AC/DC, are both refused: the screen stays and the
			// user list stays empty, so neither made a player.
			Assert.Contains("state GameStateNewPlayer", play.Run("type InputField  ", "click ButtonNewPlayerOk", "show"));
			Assert.Contains("state GameStateNewPlayer", play.Run("type InputField AC/DC", "click ButtonNewPlayerOk", "show"));
			Assert.Empty(ConfigManager.Instance.userList);
			// The mode button is clicked before OK, and the save file shows that challenge mode
			// was stored for Ann.
			Assert.Contains("state GameStateMap", play.Run("type InputField Ann", "click ButtonChallengeMode", "click ButtonNewPlayerOk", "show"));
			Assert.Contains("gameMode = challenge", play.Saved("player_Ann.txt"));

			// Going back to the new-player screen through the menus and entering Ann again must
			// raise the duplicate-name message, not make a second Ann.
			play.Run("click ButtonMapMenu", "click ButtonMainMenuChangePlayer", "click ButtonChangePlayerNew", "type InputField Ann", "click ButtonNewPlayerOk");
			Assert.Contains("A player with this name already exists", play.Show());
			Assert.Contains("state GameStateNewPlayer", play.Run("click ButtonMessageOk", "show"));
		}
	}

	[Fact]
	public void Job03_ChangePlayerPicksDeletesAndLimitsToEight()
	{
		using (Play play = Play.WithPlayer("P1"))
		{
			play.Run("click ButtonMapMenu", "click ButtonMainMenuChangePlayer");
			// P1 exists already, so P2 to P8 fill eight slots, and a ninth New press opens a
			// message screen instead.
			for (int i = 2; i <= 8; i++)
			{
				play.Run("click ButtonChangePlayerNew", "type InputField P" + i, "click ButtonNewPlayerOk");
			}
			Assert.Contains("Player8 input=\"P8\"", play.Show());
			Assert.Contains("state GameStateShowMessage", play.Run("click ButtonChangePlayerNew", "show"));
			// Player3 holds P3 after the loop, and deleting it removes both its save file and its
			// line in settings.txt.
			play.Run("click ButtonMessageOk", "click Player3", "click ButtonChangePlayerDelete");
			Assert.False(File.Exists(Path.Combine(play.SaveDir, "player_P3.txt")));
			string menu = play.Run("click ButtonChangePlayerOk", "show");
			Assert.Contains("Welcome, P1", menu);
			Assert.DoesNotContain("player3 = P3", play.Saved("settings.txt"));
		}
	}

	[Fact]
	public void Job04_OptionsAreSavedAndBackReturnsToWhereTheyOpened()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			// Each option is written to settings.txt as it changes, before Back is pressed. The
			// two toggles turn full screen on and the custom cursor off.
			play.Run("click ButtonMapMenu", "click ButtonMainMenuOptions", "slide SliderMusic 0.3", "slide SliderSound 0.5", "click ToggleFullScreen", "click ToggleCustomCursor");
			string settings = play.Saved("settings.txt");
			Assert.Contains("musicVolume = 0.3", settings);
			Assert.Contains("soundVolume = 0.5", settings);
			Assert.Contains("isFullScreen = true", settings);
			Assert.Contains("isCustomCursor = false", settings);
			Assert.Contains("state GameStateMainMenu", play.Run("click ButtonOptionsBack", "show"));

			// Opened from a level's pop menu, Options shows the stored slider value, and Back
			// returns to the pop menu, not the main menu.
			play.Run("click ButtonMainMenuContinue", "click Place1", "wait 1", "click ButtonLevelMenu", "click ButtonPopMenuOptions");
			Assert.Contains("SliderMusic value=0.3", play.Show());
			Assert.Contains("ButtonPopMenuResume", play.Run("click ButtonOptionsBack", "show"));
		}
	}

	[Fact]
	public void Job05_GiftShopBuysWhatCoinsAllow()
	{
		using (Play play = Play.WithPlayer("cheat"))
		{
			play.Run("click ButtonMapMenu", "click ButtonMainMenuGiftShop");
			// The newline stops ButtonBuy10 to ButtonBuy15 from matching, so this checks that gift
			// 1 alone has no buy button while there are no coins.
			Assert.DoesNotContain("ButtonBuy1\n", play.Show());
			// F6 gives the cheat player 5000 coins. Buying gift 3 leaves 4300, so it cost 700, and
			// the third digit of currentGifts turns to 1.
			Assert.Contains("TextCoins \"5000\"", play.Run("key F6", "show"));
			string shop = play.Run("click ButtonBuy3", "show");
			Assert.Contains("TextCoins \"4300\"", shop);
			Assert.Contains("Gift3", shop);
			// At 4300 coins no ButtonBuy14 is shown. A second F6 brings ButtonBuy15 up, and it is
			// gone again once gift 14 is bought; F7 then sets the coins to 0.
			Assert.DoesNotContain("ButtonBuy14", shop);
			Assert.Contains("currentGifts = 001000000000000", play.Saved("player_cheat.txt"));
			Assert.Contains("ButtonBuy15", play.Run("key F6", "show"));
			Assert.DoesNotContain("ButtonBuy15", play.Run("click ButtonBuy14", "show"));
			Assert.Contains("TextCoins \"0\"", play.Run("key F7", "show"));
			Assert.Contains("state GameStateMainMenu", play.Run("click ButtonGiftShopBack", "show"));
		}
	}

	[Fact]
	public void Job06_QuitAsksFirst()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			// Quit asks first. Cancel stays at the main menu, and only Confirm OK stops the game,
			// read through Running.
			play.Run("click ButtonMapMenu", "click ButtonMainMenuQuit");
			Assert.Contains("Do you really want to quit", play.Show());
			Assert.Contains("state GameStateMainMenu", play.Run("click ButtonConfirmCancel", "show"));
			play.Run("click ButtonMainMenuQuit", "click ButtonConfirmOk");
			Assert.False(play.Running);
		}
	}

	[Fact]
	public void Job07_MapShowsUnlockedPlacesAndOpensTheirLevel()
	{
		using (Play play = Play.WithPlayer("cheat"))
		{
			string map = play.Show();
			Assert.Contains("Place1", map);
			Assert.DoesNotContain("Place2", map);
			// The cheat player's map starts with only Place1, and F5 opens places up to Place30.
			// Place2 then loads level ID 3, a hidden-object scene, after one second.
			Assert.Contains("Place30", play.Run("key F5", "show"));
			play.Run("click Place2", "wait 1");
			Assert.Equal(3, PlayerManager.Instance.currentPlayer.currentLevelID);
			Assert.Contains("state GameStatePlayLevel, scene HiddenLevel", play.Show());
		}
	}

	[Fact]
	public void Job08_ContinueOpensTheMapOrTheLevelUnderWay()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			Assert.Contains("state GameStateMap", play.Run("click ButtonMapMenu", "click ButtonMainMenuContinue", "show"));
			// With no level under way, Continue opens the map. Setting level ID 4 at progress 0
			// makes Continue load the Jigsaw1 scene instead.
			PlayerManager.Instance.currentPlayer.currentLevelID = 4;
			PlayerManager.Instance.currentPlayer.currentProgress = 0;
			Assert.Contains("scene Jigsaw1", play.Run("click ButtonMapMenu", "click ButtonMainMenuContinue", "wait 1", "show"));
		}
	}

	[Fact]
	public void Job20_PlayersAndSettingsAreKeptAcrossRuns()
	{
		string dir;
		using (Play play = Play.WithPlayer("Ann"))
		{
			dir = play.SaveDir;
			play.Run("click ButtonMapMenu", "click ButtonMainMenuOptions", "slide SliderAmbience 0.2", "click ButtonOptionsBack");
			// Coins set directly are saved by hand here, while the ambience slider was already
			// saved by the options screen.
			PlayerManager.Instance.currentPlayer.totalCoins = 1234;
			PlayerManager.Instance.SavePlayerData("Ann");

			// A second Play on the same folder acts as a restart. After seven seconds it greets
			// Ann without the new-player screen and has her coins and ambience volume back.
			using (Play again = new Play(dir))
			{
				string menu = again.Run("wait 7", "show");
				Assert.Contains("Welcome, Ann", menu);
				Assert.DoesNotContain("NewPlayerBackground", menu);
				Assert.Equal(1234, PlayerManager.Instance.currentPlayer.totalCoins);
				Assert.Contains("SliderAmbience value=0.2", again.Run("click ButtonMainMenuOptions", "show"));
			}
		}
	}

	[Fact]
	public void Job21_SoundFollowsTheVolumesAndTheLevel()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			Assert.True(SoundManager.Instance.musicTitle.isPlaying);
			// Title music plays on the map. The music slider sets that source's volume, and the
			// sound slider sets the global listener volume.
			play.Run("click ButtonMapMenu", "click ButtonMainMenuOptions", "slide SliderMusic 0.4", "slide SliderSound 0.6");
			Assert.Equal(0.4f, SoundManager.Instance.musicTitle.volume, 3);
			Assert.Equal(0.6f, AudioListener.volume, 3);
			// Inside a level the ambience source plays, and going back to the main menu brings the
			// title music back within two seconds.
			play.Run("click ButtonOptionsBack", "click ButtonMainMenuContinue", "click Place1", "wait 0.5");
			Assert.True(SoundManager.Instance.ambience.isPlaying);
			play.Run("click ButtonLevelMenu", "click ButtonPopMenuMainmenu", "wait 2");
			Assert.True(SoundManager.Instance.musicTitle.isPlaying);
		}
	}

	[Fact]
	public void Job22_TextsAndModeButtonsFollowTheLanguage()
	{
		using (Play play = new Play())
		{
			File.WriteAllText(Path.Combine(play.SaveDir, "settings.txt"), "language = german\n");
			using (Play german = new Play(play.SaveDir))
			{
				string screen = german.Run("wait 7", "show");
				Assert.Contains("EnterName \"Enter your name\"", screen);
				Sprite light = Resources.Load<Sprite>("newplayer_mode_light");
				UnityEngine.UI.Image challenge = GameObject.Find("ButtonChallengeMode").GetComponent<UnityEngine.UI.Image>();
				Assert.NotNull(light);
				// The challenge-mode button shows the grey sprite until it is clicked and the
				// light one afterwards, checked by reference against the loaded sprites.
				Assert.Same(Resources.Load<Sprite>("newplayer_mode_grey"), challenge.sprite);
				german.Run("click ButtonChallengeMode");
				Assert.Same(light, challenge.sprite);
			}
		}
	}

	[Fact]
	public void Job23_HoverTintsAButtonAndTheCanvasIsKeptOnce()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			// Hovering a button tints its image away from white, and hovering another button
			// restores white.
			play.Run("click ButtonMapMenu", "hover ButtonMainMenuOptions");
			UnityEngine.UI.Image image = GameObject.Find("ButtonMainMenuOptions").GetComponent<UnityEngine.UI.Image>();
			Assert.NotEqual(Color.white, image.color);
			play.Run("hover ButtonMainMenuQuit");
			Assert.Equal(Color.white, image.color);
			// After a trip into a level and back to the main menu, exactly one object carries the
			// UI canvas tag.
			play.Run("click ButtonMainMenuContinue", "click Place1", "wait 1", "click ButtonLevelMenu", "click ButtonPopMenuMainmenu", "wait 1");
			Assert.Single(GameObject.FindGameObjectsWithTag("TagUICanvas"));
		}
	}
}
