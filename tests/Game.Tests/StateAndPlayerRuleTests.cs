/*
 * Tests of the menu rules, run against a game started by Play: a state machine built from a small
 * counting state, a persistent singleton read from another component's Awake before its own,
 * player data saved, switched and deleted through PlayerManager, and text lookup by language. Each
 * test that opens a Play disposes it, so its save directory is removed afterwards.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The rules the menus rest on: the screen state machine, the kept singletons, the players' list and files, the texts by language.</summary>
public class StateAndPlayerRuleTests
{
	/// <summary>
	/// Counts its OnEnter calls so a test can check how often the machine entered it.
	/// </summary>
	class Screen : FSMGameState
	{
		public int entered;

		public Screen(GAMESTATETYPE type)
		{
			stateType = type;
		}

		public override void OnEnter()
		{
			entered++;
		}

		public override void Update()
		{
		}
	}

	[Fact]
	public void StateMachinePushesPopsAndKeepsTheStateOnAnUnknownType()
	{
		FSMGameStateSystem fsm = new FSMGameStateSystem();
		Screen menu = new Screen(GAMESTATETYPE.GameStateMainMenu);
		Screen options = new Screen(GAMESTATETYPE.GameStateOptions);
		fsm.AddState(menu);
		fsm.AddState(options);
		// A second state of a type already added; the later Assert.Same shows the first Options
		// state is the one made current.
		fsm.AddState(new Screen(GAMESTATETYPE.GameStateOptions));

		fsm.PushState();
		fsm.ChangeState(GAMESTATETYPE.GameStateOptions);
		// Map was never added, so this change leaves Options current.
		fsm.ChangeState(GAMESTATETYPE.GameStateMap);
		Assert.Same(options, fsm.CurrentState);
		// After the pop the main menu is current again and has been entered once in all.
		fsm.PopState();
		Assert.Equal(GAMESTATETYPE.GameStateMainMenu, fsm.CurrentStateType);
		Assert.Equal(1, menu.entered);

		fsm.PushState(GAMESTATETYPE.GameStateMap);
		Assert.Throws<InvalidOperationException>(() => fsm.PopState());
		fsm.DeleteState(GAMESTATETYPE.GameStateOptions);
		Assert.Null(fsm.GetState(GAMESTATETYPE.GameStateOptions));
	}

	class Keeper : UnitySingletonPersistent<Keeper>
	{
	}

	class KeeperReader : MonoBehaviour
	{
		public void Awake()
		{
			Assert.NotNull(Keeper.Instance);
		}
	}

	[Fact]
	public void ASingletonReadBeforeItsOwnAwakeStays()
	{
		using (new Play())
		{
			// Made together, as a scene's objects are: the reader's Awake runs first.
			GameObject prefab = Engine.CreatePrefab("TestKeeper");
			prefab.AddComponent<KeeperReader>();
			prefab.AddComponent<Keeper>();
			GameObject made = UnityEngine.Object.Instantiate(prefab);
			Engine.RunFrame(1f / 60f);
			// Keeper.Instance was read in the reader's Awake, before Keeper's own Awake ran, yet
			// it is still the Keeper on the made object.
			Assert.Same(made.GetComponent<Keeper>(), Keeper.Instance);
		}
	}

	[Fact]
	public void PlayerDataIsReadBackWholeAndDeletingTheCurrentPlayerPicksTheFirstLeft()
	{
		using (Play play = Play.WithPlayer("Ann"))
		{
			PlayerData ann = PlayerManager.Instance.currentPlayer;
			ann.currentLevelID = 7;
			ann.maxLevelID = 9;
			// Thirty star digits and ninety cat digits, non-zero at the start, so a partial
			// read-back fails the equality checks below.
			ann.currentStars = "3210" + new string('0', 26);
			ann.currentCats = "1" + new string('0', 89);
			PlayerManager.Instance.SavePlayerData("Ann");
			PlayerManager.Instance.CreateNewPlayer("Bob");
			// Nobody is not in the list, so Bob, the player just created, stays current.
			PlayerManager.Instance.ChangePlayer("Nobody", true);
			Assert.Equal("Bob", PlayerManager.Instance.playerName);

			PlayerManager.Instance.ChangePlayer("Ann", false);
			Assert.Equal(9, PlayerManager.Instance.currentPlayer.maxLevelID);
			Assert.Equal(ann.currentStars, PlayerManager.Instance.currentPlayer.currentStars);
			Assert.Equal(ann.currentCats, PlayerManager.Instance.currentPlayer.currentCats);
			// Loading Ann with false leaves settings.txt naming Bob as current.
			Assert.Contains("currentPlayer = Bob", play.Saved("settings.txt"));

			PlayerManager.Instance.ChangePlayer("Bob", true);
			// Deleting the current player switches to Ann, the first left, with her saved level 7.
			PlayerManager.Instance.DeletePlayer("Bob");
			Assert.Equal("Ann", PlayerManager.Instance.playerName);
			Assert.Equal(7, PlayerManager.Instance.currentPlayer.currentLevelID);
			PlayerManager.Instance.DeletePlayer("Ann");
			// With no players left the name is empty and the user list is empty too.
			Assert.Equal(string.Empty, PlayerManager.Instance.playerName);
			Assert.Empty(ConfigManager.Instance.userList);
		}
	}

	[Fact]
	public void LanguageFallsBackToEnglishAndAnUnknownKeyToItself()
	{
		using (Play play = new Play())
		{
			ConfigManager.Instance.Language = LANGUAGETYPE.german;
			Assert.Equal("Welcome", LanguageManager.Instance.GetValue("bt_mainmenu_welcome"));
			Assert.Equal("no_such_key", LanguageManager.Instance.GetValue("no_such_key"));
		}
	}
}
