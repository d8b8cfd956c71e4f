/*
 * Builds the Main scene's objects in code when HostSession sees that scene load: the camera and
 * event system, a canvas holding every dialog, the SoundManager, a UIManager whose fields point at
 * those dialogs, and the StateManager last. Each dialog builder makes an inactive root under the
 * canvas and fills it through the Panel, Label, Button and HintButton helpers, which stack
 * components on plain objects. Names carry the wiring: Build reaches the options controls with
 * Find, HiddenLevelScene reaches TextCoins and TopBox/TopBoxText under the main level panel, and
 * HostSession finds buttons by name, so renaming an object here breaks those lookups.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scene "Main" as the Unity editor would have saved it: camera, event system, the UI canvas with every dialog
/// the scripts find by name, and the objects holding StateManager, UIManager and SoundManager.
/// UI objects sit at screen pixels (an overlay canvas), the canvas at the centre of the 1600x900 screen.
/// </summary>
public static class MainScene
{
	public static void Build()
	{
		Make.CameraAndEventSystem();

		// The canvas sits at the centre of the 1600x900 screen, so a child's local position is its
		// offset from the centre: a child at (0, -300) lands at screen pixel (800, 150), which is
		// where HostSession.PointAtUI puts the mouse.
		GameObject canvas = Make.Obj("Canvas", null, 800, 450);
		// HostSession.Canvas and UnderCanvas use this tag to tell UI objects from world objects,
		// both when finding names and when listing for the show command.
		canvas.tag = "TagUICanvas";
		canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<DontDestroy>();
		Transform c = canvas.transform;

		// Later siblings are drawn on top, as in a Unity canvas.
		GameObject mainMenu = MainMenu(c);
		GameObject map = Map(c);
		GameObject mainLevelPanel = MainLevelPanel(c);
		GameObject differPanel = DifferPanel(c);
		GameObject puzzlePanel = PuzzlePanel(c);
		GameObject gift = Gift(c);
		GameObject options = Options(c);
		GameObject changePlayer = ChangePlayer(c);
		GameObject newPlayer = NewPlayer(c);
		GameObject popMenu = PopMenu(c);
		GameObject levelComplete = LevelComplete(c);
		GameObject thankYou = ThankYou(c);
		GameObject tutorial = TextDialog(c, "TutorialBackground", null, "ButtonTutorialOk");
		GameObject confirm = ConfirmDialog(c);
		GameObject message = TextDialog(c, "MessageBackground", "title_message", "ButtonMessageOk");
		GameObject loading = Panel("LoadingBackground", c, 0, 0, false);
		// The loading bar is a filled image starting empty; the show command prints the fill
		// amount of every filled image, this one included.
		Image bar = Panel("LoadingBar", loading.transform, 0, -300).GetComponent<Image>();
		bar.type = Image.Type.Filled;
		bar.fillAmount = 0f;
		GameObject logo = Panel("LogoBackground", c, 0, 0, false);

		SoundManager sound = Sounds();

		UIManager ui = Make.Obj("UIManager", null).AddComponent<UIManager>();
		ui.cursorTexture = new Texture2D(32, 32);
		ui.dialogChangePlayer = changePlayer;
		ui.dialogNewPlayer = newPlayer;
		ui.dialogMainMenu = mainMenu;
		ui.dialogOptions = options;
		ui.dialogGift = gift;
		ui.dialogPopMenu = popMenu;
		ui.dialogMap = map;
		ui.dialogConfirm = confirm;
		ui.dialogMessage = message;
		ui.dialogTutorial = tutorial;
		ui.dialogLogo = logo;
		ui.dialogLoading = loading;
		ui.dialogThankYou = thankYou;
		ui.dialogLevelComplete = levelComplete;
		ui.dialogMainLevelPanel = mainLevelPanel;
		ui.dialogDifferLevelPanel = differPanel;
		ui.dialogPuzzleLevelPanel = puzzlePanel;
		ui.spriteCasualGray = Prefabs.Blank("CasualGray", 176, 48);
		ui.spriteCasualLight = Prefabs.Blank("CasualLight", 176, 48);
		ui.spriteChallengeGray = Prefabs.Blank("ChallengeGray", 176, 48);
		ui.spriteChallengeLight = Prefabs.Blank("ChallengeLight", 176, 48);
		// These paths must match the names Options gives its children; Find returns null for a
		// missing child, and GetComponent on that null would throw here.
		ui.sliderMusic = options.transform.Find("SliderMusic").GetComponent<Slider>();
		ui.sliderAmbience = options.transform.Find("SliderAmbience").GetComponent<Slider>();
		ui.sliderSound = options.transform.Find("SliderSound").GetComponent<Slider>();
		ui.toggleFullScreen = options.transform.Find("ToggleFullScreen").GetComponent<Toggle>();
		ui.toggleCustomCursor = options.transform.Find("ToggleCustomCursor").GetComponent<Toggle>();

		// Last, so that the managers it reaches on its first Start are all in place.
		Make.Obj("StateManager", null).AddComponent<StateManager>();
	}

	static GameObject MainMenu(Transform c)
	{
		GameObject d = Panel("MainMenuBackground", c, 0, 0, false);
		Transform t = d.transform;
		Panel("Title", t, 0, 250);
		Label("PlayerName", t, 0, 110, null);
		string[] names = { "ButtonMainMenuContinue", "ButtonMainMenuChangePlayer", "ButtonMainMenuOptions", "ButtonMainMenuGiftShop", "ButtonMainMenuQuit" };
		// Five buttons 80 apart from y 20: Continue at 20, ChangePlayer at -60, on down to Quit at
		// -300.
		for (int i = 0; i < names.Length; i++)
		{
			Button(names[i], t, 0, 20 - i * 80);
		}
		return d;
	}

	static GameObject ChangePlayer(Transform c)
	{
		GameObject d = Panel("ChangePlayerBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 330, "title_changeplayer");
		// Eight player rows at y = 260 - 50i, from 210 for Player1 down to -140 for Player8; each
		// is an InputField that the type command can fill, with InputClick beside it.
		for (int i = 1; i <= 8; i++)
		{
			GameObject p = Panel("Player" + i, t, 0, 260 - i * 50);
			p.AddComponent<InputField>();
			p.AddComponent<InputClick>();
		}
		Button("ButtonChangePlayerNew", t, -200, -250);
		Button("ButtonChangePlayerDelete", t, 0, -250);
		Button("ButtonChangePlayerOk", t, 200, -250);
		return d;
	}

	static GameObject NewPlayer(Transform c)
	{
		GameObject d = Panel("NewPlayerBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 250, "title_newplayer");
		Label("EnterName", t, 0, 150, "newplayer_entername");
		Panel("InputField", t, 0, 90).AddComponent<InputField>();
		Label("ChooseMode", t, 0, 10, "newplayer_mode");
		// Both mode buttons carry MultilingualModeButton and are told apart only by islight: true
		// for casual, false for challenge.
		Button("ButtonCasualMode", t, -120, -60).AddComponent<MultilingualModeButton>().islight = true;
		Button("ButtonChallengeMode", t, 120, -60).AddComponent<MultilingualModeButton>().islight = false;
		Button("ButtonNewPlayerOk", t, 0, -200);
		return d;
	}

	static GameObject Options(Transform c)
	{
		GameObject d = Panel("OptionsBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 300, "title_options");
		string[] sliders = { "SliderMusic", "SliderAmbience", "SliderSound" };
		string[] keys = { "options_music", "options_ambience", "options_sound" };
		for (int i = 0; i < 3; i++)
		{
			// Substring(6) cuts the six-letter prefix, "Slider" here and "Toggle" below, so the
			// labels come out as LabelMusic or LabelFullScreen. Rows are 80 apart: sliders at y
			// 200, 120 and 40, toggles at -40 and -120.
			Label("Label" + sliders[i].Substring(6), t, -200, 200 - i * 80, keys[i]);
			GameObject s = Make.Obj(sliders[i], t, 100, 200 - i * 80);
			s.AddComponent<Slider>();
			// Each slider and toggle carries PointerUp; the slide command sets a slider's value
			// and then calls the pointer-up handlers on that object.
			s.AddComponent<PointerUp>();
		}
		string[] toggles = { "ToggleFullScreen", "ToggleCustomCursor" };
		string[] toggleKeys = { "options_fullscreen", "options_customcursor" };
		for (int i = 0; i < 2; i++)
		{
			Label("Label" + toggles[i].Substring(6), t, -200, -40 - i * 80, toggleKeys[i]);
			GameObject g = Make.Obj(toggles[i], t, 100, -40 - i * 80);
			g.AddComponent<Image>();
			g.AddComponent<Toggle>();
			g.AddComponent<PointerUp>();
		}
		Button("ButtonOptionsBack", t, 0, -280);
		return d;
	}

	static GameObject Gift(Transform c)
	{
		GameObject d = Panel("GiftBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 380, "title_giftshop");
		Label("TextCoins", t, 500, 380, null);
		// The loop runs i = 1 to 15 in two rows of up to eight: x = -700 + ((i - 1) % 8) * 200
		// puts Gift1 and Gift9 at -700 and Gift8 at 700; Gift1 to Gift8 sit at y 180, the rest at
		// -160, each with its text 90 and its buy button 140 below.
		for (int i = 1; i < 16; i++)
		{
			float x = -700 + ((i - 1) % 8) * 200;
			float y = i <= 8 ? 180 : -160;
			Panel("Gift" + i, t, x, y);
			Label("TextGift" + i, t, x, y - 90, null);
			Button("ButtonBuy" + i, t, x, y - 140);
		}
		Button("ButtonGiftShopBack", t, 0, -380);
		return d;
	}

	static GameObject PopMenu(Transform c)
	{
		GameObject d = Panel("PopMenuBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 200, "title_popmenu");
		Button("ButtonPopMenuResume", t, 0, 80);
		Button("ButtonPopMenuOptions", t, 0, 0);
		Button("ButtonPopMenuMainmenu", t, 0, -80);
		return d;
	}

	static GameObject Map(Transform c)
	{
		GameObject d = Panel("MapBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 400, "title_map");
		for (int i = 1; i <= 30; i++)
		{
			// Thirty places on a 6-by-5 grid, 250 apart across from -625 and 140 apart down from
			// 300: Place7 is column 0, row 1, at (-625, 160). Each holds MapPlaceClick, an Arrow2
			// above its centre and three stars below, all three stars at the same spot.
			GameObject p = Panel("Place" + i, t, -625 + ((i - 1) % 6) * 250, 300 - ((i - 1) / 6) * 140);
			p.AddComponent<MapPlaceClick>();
			Panel("Arrow2", p.transform, 0, 40);
			for (int s = 1; s <= 3; s++)
			{
				Panel("Star" + s, p.transform, 0, -40);
			}
		}
		Button("ButtonMapMenu", t, 0, -400);
		return d;
	}

	static GameObject ConfirmDialog(Transform c)
	{
		GameObject d = Panel("ConfirmBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 150, "title_confirm");
		Label("Text", t, 0, 50, null);
		Button("ButtonConfirmCancel", t, -170, -100);
		Button("ButtonConfirmOk", t, 170, -100);
		return d;
	}

	/// <summary>A dialog whose child "Text" its state fills, with one OK button.</summary>
	static GameObject TextDialog(Transform c, string name, string titleKey, string button)
	{
		GameObject d = Panel(name, c, 0, 0, false);
		Transform t = d.transform;
		// The message dialog gets a title; the tutorial dialog passes null and has none.
		if (titleKey != null)
		{
			Label("Title", t, 0, 150, titleKey);
		}
		Label("Text", t, 0, 50, null);
		Button(button, t, 0, -100);
		return d;
	}

	static GameObject ThankYou(Transform c)
	{
		GameObject d = Panel("ThankYouBackground", c, 0, 0, false);
		// The title, text and button hang under an inner ThankYouDialog panel rather than the
		// background itself, so they sit one level deeper than in the other dialogs.
		GameObject dialog = Panel("ThankYouDialog", d.transform, 0, 0);
		Transform t = dialog.transform;
		Label("Title", t, 0, 150, "title_thankyou");
		Label("Text", t, 0, 50, "thankyou_message");
		Button("ButtonThankYouOk", t, 0, -100);
		return d;
	}

	static GameObject LevelComplete(Transform c)
	{
		GameObject d = Panel("LevelCompleteBackground", c, 0, 0, false);
		Transform t = d.transform;
		Label("Title", t, 0, 250, "title_levelcomplete");
		// Three rows 70 apart at y 130, 60 and -10, each a text line on the left and a star at x
		// 250.
		for (int i = 1; i <= 3; i++)
		{
			Label("Line" + i, t, -100, 200 - i * 70, null);
			Panel("Star" + i, t, 250, 200 - i * 70);
		}
		Label("CoinText", t, 0, -120, null);
		Button("ButtonLevelCompleteOk", t, 0, -220);
		return d;
	}

	static GameObject MainLevelPanel(Transform c)
	{
		GameObject d = Panel("MainLevelPanel", c, 0, 0, false);
		Transform t = d.transform;
		// TopBox/TopBoxText and TextCoins are the paths HiddenLevelScene.Build looks up on this
		// panel for MainLevelManager, so they must keep these names and this nesting.
		GameObject top = Panel("TopBox", t, 0, 420);
		Label("TopBoxText", top.transform, 0, 0, null);
		Label("TextCoins", t, -700, 420, null);
		// Cat1 to Cat3 sit at x 540, 600 and 660, then the animal board at 740, all along the top
		// at y 420.
		for (int i = 1; i <= 3; i++)
		{
			Panel("Cat" + i, t, 480 + i * 60, 420);
		}
		Panel("AnimalBoard", t, 740, 420);
		// Six item slots 200 apart from x -650 to 350 along the bottom, each with ButtonItem and a
		// child Text.
		for (int i = 1; i <= 6; i++)
		{
			GameObject item = Panel("ButtonItem" + i, t, -650 + (i - 1) * 200, -410);
			item.AddComponent<ButtonItem>();
			Label("Text", item.transform, 0, 0, null);
		}
		// SideBar is a bare object with no Image, grouping ButtonSub2 to ButtonSub4 at y 250, 100
		// and -50.
		GameObject side = Make.Obj("SideBar", t, 750, 0);
		for (int i = 2; i <= 4; i++)
		{
			Button("ButtonSub" + i, side.transform, 0, 250 - (i - 2) * 150);
		}
		Button("ButtonLevelGiftShop", t, -700, -340);
		Button("ButtonLevelMenu", t, -700, 340);
		// The two hint buttons, 70 apart at the bottom right, are made as HintButtons so their
		// fill shows the recharge.
		HintButton("ButtonLevelSuperHint", t, 700, -340);
		HintButton("ButtonLevelHint", t, 700, -410);
		return d;
	}

	static GameObject DifferPanel(Transform c)
	{
		// Unlike the dialog panels, this root comes straight from Make.Obj and has no Image of its
		// own; it still starts inactive.
		GameObject d = Make.Obj("DifferUIBackground", c, 0, 0, 0, false);
		Panel("VerticalBar", d.transform, 0, 0);
		GameObject level = Panel("LevelPanel", d.transform, 0, -400);
		Transform t = level.transform;
		GameObject time = Panel("TimePanel", t, 0, 0);
		Label("TextTimer", time.transform, 0, 0, null);
		Label("Description", t, 0, 50, null);
		Button("DifferButtonMenu", t, -650, 0);
		HintButton("DifferButtonHint", t, 650, 0);
		Button("DifferButtonSkip", t, 400, 0);
		Button("DifferButtonContinue", t, 0, 0);
		return d;
	}

	static GameObject PuzzlePanel(Transform c)
	{
		// Same shape as the differ root: no Image on the root, inactive, with the timer,
		// description and buttons directly under it.
		GameObject d = Make.Obj("PuzzleUIBackground", c, 0, 0, 0, false);
		Transform t = d.transform;
		GameObject time = Panel("TimePanel", t, 650, -400);
		Label("TextTimer", time.transform, 0, 0, null);
		Label("Description", t, 0, 400, null);
		Button("PuzzleButtonMenu", t, -650, -400);
		Button("PuzzleButtonSkip", t, 400, -400);
		Button("PuzzleButtonContinue", t, 0, -400);
		return d;
	}

	/// <summary>SoundManager with each AudioSource on its own child, holding a silent clip.</summary>
	static SoundManager Sounds()
	{
		GameObject go = Make.Obj("SoundManager", null);
		SoundManager s = go.AddComponent<SoundManager>();
		s.uiButtonClick = Source(go, "uiButtonClick", 0.3f);
		s.uiButtonHover = Source(go, "uiButtonHover", 0.2f);
		s.uiItemFound = Source(go, "uiItemFound", 0.5f);
		s.uiCatFound = Source(go, "uiCatFound", 0.5f);
		s.uiLevelComplete = Source(go, "uiLevelComplete", 2f);
		s.uiPieceRotate = Source(go, "uiPieceRotate", 0.3f);
		s.uiPutDown = Source(go, "uiPutDown", 0.3f);
		s.uiOpenPair = Source(go, "uiOpenPair", 0.3f);
		s.uiMatch3Pop = Source(go, "uiMatch3Pop", 0.3f);
		// Thirty animal-board sources of 2 seconds each; boards[i] goes to the field for level i +
		// 1, so boards[0] is Level1_AnimalBoard.
		AudioSource[] boards = new AudioSource[30];
		for (int i = 0; i < 30; i++)
		{
			boards[i] = Source(go, "Level" + (i + 1) + "_AnimalBoard", 2f);
		}
		s.Level1_AnimalBoard = boards[0]; s.Level2_AnimalBoard = boards[1]; s.Level3_AnimalBoard = boards[2];
		s.Level4_AnimalBoard = boards[3]; s.Level5_AnimalBoard = boards[4]; s.Level6_AnimalBoard = boards[5];
		s.Level7_AnimalBoard = boards[6]; s.Level8_AnimalBoard = boards[7]; s.Level9_AnimalBoard = boards[8];
		s.Level10_AnimalBoard = boards[9]; s.Level11_AnimalBoard = boards[10]; s.Level12_AnimalBoard = boards[11];
		s.Level13_AnimalBoard = boards[12]; s.Level14_AnimalBoard = boards[13]; s.Level15_AnimalBoard = boards[14];
		s.Level16_AnimalBoard = boards[15]; s.Level17_AnimalBoard = boards[16]; s.Level18_AnimalBoard = boards[17];
		s.Level19_AnimalBoard = boards[18]; s.Level20_AnimalBoard = boards[19]; s.Level21_AnimalBoard = boards[20];
		s.Level22_AnimalBoard = boards[21]; s.Level23_AnimalBoard = boards[22]; s.Level24_AnimalBoard = boards[23];
		s.Level25_AnimalBoard = boards[24]; s.Level26_AnimalBoard = boards[25]; s.Level27_AnimalBoard = boards[26];
		s.Level28_AnimalBoard = boards[27]; s.Level29_AnimalBoard = boards[28]; s.Level30_AnimalBoard = boards[29];
		// The ambience clip comes from Resources when a level plays it.
		s.ambience = Make.Obj("ambience", go.transform).AddComponent<AudioSource>();
		// Of all the sources made here, only ambience is set to loop.
		s.ambience.loop = true;
		// Each music source holds a 120-second silent clip.
		s.musicTitle = Source(go, "musicTitle", 120f);
		s.musicDesertSunset = Source(go, "musicDesertSunset", 120f);
		s.musicPacific = Source(go, "musicPacific", 120f);
		s.musicKids = Source(go, "musicKids", 120f);
		s.musicAutumnNostalgia = Source(go, "musicAutumnNostalgia", 120f);
		s.musicChinatown = Source(go, "musicChinatown", 120f);
		s.musicChineseBeauty = Source(go, "musicChineseBeauty", 120f);
		s.musicSpiritualForest = Source(go, "musicSpiritualForest", 120f);
		s.musicSweetAndTender = Source(go, "musicSweetAndTender", 120f);
		s.musicTimeToTravel = Source(go, "musicTimeToTravel", 120f);
		return s;
	}

	static AudioSource Source(GameObject parent, string name, float seconds)
	{
		// Each source lives on its own child named after its field, with a silent mono clip at
		// 44100 Hz: 0.3 seconds gives (int)(44100 * 0.3) = 13230 samples.
		AudioSource a = Make.Obj(name, parent.transform).AddComponent<AudioSource>();
		a.clip = Make.Silence(name, seconds);
		return a;
	}

	static GameObject Panel(string name, Transform parent, float x, float y, bool active = true)
	{
		// Panels sit at z 0 and are active unless told otherwise; dialog roots pass false so they
		// start hidden.
		GameObject go = Make.Obj(name, parent, x, y, 0, active);
		go.AddComponent<Image>();
		return go;
	}

	/// <summary>A Text; with a key, MultilingualText fills it from the language file.</summary>
	static GameObject Label(string name, Transform parent, float x, float y, string key)
	{
		GameObject go = Make.Obj(name, parent, x, y);
		go.AddComponent<Text>();
		// Without a key the Text is left empty here; with one, MultilingualText carries the key.
		if (key != null)
		{
			go.AddComponent<MultilingualText>().key = key;
		}
		return go;
	}

	/// <summary>A button routed through ButtonClick by its name, with the hover tint.</summary>
	static GameObject Button(string name, Transform parent, float x, float y)
	{
		// The Image comes from Panel; the click and hover commands call whatever pointer handlers
		// ButtonClick and ButtonHover implement on this object.
		GameObject go = Panel(name, parent, x, y);
		go.AddComponent<Button>();
		go.AddComponent<ButtonClick>();
		go.AddComponent<ButtonHover>();
		return go;
	}

	/// <summary>A hint button: its filled image shows the recharge.</summary>
	static GameObject HintButton(string name, Transform parent, float x, float y)
	{
		GameObject go = Button(name, parent, x, y);
		Image img = go.GetComponent<Image>();
		// A filled image starting full; ButtonRecharge is handed this same image, and the show
		// command prints its fill amount.
		img.type = Image.Type.Filled;
		img.fillAmount = 1f;
		go.AddComponent<ButtonRecharge>().img = img;
		return go;
	}
}
