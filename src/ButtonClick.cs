/*
 * Routes every click on a UI button to a handler, chosen by the exact name of the GameObject this
 * component sits on, so one script serves the menus, dialogs, level panels and gift shop. Start
 * subscribes OnClick to the Button, loads two mode sprites from Resources, and caches the manager
 * components found on "GameManagerObject". Handlers that call into a level's manager usually run
 * LinkManagerObject again first, so the references match whatever GameManagerObject exists at
 * click time. Most handlers only change the StateManager state or toggle UIManager dialogs. A
 * UIFROM value stored with SetUIFrom records which screen opened a shared dialog, so that dialog's
 * back or OK button can return there. Level progress, coins and gifts live on
 * PlayerManager.Instance.currentPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonClick : MonoBehaviour
{
	/// <summary>
	/// Each of these is null unless GameManagerObject carries that component. The hint and skip
	/// handlers test them in a fixed order and call the first one that is not null.
	/// </summary>
	private MainLevelManager mainLevelManager;
	private DifferManager differManager;
	private Jigsaw1GameManager jigsaw1Manager;
	private Jigsaw3GameManager jigsaw3Manager;
	private JigsawCircleGameManager jigsawCircleManager;
	private GameManager match3Manager;
	private PairGameManager pairManager;
	private UntangleGameManager untangleManager;
	private WordGameManager wordManager;
	private PaperCutManager paperCutManager;
	private ChineseCharacterGameManager chineseCharacterManager;

	/// <summary>
	/// Loaded in Start. The mode buttons use these instead of the UIManager sprites whenever the
	/// language is not simplified Chinese.
	/// </summary>
	private Sprite modeButtonGrey;
	private Sprite modeButtonLight;
	
	// Use this for initialization
	void Start ()
	{
		// OnClick is the only entry point, so the object must carry a Button. The handlers below
		// are public and can also be called directly, as ClickButtonNewPlayerOk does with
		// ClickButtonMainMenuContinue.
		GetComponent<Button>().onClick.AddListener(OnClick);
		modeButtonGrey = Resources.Load<Sprite>("newplayer_mode_grey");
		modeButtonLight = Resources.Load<Sprite>("newplayer_mode_light");
		
		LinkManagerObject();
	}

	/// <summary>
	/// Clears every reference before the lookup, so a reference from an earlier call cannot survive
	/// once the object is gone. If no GameManagerObject exists, all of them stay null. Missing
	/// components come back as null from GetComponent.
	/// </summary>
	public void LinkManagerObject()
	{
		mainLevelManager = null;
		differManager = null;
		jigsaw1Manager = null;
		jigsaw3Manager = null;
		jigsawCircleManager = null;
		match3Manager = null;
		pairManager = null;
		untangleManager = null;
		wordManager = null;
		paperCutManager = null;
		chineseCharacterManager = null;

		GameObject managerObject = GameObject.Find("GameManagerObject");
		if (managerObject != null)
		{
			mainLevelManager = managerObject.GetComponent<MainLevelManager>();
			differManager = managerObject.GetComponent<DifferManager>();
			jigsaw1Manager = managerObject.GetComponent<Jigsaw1GameManager>();
			jigsaw3Manager = managerObject.GetComponent<Jigsaw3GameManager>();
			jigsawCircleManager = managerObject.GetComponent<JigsawCircleGameManager>();
			match3Manager = managerObject.GetComponent<GameManager>();
			pairManager = managerObject.GetComponent<PairGameManager>();
			untangleManager = managerObject.GetComponent<UntangleGameManager>();
			wordManager = managerObject.GetComponent<WordGameManager>();
			paperCutManager = managerObject.GetComponent<PaperCutManager>();
			chineseCharacterManager = managerObject.GetComponent<ChineseCharacterGameManager>();
		}
	}
	
	public void OnClick()
	{
		// In-level buttons (shop, menu, hints, Sub2 to Sub4, level-complete OK) do nothing unless
		// the state is GameStatePlayLevel. For example, clicking ButtonLevelHint while the state
		// is GameStateGiftShop returns here, before any sound plays.
		if (StateManager.Instance.GetGameStateSystem().CurrentStateType != GAMESTATETYPE.GameStatePlayLevel &&
		    (gameObject.name == "ButtonLevelGiftShop"
		     || gameObject.name == "ButtonLevelMenu"
		     || gameObject.name == "ButtonLevelHint"
		     || gameObject.name == "ButtonLevelSuperHint"
		     || gameObject.name == "ButtonSub2"
		     || gameObject.name == "ButtonSub3"
		     || gameObject.name == "ButtonSub4"
		     || gameObject.name == "ButtonLevelCompleteOk"))
		{
			return;
		}
		
		
		// The hint and Sub buttons get no generic click sound here. Every other name gets one,
		// including names that match no branch below.
		if(gameObject.name != "DifferButtonHint"
		   && gameObject.name != "ButtonLevelSuperHint"
		   && gameObject.name != "ButtonLevelHint"
		   && gameObject.name != "ButtonSub2"
		   && gameObject.name != "ButtonSub3"
		   && gameObject.name != "ButtonSub4")
		{
			SoundManager.Instance.PlayButtonClick();
		}
		
		// Dispatch compares the object name exactly. An object whose name is not listed plays only
		// the click sound, so renaming a button in a scene detaches it from its handler without
		// any error.
		if(gameObject.name == "ButtonMainMenuChangePlayer")
		{
			ClickButtonChangePlayer();
		}
		else if(gameObject.name == "ButtonChangePlayerOk")
		{
			ClickButtonChangePlayerOk();
		}
		else if(gameObject.name == "ButtonChangePlayerNew")
		{
			ClickButtonChangePlayerNew();
		}
		else if(gameObject.name == "ButtonChangePlayerDelete")
		{
			ClickButtonChangePlayerDelete();
		}
		else if(gameObject.name == "ButtonMainMenuOptions")
		{
			ClickButtonMainMenuOptions();
		}
		else if(gameObject.name == "ButtonOptionsBack")
		{
			ClickButtonOptionsBack();
		}
		else if(gameObject.name == "ButtonCasualMode")
		{
			ClickButtonCasualMode();
		}
		else if(gameObject.name == "ButtonChallengeMode")
		{
			ClickButtonChallengeMode();
		}
		else if(gameObject.name == "ButtonNewPlayerOk")
		{
			ClickButtonNewPlayerOk();
		}
		else if(gameObject.name == "ButtonMainMenuGiftShop")
		{
			ClickButtonMainMenuGiftShop();
		}
		else if(gameObject.name == "ButtonGiftShopBack")
		{
			ClickButtonGiftShopBack();
		}
		else if(gameObject.name == "ButtonMainMenuQuit")
		{
			ClickButtonMainMenuQuit();
		}
		else if(gameObject.name == "ButtonConfirmCancel")
		{
			ClickButtonConfirmCancel();
		}
		else if(gameObject.name == "ButtonConfirmOk")
		{
			ClickButtonConfirmOk();
		}
		else if(gameObject.name == "ButtonMessageOk")
		{
			ClickButtonMessageOk();
		}
		else if(gameObject.name == "ButtonTutorialOk")
		{
			ClickButtonTutorialOk();
		}
		else if(gameObject.name == "ButtonMainMenuContinue")
		{
			ClickButtonMainMenuContinue();
		}
		else if(gameObject.name == "ButtonLevelCompleteOk")
		{
			ClickButtonLevelCompleteOk();
		}
		else if(gameObject.name == "ButtonThankYouOk")
		{
			ClickButtonThankYouOk();
		}
		else if(gameObject.name == "DifferButtonHint")
		{
			ClickDifferButtonHint();
		}
		else if(gameObject.name == "DifferButtonSkip")
		{
			ClickDifferButtonSkip();
		}
		else if(gameObject.name == "DifferButtonContinue")
		{
			ClickDifferButtonContinue();
		}
		else if(gameObject.name == "DifferButtonMenu")
		{
			ClickDifferButtonMenu();
		}
		else if(gameObject.name == "PuzzleButtonSkip")
		{
			ClickPuzzleButtonSkip();
		}
		else if(gameObject.name == "PuzzleButtonContinue")
		{
			ClickPuzzleButtonContinue();
		}
		else if(gameObject.name == "PuzzleButtonMenu")
		{
			ClickPuzzleButtonMenu();
		}
		else if(gameObject.name == "ButtonPopMenuResume")
		{
			ClickPopMenuResume();
		}
		else if(gameObject.name == "ButtonPopMenuOptions")
		{
			ClickPopMenuOptions();
		}
		else if(gameObject.name == "ButtonPopMenuMainmenu")
		{
			ClickPopMenuMainmenu();
		}
		else if(gameObject.name == "ButtonMapMenu")
		{
			ClickButtonMapMenu();
		}
		else if(gameObject.name == "ButtonLevelSuperHint")
		{
			ClickButtonLevelSuperHint();
		}
		else if(gameObject.name == "ButtonLevelHint")
		{
			ClickButtonLevelHint();
		}
		else if(gameObject.name == "ButtonLevelMenu")
		{
			ClickButtonLevelMenu();
		}
		else if(gameObject.name == "ButtonLevelGiftShop")
		{
			ClickButtonLevelGiftShop();
		}
		else if(gameObject.name == "ButtonSub2")
		{
			// Passes the name without its "Button" prefix, for example "Sub2" for ButtonSub2.
			ClickButtonSub("Sub2");
		}
		else if(gameObject.name == "ButtonSub3")
		{
			ClickButtonSub("Sub3");
		}
		else if(gameObject.name == "ButtonSub4")
		{
			ClickButtonSub("Sub4");
		}
		else if(gameObject.name == "ButtonBuy1")
		{
			// The number in the name is the gift ID, from 1 to 15. ClickButtonBuy uses it as a
			// priceDict key and as a one-based index into currentGifts.
			ClickButtonBuy(1);
		}
		else if(gameObject.name == "ButtonBuy2")
		{
			ClickButtonBuy(2);
		}
		else if(gameObject.name == "ButtonBuy3")
		{
			ClickButtonBuy(3);
		}
		else if(gameObject.name == "ButtonBuy4")
		{
			ClickButtonBuy(4);
		}
		else if(gameObject.name == "ButtonBuy5")
		{
			ClickButtonBuy(5);
		}
		else if(gameObject.name == "ButtonBuy6")
		{
			ClickButtonBuy(6);
		}
		else if(gameObject.name == "ButtonBuy7")
		{
			ClickButtonBuy(7);
		}
		else if(gameObject.name == "ButtonBuy8")
		{
			ClickButtonBuy(8);
		}
		else if(gameObject.name == "ButtonBuy9")
		{
			ClickButtonBuy(9);
		}
		else if(gameObject.name == "ButtonBuy10")
		{
			ClickButtonBuy(10);
		}
		else if(gameObject.name == "ButtonBuy11")
		{
			ClickButtonBuy(11);
		}
		else if(gameObject.name == "ButtonBuy12")
		{
			ClickButtonBuy(12);
		}
		else if(gameObject.name == "ButtonBuy13")
		{
			ClickButtonBuy(13);
		}
		else if(gameObject.name == "ButtonBuy14")
		{
			ClickButtonBuy(14);
		}
		else if(gameObject.name == "ButtonBuy15")
		{
			ClickButtonBuy(15);
		}
	}

	public void ClickButtonChangePlayer()
	{
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateChangePlayer);
	}

	public void ClickButtonChangePlayerOk()
	{
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
	}

	public void ClickButtonChangePlayerNew()
	{
		// At 8 or more players a message is shown instead. messageFrom "ChangePlayer" makes
		// ClickButtonMessageOk return to the change-player screen.
		if (ConfigManager.Instance.userList.Count >= 8)
		{
			UIManager.Instance.messageFrom = "ChangePlayer";
			UIManager.Instance.messageText = LanguageManager.Instance.GetValue("message_player_number");
							
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateShowMessage);
		}
		else
		{
			// Records the opener, so ClickButtonNewPlayerOk returns to the change-player list
			// after a player is created.
			UIManager.Instance.SetUIFrom("DialogNewPlayerFrom", UIFROM.DialogNewPlayerFrom_ChangePlayer);
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateNewPlayer);	
		}
	}

	public void ClickButtonChangePlayerDelete()
	{
		// Deletes whichever player is current by playerName, then refreshes the list so it no
		// longer shows that name.
		PlayerManager.Instance.DeletePlayer(PlayerManager.Instance.playerName);
						
		UIManager.Instance.RefreshPlayerListbox();
	}
	
	public void ClickButtonMainMenuOptions()
	{
		UIManager.Instance.SetUIFrom("DialogOptionsFrom", UIFROM.DialogOptionsFrom_MainMenu);
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateOptions);
	}

	public void ClickButtonOptionsBack()
	{
		// Back returns to whichever screen opened Options. From the main menu it changes state.
		// From the pop menu it only swaps the two dialogs and leaves the state as it is. Any other
		// opener value does nothing.
		if (UIManager.Instance.GetUIFrom("DialogOptionsFrom") == UIFROM.DialogOptionsFrom_MainMenu)
		{
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
		}
		else if(UIManager.Instance.GetUIFrom("DialogOptionsFrom") == UIFROM.DialogOptionsFrom_PopMenu)
		{
			UIManager.Instance.dialogOptions.SetActive(false);
			UIManager.Instance.dialogPopMenu.SetActive(true);
		}
	}

	public void ClickButtonCasualMode()
	{
		// The buttons are found by child name under dialogNewPlayer. The UIManager sprites are set
		// first and then overwritten by the Resources sprites for any language other than
		// schinese.
		Image buttonCasualMode = UIManager.Instance.dialogNewPlayer.transform.Find("ButtonCasualMode").GetComponent<Image>();
		Image buttonChallengeMode = UIManager.Instance.dialogNewPlayer.transform.Find("ButtonChallengeMode").GetComponent<Image>();

		buttonCasualMode.sprite = UIManager.Instance.spriteCasualLight;
		buttonChallengeMode.sprite = UIManager.Instance.spriteChallengeGray;
		
		if (ConfigManager.Instance.Language != LANGUAGETYPE.schinese)
		{
			buttonCasualMode.sprite = modeButtonLight;
			buttonChallengeMode.sprite = modeButtonGrey;
		}

		// The mode string is only held here. ClickButtonNewPlayerOk copies it onto the new player.
		UIManager.Instance.selectedGameMode = "casual";
	}

	public void ClickButtonChallengeMode()
	{
		// Mirrors ClickButtonCasualMode with the highlighted and greyed sprites swapped.
		Image buttonCasualMode = UIManager.Instance.dialogNewPlayer.transform.Find("ButtonCasualMode").GetComponent<Image>();
		Image buttonChallengeMode = UIManager.Instance.dialogNewPlayer.transform.Find("ButtonChallengeMode").GetComponent<Image>();

		buttonCasualMode.sprite = UIManager.Instance.spriteCasualGray;
		buttonChallengeMode.sprite = UIManager.Instance.spriteChallengeLight;
		
		if (ConfigManager.Instance.Language != LANGUAGETYPE.schinese)
		{
			buttonCasualMode.sprite = modeButtonGrey;
			buttonChallengeMode.sprite = modeButtonLight;
		}

		
		
		UIManager.Instance.selectedGameMode = "challenge";
	}

	public void ClickButtonNewPlayerOk()
	{
		// The field text is trimmed separately for each check and for creation, so a name with
		// surrounding spaces is stored trimmed.
		InputField inputField = UIManager.Instance.dialogNewPlayer.transform.Find("InputField").GetComponent<InputField>();

		// A blank or whitespace-only name, or one that a file name cannot hold, is silently
		// ignored; names are trimmed before the duplicate check and creation.
		if (inputField.text.Trim() == string.Empty || inputField.text.Trim().IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
		{
			return;
		}
		else if (ConfigManager.Instance.userList.Contains(inputField.text.Trim()))
		{
			// messageFrom "NewPlayer" makes ClickButtonMessageOk reopen the new-player dialog, so
			// the player can type a different name.
			UIManager.Instance.messageText = LanguageManager.Instance.GetValue("message_player_exist");
			UIManager.Instance.messageFrom = "NewPlayer";								
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateShowMessage);
		}
		else
		{
			// The mode is set after creation and before the save, so the saved data holds the
			// chosen mode. The save uses the current playerName.
			PlayerManager.Instance.CreateNewPlayer(inputField.text.Trim());
			PlayerManager.Instance.currentPlayer.gameMode = UIManager.Instance.selectedGameMode;
			PlayerManager.Instance.SavePlayerData(PlayerManager.Instance.playerName);
							
			// After creation, control returns to the opener: the change-player list, or straight
			// into play through the same path as Continue when the dialog was opened for the first
			// level. Any other opener value leaves the state unchanged.
			if(UIManager.Instance.GetUIFrom("DialogNewPlayerFrom") == UIFROM.DialogNewPlayerFrom_ChangePlayer)
			{
				StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateChangePlayer);					
			}
			else if(UIManager.Instance.GetUIFrom("DialogNewPlayerFrom") == UIFROM.DialogNewPlayerFrom_FirstLevel)
			{
				ClickButtonMainMenuContinue();
			}
		}
	}

	public void ClickButtonMainMenuGiftShop()
	{
		UIManager.Instance.SetUIFrom("DialogGiftShopFrom", UIFROM.DialogGiftShopFrom_MainMenu);
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateGiftShop);
	}

	public void ClickButtonGiftShopBack()
	{
		if(UIManager.Instance.GetUIFrom("DialogGiftShopFrom") == UIFROM.DialogGiftShopFrom_MainMenu)
		{
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
		}
		else if(UIManager.Instance.GetUIFrom("DialogGiftShopFrom") == UIFROM.DialogGiftShopFrom_MainLevel)
		{
			LevelManager.Instance.bPaused = false;
			UIManager.Instance.dialogGift.SetActive(false);
			UIManager.Instance.dialogMainLevelPanel.SetActive(true);
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStatePlayLevel);
		}
	}

	public void ClickButtonMainMenuQuit()
	{
		// The confirm dialog is shared. Its source is recorded as Quit, and both confirm buttons
		// act only for that source.
		UIManager.Instance.SetUIFrom("DialogConfirmFrom", UIFROM.DialogConfirmFrom_Quit);
		UIManager.Instance.strConfirmText = LanguageManager.Instance.GetValue("confirm_message_quit");
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateConfirm);
	}

	public void ClickButtonConfirmCancel()
	{
		if (UIManager.Instance.GetUIFrom("DialogConfirmFrom") == UIFROM.DialogConfirmFrom_Quit)
		{
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
		}
	}

	public void ClickButtonConfirmOk()
	{
		if (UIManager.Instance.GetUIFrom("DialogConfirmFrom") == UIFROM.DialogConfirmFrom_Quit)
		{
			Application.Quit();
		}
	}

	public void ClickButtonMessageOk()
	{
		// These are three separate checks, not an else chain. The values come from the handlers
		// above ("NewPlayer", "ChangePlayer"), and "Exit" quits the application.
		if(UIManager.Instance.messageFrom == "NewPlayer")
		{
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateNewPlayer);
		}
		
		if(UIManager.Instance.messageFrom == "ChangePlayer")
		{
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateChangePlayer);
		}
		
		if(UIManager.Instance.messageFrom == "Exit")
		{
			Application.Quit();
		}
	}
	
	public void ClickButtonTutorialOk()
	{
		// Unpauses and hides the tutorial, then relinks because the tutorial belongs to the
		// current level scene's manager. Tutorial numbers 1 to 3 are deactivated, any other number
		// is ignored, and play resumes in every case.
		LevelManager.Instance.bPaused = false;
		UIManager.Instance.dialogTutorial.SetActive(false);
		LinkManagerObject();
		if(mainLevelManager != null)
		{
			if(mainLevelManager.GetTutorialNumber() == 1)
			{
				mainLevelManager.DeactiveTutorial1();
			}
			else if(mainLevelManager.GetTutorialNumber() == 2)
			{
				mainLevelManager.DeactiveTutorial2();
			}
			else if(mainLevelManager.GetTutorialNumber() == 3)
			{
				mainLevelManager.DeactiveTutorial3();
			}
			else
			{
				// do nothing
			}
		}
		
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStatePlayLevel);
	}

	public void ClickButtonMainMenuContinue()
	{
		// Progress 1 means the player is between levels and sees the map. Otherwise the state
		// changes before the scene load. Odd IDs load HiddenLevel, and even IDs go to
		// LoadPuzzleLevel: level 7 loads HiddenLevel, level 8 loads PaperCut.
		if (PlayerManager.Instance.currentPlayer.currentProgress == 1)
		{
			// map
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMap);
		}
		else
		{
			// play level
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStatePlayLevel);
			UIManager.Instance.dialogMainMenu.SetActive(false);
			int currentLevelID = PlayerManager.Instance.currentPlayer.currentLevelID;
			
			if(currentLevelID % 2 == 1)
			{
				SceneManager.LoadScene("HiddenLevel");
			}
			else
			{
				// puzzle
				LoadPuzzleLevel(currentLevelID);
			}
		}
	}

	public void ClickButtonLevelCompleteOk()
	{
		UIManager.Instance.dialogLevelComplete.SetActive(false);
		// Advances to the next level before the bounds check, so finishing the last level briefly
		// gives an ID one past the count.
		PlayerManager.Instance.currentPlayer.currentLevelID++;

		SoundManager.Instance.StopAllAmbience();
		
		// Past the last level the ID is clamped back, progress is set to 1, and the thank-you
		// screen is shown over Main. For example, if GetLevelCount returns 60, finishing level 60
		// gives 61, which is clamped to 60.
		if (PlayerManager.Instance.currentPlayer.currentLevelID > ConfigManager.Instance.GetLevelCount())
		{
			PlayerManager.Instance.currentPlayer.currentLevelID = ConfigManager.Instance.GetLevelCount();
			PlayerManager.Instance.currentPlayer.currentProgress = 1;
			PlayerManager.Instance.SavePlayerData(PlayerManager.Instance.playerName);
			SceneManager.LoadScene("Main");						
			StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateThankYou);
		}
		else
		{
			// maxLevelID only grows, so it keeps the highest level reached.
			if (PlayerManager.Instance.currentPlayer.maxLevelID < PlayerManager.Instance.currentPlayer.currentLevelID)
			{
				PlayerManager.Instance.currentPlayer.maxLevelID = PlayerManager.Instance.currentPlayer.currentLevelID;
			}

			int currentLevelID = PlayerManager.Instance.currentPlayer.currentLevelID;
			// An odd next level sends the player to the map in Main with progress 1. An even one
			// sets progress 0 and loads its puzzle scene directly. Finishing level 5 gives 6,
			// which loads Jigsaw3. Finishing level 6 gives 7, which opens the map.
			if(currentLevelID % 2 == 1)
			{
				PlayerManager.Instance.currentPlayer.currentProgress = 1;
				SceneManager.LoadScene("Main");
				StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMap);
			}
			else
			{
				PlayerManager.Instance.currentPlayer.currentProgress = 0;
				
				LoadPuzzleLevel(currentLevelID);
			}
			
			// SceneManager.LoadScene does not complete until the next frame, so this save still
			// runs in the current call after either branch.
			PlayerManager.Instance.SavePlayerData(PlayerManager.Instance.playerName);
		}		
	}

	/// <summary>
	/// Each puzzle scene repeats every 20 IDs: Differ at 2, 22 and 42, then Jigsaw1, Jigsaw3,
	/// PaperCut, Pair, JigsawCircle, Untangle, Match3, ChineseCharacter and Word in steps of 2.
	/// Level 0, odd IDs and any ID not listed load nothing.
	/// </summary>
	public void LoadPuzzleLevel(int currentLevelID)
	{
		if (currentLevelID == 0)
		{
		}
		else if (currentLevelID == 2 || currentLevelID == 22 || currentLevelID == 42)
		{
			SceneManager.LoadScene("Differ");
		}
		else if (currentLevelID == 4 || currentLevelID == 24 || currentLevelID == 44)
		{
			SceneManager.LoadScene("Jigsaw1");
		}
		else if (currentLevelID == 6 || currentLevelID == 26 || currentLevelID == 46)
		{
			SceneManager.LoadScene("Jigsaw3");
		}
		else if (currentLevelID == 8 || currentLevelID == 28 || currentLevelID == 48)
		{
			SceneManager.LoadScene("PaperCut");
		}
		else if (currentLevelID == 10 || currentLevelID == 30 || currentLevelID == 50)
		{
			SceneManager.LoadScene("Pair");
		}
		else if (currentLevelID == 12 || currentLevelID == 32 || currentLevelID == 52)
		{
			SceneManager.LoadScene("JigsawCircle");
		}
		else if (currentLevelID == 14 || currentLevelID == 34 || currentLevelID == 54)
		{
			SceneManager.LoadScene("Untangle");
		}
		else if (currentLevelID == 16 || currentLevelID == 36 || currentLevelID == 56)
		{
			SceneManager.LoadScene("Match3");
		}
		else if (currentLevelID == 18 || currentLevelID == 38 || currentLevelID == 58)
		{
			SceneManager.LoadScene("ChineseCharacter");
		}
		else if (currentLevelID == 20 || currentLevelID == 40 || currentLevelID == 60)
		{
			SceneManager.LoadScene("Word");
		}
		else
		{
		}
	}

	public void ClickButtonThankYouOk()
	{			
		// Progress 1 makes the next Continue open the map. The change is not saved here.
		PlayerManager.Instance.currentPlayer.currentProgress = 1;
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
	}

	public void ClickDifferButtonHint()
	{
		// Relinks first. The Differ manager takes priority, and PaperCut is used only when no
		// DifferManager is present. The button's position is treated as a screen point and
		// converted to world space with the main camera.
		LinkManagerObject();
		if(differManager != null)
		{
			differManager.ButtonHintClicked(Camera.main.ScreenToWorldPoint(transform.position));
		}
		else if(paperCutManager != null)
		{
			paperCutManager.ButtonHintClicked(Camera.main.ScreenToWorldPoint(transform.position));
		}
	}

	public void ClickDifferButtonSkip()
	{
		// Uses the same priority as the hint button: Differ first, then PaperCut. If neither
		// manager is present, nothing happens.
		LinkManagerObject();
		if(differManager != null)
		{
			differManager.ButtonSkipClicked();
		}
		else if(paperCutManager != null)
		{
			paperCutManager.ButtonSkipClicked();
		}
	}

	public void ClickDifferButtonContinue()
	{
		// Hides the Differ panel, then runs the full level-complete path: advance, save and load
		// the next scene.
		UIManager.Instance.dialogDifferLevelPanel.SetActive(false);
		ClickButtonLevelCompleteOk();
	}

	public void ClickDifferButtonMenu()
	{
		// Pauses and records Differ as the pop menu's opener, so Resume restores the Differ panel.
		// The game state is not changed.
		LevelManager.Instance.bPaused = true;
		UIManager.Instance.dialogDifferLevelPanel.SetActive(false);
		UIManager.Instance.SetUIFrom("DialogPopMenuFrom", UIFROM.DialogPopMenuFrom_Differ);
		UIManager.Instance.dialogPopMenu.SetActive(true);
	}

	public void ClickPuzzleButtonSkip()
	{
		// Relinks, then sends the skip to the first manager found, in the listed order. PaperCut
		// is reached here only when none of the earlier managers is present.
		LinkManagerObject();
		if(jigsaw1Manager != null)
		{
			jigsaw1Manager.ButtonSkipClicked();
		}
		else if(jigsaw3Manager != null)
		{
			jigsaw3Manager.ButtonSkipClicked();
		}
		else if(jigsawCircleManager != null)
		{
			jigsawCircleManager.ButtonSkipClicked();
		}
		else if(match3Manager != null)
		{
			match3Manager.ButtonSkipClicked();
		}
		else if(pairManager != null)
		{
			pairManager.ButtonSkipClicked();
		}
		else if(untangleManager != null)
		{
			untangleManager.ButtonSkipClicked();
		}
		else if(wordManager != null)
		{
			wordManager.ButtonSkipClicked();
		}
		else if(paperCutManager != null)
		{
			paperCutManager.ButtonSkipClicked();
		}
		else if(chineseCharacterManager != null)
		{
			chineseCharacterManager.ButtonSkipClicked();
		}
	}

	public void ClickPuzzleButtonContinue()
	{
		// Hides both level panels, so Continue works whichever panel was showing, then runs the
		// level-complete path.
		UIManager.Instance.dialogDifferLevelPanel.SetActive(false);
		UIManager.Instance.dialogPuzzleLevelPanel.SetActive(false);
		ClickButtonLevelCompleteOk();
	}

	public void ClickPuzzleButtonMenu()
	{
		LevelManager.Instance.bPaused = true;
		UIManager.Instance.dialogPuzzleLevelPanel.SetActive(false);
		UIManager.Instance.SetUIFrom("DialogPopMenuFrom", UIFROM.DialogPopMenuFrom_Puzzle);
		UIManager.Instance.dialogPopMenu.SetActive(true);
	}

	public void ClickPopMenuResume()
	{
		// Unpauses and restores the panel recorded when the pop menu opened. An unknown opener
		// restores no panel, but play still resumes.
		LevelManager.Instance.bPaused = false;
		UIManager.Instance.dialogPopMenu.SetActive(false);
		if(UIManager.Instance.GetUIFrom("DialogPopMenuFrom") == UIFROM.DialogPopMenuFrom_Differ)
		{
			UIManager.Instance.dialogDifferLevelPanel.SetActive(true);
		}
		else if(UIManager.Instance.GetUIFrom("DialogPopMenuFrom") == UIFROM.DialogPopMenuFrom_MainLevel)
		{
			UIManager.Instance.dialogMainLevelPanel.SetActive(true);
		}
		else if(UIManager.Instance.GetUIFrom("DialogPopMenuFrom") == UIFROM.DialogPopMenuFrom_Puzzle)
		{
			UIManager.Instance.dialogPuzzleLevelPanel.SetActive(true);
		}
		
	    StateManager.Instance.ChangeState(GAMESTATETYPE.GameStatePlayLevel);
	}

	public void ClickPopMenuOptions()
	{
		// Marks the pop menu as the opener, so Options Back swaps straight back to the pop menu.
		UIManager.Instance.dialogPopMenu.SetActive(false);
		UIManager.Instance.SetUIFrom("DialogOptionsFrom", UIFROM.DialogOptionsFrom_PopMenu);
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateOptions);
	}

	public void ClickPopMenuMainmenu()
	{
		// Stops ambience and clears the pause flag before leaving, so neither carries into the
		// main menu, then loads Main.
		SoundManager.Instance.StopAllAmbience();
		
		LevelManager.Instance.bPaused = false;
		UIManager.Instance.dialogPopMenu.SetActive(false);
		SceneManager.LoadScene("Main");
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
	}

	public void ClickButtonMapMenu()
	{
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateMainMenu);
	}

	public void ClickButtonLevelSuperHint()
	{
		// Uses the cached reference when present; otherwise it relinks before the call.
		if(mainLevelManager != null)
		{
			mainLevelManager.ButtonSuperHintClicked();
		}
		else
		{
			LinkManagerObject();
			mainLevelManager.ButtonSuperHintClicked();
		}
		
	}

	public void ClickButtonLevelHint()
	{
		if(mainLevelManager != null)
		{
			// The hint target is the button's position converted from screen to world space by the
			// main camera.
			mainLevelManager.ButtonHintClicked(Camera.main.ScreenToWorldPoint(transform.position));
		}
		else
		{
			LinkManagerObject();
			mainLevelManager.ButtonHintClicked(Camera.main.ScreenToWorldPoint(transform.position));
		}
	}
	
	public void ClickButtonLevelMenu()
	{
		// Records MainLevel as the opener, so Resume brings back the main level panel. Play is
		// paused, but the game state is unchanged.
		UIManager.Instance.SetUIFrom("DialogPopMenuFrom", UIFROM.DialogPopMenuFrom_MainLevel);
		UIManager.Instance.dialogMainLevelPanel.SetActive(false);
		UIManager.Instance.dialogPopMenu.SetActive(true);
		LevelManager.Instance.bPaused = true;
	}

	public void ClickButtonLevelGiftShop()
	{
		// Records MainLevel as the opener, so Gift Shop Back unpauses, restores the level panel
		// and returns to GameStatePlayLevel.
		UIManager.Instance.SetUIFrom("DialogGiftShopFrom", UIFROM.DialogGiftShopFrom_MainLevel);
		UIManager.Instance.dialogMainLevelPanel.SetActive(false);					
		UIManager.Instance.dialogGift.SetActive(true);
		LevelManager.Instance.bPaused = true;
		StateManager.Instance.ChangeState(GAMESTATETYPE.GameStateGiftShop);
	}

	public void ClickButtonSub(string subname)
	{
		// Same fallback as the hint buttons: the cached manager, or a relink when it is null.
		if(mainLevelManager != null)
		{
			mainLevelManager.ButtonSubClicked(subname);
		}
		else
		{
			LinkManagerObject();
			mainLevelManager.ButtonSubClicked(subname);
		}
	}

	public void ClickButtonBuy(int buttonID)
	{
		// Deducts the gift's price from priceDict, keyed by the one-based button ID. The player is
		// saved right after the gift flag is set.
		SoundManager.Instance.PlayItemFound();
		
		PlayerManager.Instance.currentPlayer.totalCoins -= ConfigManager.Instance.priceDict[buttonID];
						
		// currentGifts holds one '0' or '1' per gift, with gift N at index N-1. Buying gift 3
		// turns "000000000000000" into "001000000000000". The string is rebuilt because C# strings
		// are immutable.
		char[] mychar = PlayerManager.Instance.currentPlayer.currentGifts.ToCharArray();
		mychar[buttonID - 1] = '1';
		PlayerManager.Instance.currentPlayer.currentGifts = new string(mychar);
					
		PlayerManager.Instance.SavePlayerData(PlayerManager.Instance.playerName);
		
		// The shop children are found by name plus ID, for example "Gift3", "ButtonBuy3" and
		// "TextGift3" for gift 3. The bought gift is shown and its button and label are hidden.
		Text textCoins = UIManager.Instance.dialogGift.transform.Find("TextCoins").GetComponent<Text>();
		GameObject giftObject = UIManager.Instance.dialogGift.transform.Find("Gift" + buttonID).gameObject;
		GameObject buttonBuy =  UIManager.Instance.dialogGift.transform.Find("ButtonBuy" + buttonID).gameObject;
		GameObject textGift = 	UIManager.Instance.dialogGift.transform.Find("TextGift" + buttonID).gameObject;
		
		giftObject.SetActive(true);
		buttonBuy.SetActive(false);
		textGift.SetActive(false);
		
		// The coin label is updated from the total after the deduction.
		textCoins.text = PlayerManager.Instance.currentPlayer.totalCoins.ToString();
		textCoins.gameObject.SetActive(true);
						
		// Walks gifts 1 to 15. Gifts already bought ('1') are skipped, so their buttons stay
		// hidden.
		for(int i = 1; i < 16; i++)
		{
			// Recomputed after every purchase. An unbought gift's button stays visible only while
			// coins cover its price. With 40 coins left, a gift priced 50 has its button hidden.
			if(PlayerManager.Instance.currentPlayer.currentGifts[i-1] == '0')
			{
				GameObject buttonObject = UIManager.Instance.dialogGift.transform.Find("ButtonBuy" + i).gameObject;
				if(PlayerManager.Instance.currentPlayer.totalCoins >= ConfigManager.Instance.priceDict[i])
				{
					buttonObject.SetActive(true);
				}
				else
				{
					buttonObject.SetActive(false);
				}
			}
		}
	}
}
