/*
 * Runs one word-search puzzle: it reads a 12 by 12 letter grid and a word list from a text
 * resource, spawns a cell object per letter and a picture object per word, and lets the player
 * drag across cells to find words. Start prepares the UI, loads sprites and prefabs and builds the
 * level. After that, each unpaused Update redraws every cell from its stored letter and found
 * flag, handles mouse input and the skip countdown, and checks whether all words are found. A drag
 * is held as a start and end cell position, and the cells hit by a 2D ray between them spell a
 * string that is matched against the unfound words. A match flags its cells as highlighted and
 * swaps the word's picture for its delete variant; when none remain, completion is shown after 1.5
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class WordGameManager : MonoBehaviour
{
	/// <summary>
	/// Screen offset added to every cell position after the grid is centred on the origin; see the
	/// worked numbers in CreateLevel.
	/// </summary>
	private static float CharOffsetX = 200;
	private static float CharOffsetY = 50;

	/// <summary>
	/// Position of the first word picture; later pictures stack upward by WordHeight, so word i
	/// sits at y = -255 + 35 * i (the fourth word, i = 3, at -150).
	/// </summary>
	private static float WordOffsetX = -302f;
	private static float WordOffsetY = -255f;

	/// <summary>
	/// Grid size in cells. These are public, static and writable, but MapChar is sized from them
	/// when the component is created, and ReadWordLevel reads exactly XNumber characters per row,
	/// so changing them alone breaks both.
	/// </summary>
	public static int XNumber = 12;
	public static int YNumber = 12;
	/// <summary>
	/// Distance between cell centres in world units; because centres sit on this lattice, a
	/// straight or diagonal drag gives the exact angles MouseUp and MouseMove test for.
	/// </summary>
	public static int CheckerWidth = 48;
	public static int WordHeight = 35;


	/// <summary>
	/// Set once the level is solved or forced complete; from then on Update stops reading input,
	/// running the skip timer and testing completion, so the completion routine is started only
	/// once.
	/// </summary>
	private bool isCleared = false;
	/// <summary>
	/// True once the countdown has reached zero and the skip button is shown; it freezes the
	/// countdown.
	/// </summary>
	private bool	isShowSkip;
	/// <summary>
	/// Word entries as read from the level file, before CreateLevel strips spaces and lowers
	/// letters.
	/// </summary>
	private List<string> wordList;

	public GameObject prefabWord;
	public GameObject prefabChar;

	/// <summary>
	/// InitUI overwrites these references, all but UIPopMenu and UIOptions, with lookups under the
	/// shared puzzle panel, so values set in the inspector for them are not used.
	/// </summary>
	public GameObject UIDescription;
	public GameObject UIButtonMenu;
	public GameObject UIButtonSkip;
	public GameObject UIButtonContinue;
	public GameObject UITimePanel;
	public GameObject UIPopMenu;
	public GameObject UIOptions;

	public Text textTimer;
	/// <summary>
	/// Seconds left before the skip button appears; InitUI replaces the initial 30 with the
	/// configured skip time.
	/// </summary>
	private float timeLeft = 30f;

	/// <summary>
	/// World positions of the cell where the current drag began and of the last cell the pointer
	/// rested on; both are cell transform positions, not raw pointer positions.
	/// </summary>
	private Vector3 startPoint = Vector3.zero;
	private Vector3 endPoint = Vector3.zero;

	/// <summary>
	/// True from a button press that landed on a cell until the next release; only while it is set
	/// does MouseMove draw the drag preview.
	/// </summary>
	private bool bMouseDown = false;

	/// <summary>
	/// Cell components indexed [column, row], with row 0 at the bottom of the screen. CreateLevel
	/// fills every entry and InitAllChar reads all of them each frame, so the grid must be filled
	/// before the first Update.
	/// </summary>
	public WordChar[,] MapChar = new WordChar[XNumber,YNumber];
	/// <summary>
	/// One entry per word in file order; the level is complete when every entry has isDeleted set.
	/// </summary>
	public List<WordWord> wordObjectList = new List<WordWord>();

	/// <summary>
	/// Normal letter sprites, assigned in the inspector rather than loaded; ChangeCharSprite picks
	/// one by uppercase letter.
	/// </summary>
	public Sprite spriteCharA;
	public Sprite spriteCharB;
	public Sprite spriteCharC;
	public Sprite spriteCharD;
	public Sprite spriteCharE;
	public Sprite spriteCharF;
	public Sprite spriteCharG;
	public Sprite spriteCharH;
	public Sprite spriteCharI;
	public Sprite spriteCharJ;
	public Sprite spriteCharK;
	public Sprite spriteCharL;
	public Sprite spriteCharM;
	public Sprite spriteCharN;
	public Sprite spriteCharO;
	public Sprite spriteCharP;
	public Sprite spriteCharQ;
	public Sprite spriteCharR;
	public Sprite spriteCharS;
	public Sprite spriteCharT;
	public Sprite spriteCharU;
	public Sprite spriteCharV;
	public Sprite spriteCharW;
	public Sprite spriteCharX;
	public Sprite spriteCharY;
	public Sprite spriteCharZ;

	/// <summary>
	/// Highlighted letter sprites, used both for found words and for the live drag preview.
	/// </summary>
	public Sprite spriteCharHightlightA;
	public Sprite spriteCharHightlightB;
	public Sprite spriteCharHightlightC;
	public Sprite spriteCharHightlightD;
	public Sprite spriteCharHightlightE;
	public Sprite spriteCharHightlightF;
	public Sprite spriteCharHightlightG;
	public Sprite spriteCharHightlightH;
	public Sprite spriteCharHightlightI;
	public Sprite spriteCharHightlightJ;
	public Sprite spriteCharHightlightK;
	public Sprite spriteCharHightlightL;
	public Sprite spriteCharHightlightM;
	public Sprite spriteCharHightlightN;
	public Sprite spriteCharHightlightO;
	public Sprite spriteCharHightlightP;
	public Sprite spriteCharHightlightQ;
	public Sprite spriteCharHightlightR;
	public Sprite spriteCharHightlightS;
	public Sprite spriteCharHightlightT;
	public Sprite spriteCharHightlightU;
	public Sprite spriteCharHightlightV;
	public Sprite spriteCharHightlightW;
	public Sprite spriteCharHightlightX;
	public Sprite spriteCharHightlightY;
	public Sprite spriteCharHightlightZ;

	/// <summary>
	/// Word picture sprites loaded from Resources in LoadSprite; each word has a plain variant and
	/// a Delete variant, and ChangeWordSprite chooses between them.
	/// </summary>
	private Sprite spriteWordHorse;
	private Sprite spriteWordMagpie;
	private Sprite spriteWordCrocodile;
	private Sprite spriteWordEagle;
	private Sprite spriteWordOwl;
	private Sprite spriteWordDeer;
	private Sprite spriteWordBear;
	private Sprite spriteWordRabbit;
	private Sprite spriteWordMonkey;
	private Sprite spriteWordGiraffe;
	private Sprite spriteWordButterfly;
	private Sprite spriteWordSwallow;
	private Sprite spriteWordLizard;
	private Sprite spriteWordSpider;
	private Sprite spriteWordSnail;
	private Sprite spriteWordLadybug;
	private Sprite spriteWordDinosaur;

	/// <summary>
	/// Delete variants, shown once the matching word has been found.
	/// </summary>
	private Sprite spriteWordHorseDelete;
	private Sprite spriteWordMagpieDelete;
	private Sprite spriteWordCrocodileDelete;
	private Sprite spriteWordEagleDelete;
	private Sprite spriteWordOwlDelete;
	private Sprite spriteWordDeerDelete;
	private Sprite spriteWordBearDelete;
	private Sprite spriteWordRabbitDelete;
	private Sprite spriteWordMonkeyDelete;
	private Sprite spriteWordGiraffeDelete;
	private Sprite spriteWordButterflyDelete;
	private Sprite spriteWordSwallowDelete;
	private Sprite spriteWordLizardDelete;
	private Sprite spriteWordSpiderDelete;
	private Sprite spriteWordSnailDelete;
	private Sprite spriteWordLadybugDelete;
	private Sprite spriteWordDinosaurDelete;

	private Sprite spriteWordHotdog;
	private Sprite spriteWordPizza;
	private Sprite spriteWordBread;
	private Sprite spriteWordBake;
	private Sprite spriteWordButter;
	private Sprite spriteWordCandy;
	private Sprite spriteWordCake;
	private Sprite spriteWordCarrot;
	private Sprite spriteWordEgg;
	private Sprite spriteWordFish;
	private Sprite spriteWordFruit;
	private Sprite spriteWordHoney;
	private Sprite spriteWordHamburger;
	private Sprite spriteWordIcecream;
	private Sprite spriteWordJuice;
	private Sprite spriteWordLollipop;
	private Sprite spriteWordLemon;
	
	private Sprite spriteWordHotdogDelete;
	private Sprite spriteWordPizzaDelete;
	private Sprite spriteWordBreadDelete;
	private Sprite spriteWordBakeDelete;
	private Sprite spriteWordButterDelete;
	private Sprite spriteWordCandyDelete;
	private Sprite spriteWordCakeDelete;
	private Sprite spriteWordCarrotDelete;
	private Sprite spriteWordEggDelete;
	private Sprite spriteWordFishDelete;
	private Sprite spriteWordFruitDelete;
	private Sprite spriteWordHoneyDelete;
	private Sprite spriteWordHamburgerDelete;
	private Sprite spriteWordIcecreamDelete;
	private Sprite spriteWordJuiceDelete;
	private Sprite spriteWordLollipopDelete;
	private Sprite spriteWordLemonDelete;

	private Sprite spriteWordDriver;
	private Sprite spriteWordPilot;
	private Sprite spriteWordPainter;
	private Sprite spriteWordReporter;
	private Sprite spriteWordTranslator;
	private Sprite spriteWordMusician;
	private Sprite spriteWordArtists;
	private Sprite spriteWordModel;
	private Sprite spriteWordDetective;
	private Sprite spriteWordClerk;
	private Sprite spriteWordLinguist;
	private Sprite spriteWordChemist;
	private Sprite spriteWordPoet;
	private Sprite spriteWordMerchant;
	private Sprite spriteWordLawyer;
	private Sprite spriteWordArchitect;
	private Sprite spriteWordMonk;

	private Sprite spriteWordDriverDelete;
	private Sprite spriteWordPilotDelete;
	private Sprite spriteWordPainterDelete;
	private Sprite spriteWordReporterDelete;
	private Sprite spriteWordTranslatorDelete;
	private Sprite spriteWordMusicianDelete;
	private Sprite spriteWordArtistsDelete;
	private Sprite spriteWordModelDelete;
	private Sprite spriteWordDetectiveDelete;
	private Sprite spriteWordClerkDelete;
	private Sprite spriteWordLinguistDelete;
	private Sprite spriteWordChemistDelete;
	private Sprite spriteWordPoetDelete;
	private Sprite spriteWordMerchantDelete;
	private Sprite spriteWordLawyerDelete;
	private Sprite spriteWordArchitectDelete;
	private Sprite spriteWordMonkDelete;

	// Use this for initialization
	void Start ()
	{
		// The order matters: InitUI must set up the timer and buttons that Update uses, and
		// sprites and prefabs must be loaded before CreateLevel instantiates and paints the cells
		// and words.
		wordList = new List<string> ();

		wordList.Clear ();

		InitUI ();

		LoadSprite ();
		LoadPrefab ();
		
		CreateLevel ();

	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the level manager reports a pause, nothing below runs, so the countdown, input and
		// cell redraw all freeze.
		if (UnitySingletonPersistent<LevelManager>.Instance.bPaused == true) {
			return;
		}
		
		// Repaints every cell from its stored letter and isHighlight flag, which wipes last
		// frame's drag preview; it runs before UserInput so MouseMove can draw the current preview
		// on top of the reset grid.
		InitAllChar ();

		if (isCleared == false) {
			UserInput ();
			ProcessSkip ();

			// Completion can only become true here after a selection has deleted the last word;
			// isCleared is set at once so the coroutine starts a single time, even though
			// LevelComplete sets it again after the delay.
			if (CheckLevelComplete () == true) {
				isCleared = true;
				StartCoroutine (StartComplete (1.5f));
			}
		}
	}

	/// <summary>
	/// Waits the given seconds of scaled game time, then shows the completion UI; Update passes
	/// 1.5, so the last found word stays visible briefly before the panel changes.
	/// </summary>
	IEnumerator StartComplete (float _delaySeconds)
	{
		yield return new WaitForSeconds (_delaySeconds);
		
		LevelComplete ();
	}

	public void InitUI ()
	{
		// Forces a 16:9 camera aspect whatever the window's shape; cell and word positions
		// elsewhere are fixed world coordinates.
		Camera.main.aspect = 16f / 9f;

		isShowSkip = false;

		// The countdown starts from the configured skip time, and the label shows it rounded to an
		// integer, e.g. 29.6 becomes "30".
		timeLeft = UnitySingletonPersistent<ConfigManager>.Instance.GetSkipTime ();

		UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive (true);

		// Transform.Find returns null when a child path is missing, so each lookup here needs the
		// named child under the puzzle panel, or the GetComponent or gameObject access that
		// follows throws.
		textTimer = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel/TextTimer").GetComponent<UnityEngine.UI.Text> ();

		UITimePanel = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("TimePanel").gameObject;

		UIDescription = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("Description").gameObject;

		UIButtonMenu = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonMenu").gameObject;
		UIButtonSkip = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonSkip").gameObject;
		UIButtonContinue = UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.transform.Find ("PuzzleButtonContinue").gameObject;

		textTimer.text = Mathf.RoundToInt (timeLeft).ToString ();

		// Starting layout: timer, description and menu button are visible, while continue and skip
		// stay hidden until the countdown ends or the level is done.
		UITimePanel.SetActive (true);

		UIDescription.SetActive (true);
		UIButtonContinue.SetActive(false);
		UIButtonMenu.SetActive (true);
		UIButtonSkip.SetActive (false);

		// The description text comes from the language manager by key, so it follows the current
		// language.
		UIDescription.GetComponent<UnityEngine.UI.Text> ().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue ("minigame_word_desc");
	}
	
	/// <summary>
	/// Counts the skip timer down by frame time and switches the panel to show the skip button when
	/// it reaches zero; Update calls it each frame, but only while the level is unsolved.
	/// </summary>
	public void ProcessSkip ()
	{
		// Once the skip button is shown the timer stops for good, so the switch below happens a
		// single time.
		if (isShowSkip == true) {
			return;
		}
		
		timeLeft -= Time.deltaTime;
		
		// After the switch the label is still refreshed once more, but the time panel is already
		// hidden, so that final rounded value is not seen.
		if (timeLeft <= 0) {
			isShowSkip = true;
			
			UITimePanel.SetActive (false);
			UIDescription.SetActive (true);
			UIButtonContinue.SetActive(false);
			UIButtonMenu.SetActive (true);
			UIButtonSkip.SetActive (true);
		}
		
		textTimer.text = Mathf.RoundToInt (timeLeft).ToString ();
	}

	/// <summary>
	/// Applies each cell's stored letter and isHighlight flag to its sprite; found-word highlights
	/// survive, while drag previews, which never set the flag, are cleared.
	/// </summary>
	public void InitAllChar ()
	{
		WordChar charTemp = null;
		
		// Throws if any MapChar entry is still null, which is why CreateLevel must have run first.
		for (int x=0; x<XNumber; x++) {
			for (int y=0; y<YNumber; y++) {
				charTemp = MapChar [x, y];
				
				ChangeCharSprite (charTemp, charTemp.charText, charTemp.isHighlight);
			}
		}
	}

	/// <summary>
	/// Loads the plain and Delete picture of every known word by resource name; Resources.Load
	/// returns null for a name it cannot find, so a misnamed asset leaves that word with no picture
	/// instead of failing here.
	/// </summary>
	public void LoadSprite ()
	{
		spriteWordHorse = Resources.Load<Sprite> ("word_horse");
		spriteWordMagpie = Resources.Load<Sprite> ("word_magpie");
		spriteWordCrocodile = Resources.Load<Sprite> ("word_crocodile");
		spriteWordEagle = Resources.Load<Sprite> ("word_eagle");
		spriteWordOwl = Resources.Load<Sprite> ("word_owl");
		spriteWordDeer = Resources.Load<Sprite> ("word_deer");
		spriteWordBear = Resources.Load<Sprite> ("word_bear");
		spriteWordRabbit = Resources.Load<Sprite> ("word_rabbit");
		spriteWordMonkey = Resources.Load<Sprite> ("word_monkey");
		spriteWordGiraffe = Resources.Load<Sprite> ("word_giraffe");
		spriteWordButterfly = Resources.Load<Sprite> ("word_butterfly");
		spriteWordSwallow = Resources.Load<Sprite> ("word_swallow");
		spriteWordLizard = Resources.Load<Sprite> ("word_lizard");
		spriteWordSpider = Resources.Load<Sprite> ("word_spider");
		spriteWordSnail = Resources.Load<Sprite> ("word_snail");
		spriteWordLadybug = Resources.Load<Sprite> ("word_ladybug");
		spriteWordDinosaur = Resources.Load<Sprite> ("word_dinosaur");

		spriteWordHorseDelete = Resources.Load<Sprite> ("word_horse_delete");
		spriteWordMagpieDelete = Resources.Load<Sprite> ("word_magpie_delete");
		spriteWordCrocodileDelete = Resources.Load<Sprite> ("word_crocodile_delete");
		spriteWordEagleDelete = Resources.Load<Sprite> ("word_eagle_delete");
		spriteWordOwlDelete = Resources.Load<Sprite> ("word_owl_delete");
		spriteWordDeerDelete = Resources.Load<Sprite> ("word_deer_delete");
		spriteWordBearDelete = Resources.Load<Sprite> ("word_bear_delete");
		spriteWordRabbitDelete = Resources.Load<Sprite> ("word_rabbit_delete");
		spriteWordMonkeyDelete = Resources.Load<Sprite> ("word_monkey_delete");
		spriteWordGiraffeDelete = Resources.Load<Sprite> ("word_giraffe_delete");
		spriteWordButterflyDelete = Resources.Load<Sprite> ("word_butterfly_delete");
		spriteWordSwallowDelete = Resources.Load<Sprite> ("word_swallow_delete");
		spriteWordLizardDelete = Resources.Load<Sprite> ("word_lizard_delete");
		spriteWordSpiderDelete = Resources.Load<Sprite> ("word_spider_delete");
		spriteWordSnailDelete = Resources.Load<Sprite> ("word_snail_delete");
		spriteWordLadybugDelete = Resources.Load<Sprite> ("word_ladybug_delete");
		spriteWordDinosaurDelete = Resources.Load<Sprite> ("word_dinosaur_delete");

		spriteWordHotdog = Resources.Load<Sprite> ("word_hotdog");
		spriteWordPizza = Resources.Load<Sprite> ("word_pizza");
		spriteWordBread = Resources.Load<Sprite> ("word_bread");
		spriteWordBake = Resources.Load<Sprite> ("word_bake");
		spriteWordButter = Resources.Load<Sprite> ("word_butter");
		spriteWordCandy = Resources.Load<Sprite> ("word_candy");
		spriteWordCake = Resources.Load<Sprite> ("word_cake");
		spriteWordCarrot = Resources.Load<Sprite> ("word_carrot");
		spriteWordEgg = Resources.Load<Sprite> ("word_egg");
		spriteWordFish = Resources.Load<Sprite> ("word_fish");
		spriteWordFruit = Resources.Load<Sprite> ("word_fruit");
		spriteWordHoney = Resources.Load<Sprite> ("word_honey");
		spriteWordHamburger = Resources.Load<Sprite> ("word_hamburger");
		spriteWordIcecream = Resources.Load<Sprite> ("word_icecream");
		spriteWordJuice = Resources.Load<Sprite> ("word_juice");
		spriteWordLollipop = Resources.Load<Sprite> ("word_lollipop");
		spriteWordLemon = Resources.Load<Sprite> ("word_lemon");

		spriteWordHotdogDelete = Resources.Load<Sprite> ("word_hotdog_delete");
		spriteWordPizzaDelete = Resources.Load<Sprite> ("word_pizza_delete");
		spriteWordBreadDelete = Resources.Load<Sprite> ("word_bread_delete");
		spriteWordBakeDelete = Resources.Load<Sprite> ("word_bake_delete");
		spriteWordButterDelete = Resources.Load<Sprite> ("word_butter_delete");
		spriteWordCandyDelete = Resources.Load<Sprite> ("word_candy_delete");
		spriteWordCakeDelete = Resources.Load<Sprite> ("word_cake_delete");
		spriteWordCarrotDelete = Resources.Load<Sprite> ("word_carrot_delete");
		spriteWordEggDelete = Resources.Load<Sprite> ("word_egg_delete");
		spriteWordFishDelete = Resources.Load<Sprite> ("word_fish_delete");
		spriteWordFruitDelete = Resources.Load<Sprite> ("word_fruit_delete");
		spriteWordHoneyDelete = Resources.Load<Sprite> ("word_honey_delete");
		spriteWordHamburgerDelete = Resources.Load<Sprite> ("word_hamburger_delete");
		spriteWordIcecreamDelete = Resources.Load<Sprite> ("word_icecream_delete");
		spriteWordJuiceDelete = Resources.Load<Sprite> ("word_juice_delete");
		spriteWordLollipopDelete = Resources.Load<Sprite> ("word_lollipop_delete");
		spriteWordLemonDelete = Resources.Load<Sprite> ("word_lemon_delete");

		spriteWordDriver = Resources.Load<Sprite> ("word_driver");
		spriteWordPilot = Resources.Load<Sprite> ("word_pilot");
		spriteWordPainter = Resources.Load<Sprite> ("word_painter");
		spriteWordReporter = Resources.Load<Sprite> ("word_reporter");
		spriteWordTranslator = Resources.Load<Sprite> ("word_translator");
		spriteWordMusician = Resources.Load<Sprite> ("word_musician");
		spriteWordArtists = Resources.Load<Sprite> ("word_artists");
		spriteWordModel = Resources.Load<Sprite> ("word_model");
		spriteWordDetective = Resources.Load<Sprite> ("word_detective");
		spriteWordClerk = Resources.Load<Sprite> ("word_clerk");
		spriteWordLinguist = Resources.Load<Sprite> ("word_linguist");
		spriteWordChemist = Resources.Load<Sprite> ("word_chemist");
		spriteWordPoet = Resources.Load<Sprite> ("word_poet");
		spriteWordMerchant = Resources.Load<Sprite> ("word_merchant");
		spriteWordLawyer = Resources.Load<Sprite> ("word_lawyer");
		spriteWordArchitect = Resources.Load<Sprite> ("word_architect");
		spriteWordMonk = Resources.Load<Sprite> ("word_monk");

		spriteWordDriverDelete = Resources.Load<Sprite> ("word_driver_delete");
		spriteWordPilotDelete = Resources.Load<Sprite> ("word_pilot_delete");
		spriteWordPainterDelete = Resources.Load<Sprite> ("word_painter_delete");
		spriteWordReporterDelete = Resources.Load<Sprite> ("word_reporter_delete");
		spriteWordTranslatorDelete = Resources.Load<Sprite> ("word_translator_delete");
		spriteWordMusicianDelete = Resources.Load<Sprite> ("word_musician_delete");
		spriteWordArtistsDelete = Resources.Load<Sprite> ("word_artists_delete");
		spriteWordModelDelete = Resources.Load<Sprite> ("word_model_delete");
		spriteWordDetectiveDelete = Resources.Load<Sprite> ("word_detective_delete");
		spriteWordClerkDelete = Resources.Load<Sprite> ("word_clerk_delete");
		spriteWordLinguistDelete = Resources.Load<Sprite> ("word_linguist_delete");
		spriteWordChemistDelete = Resources.Load<Sprite> ("word_chemist_delete");
		spriteWordPoetDelete = Resources.Load<Sprite> ("word_poet_delete");
		spriteWordMerchantDelete = Resources.Load<Sprite> ("word_merchant_delete");
		spriteWordLawyerDelete = Resources.Load<Sprite> ("word_lawyer_delete");
		spriteWordArchitectDelete = Resources.Load<Sprite> ("word_architect_delete");
		spriteWordMonkDelete = Resources.Load<Sprite> ("word_monk_delete");
	}

	/// <summary>
	/// Prefabs come from Resources and replace anything set in the inspector; the char prefab must
	/// carry WordChar, SpriteRenderer and a 2D collider, and the word prefab WordWord and
	/// SpriteRenderer.
	/// </summary>
	public void LoadPrefab ()
	{
		prefabWord = Resources.Load ("PrefabWord") as GameObject;
		prefabChar = Resources.Load ("PrefabChar") as GameObject;
	}

	/// <summary>
	/// Builds the board for the current player's level: picks the level file, starts the music,
	/// clears the pause, fills the grid and lays out the word pictures.
	/// </summary>
	public void CreateLevel ()
	{
		// Maps the player's current level ID to a puzzle file: 20 gives file 1, 40 gives 2, 60
		// gives 3, and any other ID falls back to file 1.
		int levelID = 1; // 1~3

		if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 20) {
			levelID = 1;
		} else if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 40) {
			levelID = 2;
		} else if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 60) {
			levelID = 3;
		}

		UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);

		// Clears any pause so Update handles input from the first frame of this puzzle.
		UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
	
		wordObjectList.Clear ();

		// Cells the level file does not write stay '\0', which matches no letter in
		// ChangeCharSprite and so leaves the prefab's sprite unchanged.
		char[,] charslots = new char[XNumber, YNumber];
		ReadWordLevel (levelID, ref charslots, ref wordList);
		
		GameObject goTemp;
		float posx, posy;
		
		for (int x = 0; x < XNumber; x++) {
			for (int y = 0; y < YNumber; y++) {
				goTemp = Instantiate (prefabChar);
				
				WordChar wordCharTemp = goTemp.GetComponent<WordChar> ();
				
				wordCharTemp.sr = goTemp.GetComponent<SpriteRenderer> ();
				wordCharTemp.isHighlight = false;
				
				// ChangeChar paints the normal sprite for the letter, unless the prefab's stored
				// letter already equals it.
				ChangeChar (wordCharTemp, charslots [x, y]);
				
				// Centres the grid on the offset point: with 12 cells of 48, x runs from -288 + 0
				// + 200 = -88 for column 0 to -88 + 11 * 48 = 440 for column 11, and y from -288 +
				// 50 = -238 for row 0 to 290 for row 11. XNumber / 2 is integer division, so an
				// odd count would shift the grid by half a cell.
				posx = -1 * CheckerWidth * (XNumber / 2) + x * CheckerWidth + CharOffsetX;
				posy = -1 * CheckerWidth * (YNumber / 2) + y * CheckerWidth + CharOffsetY;
				
				wordCharTemp.transform.position = new Vector3 (posx, posy, 0);
				
				// The grid keeps the cell so InitAllChar can repaint it every frame by column and
				// row.
				MapChar [x, y] = wordCharTemp;
			}
		}

		WordWord wordwordTemp = null;
		int wordCounter = 0;
		
		// Every word entry gets a picture in file order, duplicates included, and words with no
		// known sprite keep the prefab's picture.
		foreach (string strTemp in wordList) {
			goTemp = Instantiate(prefabWord);
				
			wordwordTemp = goTemp.GetComponent<WordWord>();
			
			wordwordTemp.sr = goTemp.GetComponent<SpriteRenderer>();
				
			// Spaces are stripped and letters lowered, so an entry like "Ice Cream" becomes
			// "icecream", matching both the names ChangeWordSprite checks and the lowered string
			// built in TestSelection.
			ChangeWord(wordwordTemp, strTemp.Replace(" ", string.Empty).ToLower());
			wordwordTemp.wordText = strTemp.Replace(" ", string.Empty).ToLower();
				
			posx = WordOffsetX;
			// Word pictures stack upward; with 17 words the last sits at -255 + 16 * 35 = 305.
			posy = WordOffsetY + wordCounter * WordHeight;
				
			goTemp.transform.position = new Vector3(posx, posy, 0);
				
			wordCounter++;
			
			wordObjectList.Add(wordwordTemp);			
		}
	}

	/// <summary>
	/// Reads a level text resource of key=value lines: "line0" to "line11" each give one grid row,
	/// and "word" adds a word. Blank lines and any other keys are skipped.
	/// </summary>
	public void ReadWordLevel (int levelID, ref char[,] charslots, ref List<string> wordList)
	{
		wordList.Clear ();
		
		string strPath = 	"Level/word-level" + levelID.ToString();

		// Resources.Load returns null for a missing file, and reading f.text then throws, so a
		// level ID without a matching file fails here.
		TextAsset f = (TextAsset)Resources.Load (strPath, (typeof(TextAsset)));

		string[] delimiterChars = { System.Environment.NewLine, "\r\n", "\r", "\n" };

		// Splitting on every newline style lets Windows, old Mac and Unix line endings all work;
		// any empty pieces this leaves are skipped by the check below.
		string[] lines = f.text.Split (delimiterChars, System.StringSplitOptions.None);
		
		foreach (string str in lines) {
			string strTemp = str.Trim ();

			if (strTemp == string.Empty) {
				continue;
			}
			
			// Only the text between the first and second '=' becomes the value; a recognised key
			// with no '=' after it makes the mSplit[1] access throw.
			string[] mSplit = strTemp.Split (new char[]{ '=' });

			int line = -1;
			string lineString = string.Empty;
			
			// Row keys set the row index and its text; each row fills charslots[column, row], so
			// "line0" becomes the bottom screen row and its first character the leftmost cell.
			if (mSplit [0].Trim () == "line0") {
				line = 0;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line1") {
				line = 1;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line2") {
				line = 2;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line3") {
				line = 3;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line4") {
				line = 4;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line5") {
				line = 5;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line6") {
				line = 6;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line7") {
				line = 7;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line8") {
				line = 8;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line9") {
				line = 9;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line10") {
				line = 10;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "line11") {
				line = 11;
				lineString = mSplit [1].Trim ();
			} else if (mSplit [0].Trim () == "word") {
				// Word values are kept as written here; CreateLevel removes spaces and lowers
				// letters later.
				wordList.Add (mSplit [1].Trim ());
			}
			
			// Takes exactly the first XNumber characters of the row: a shorter row throws
			// IndexOutOfRangeException, and extra characters are ignored. Only uppercase letters A
			// to Z get a sprite.
			if (line != -1) {
				for (int i=0; i<XNumber; i++) {
					charslots [i, line] = lineString [i];
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a letter sprite from the highlighted or the normal set; only uppercase 'A' to 'Z'
	/// match, and any other character leaves the current sprite in place. It never changes the
	/// cell's stored flag, so a highlighted sprite lasts only until the next InitAllChar unless
	/// isHighlight is set.
	/// </summary>
	public void ChangeCharSprite (WordChar wordchar, char chartext, bool ishighlight)
	{
		if (ishighlight == true) {
			if (chartext == 'A') {
				wordchar.sr.sprite = spriteCharHightlightA;
			} else if (chartext == 'B') {
				wordchar.sr.sprite = spriteCharHightlightB;
			} else if (chartext == 'C') {
				wordchar.sr.sprite = spriteCharHightlightC;
			} else if (chartext == 'D') {
				wordchar.sr.sprite = spriteCharHightlightD;
			} else if (chartext == 'E') {
				wordchar.sr.sprite = spriteCharHightlightE;
			} else if (chartext == 'F') {
				wordchar.sr.sprite = spriteCharHightlightF;
			} else if (chartext == 'G') {
				wordchar.sr.sprite = spriteCharHightlightG;
			} else if (chartext == 'H') {
				wordchar.sr.sprite = spriteCharHightlightH;
			} else if (chartext == 'I') {
				wordchar.sr.sprite = spriteCharHightlightI;
			} else if (chartext == 'J') {
				wordchar.sr.sprite = spriteCharHightlightJ;
			} else if (chartext == 'K') {
				wordchar.sr.sprite = spriteCharHightlightK;
			} else if (chartext == 'L') {
				wordchar.sr.sprite = spriteCharHightlightL;
			} else if (chartext == 'M') {
				wordchar.sr.sprite = spriteCharHightlightM;
			} else if (chartext == 'N') {
				wordchar.sr.sprite = spriteCharHightlightN;
			} else if (chartext == 'O') {
				wordchar.sr.sprite = spriteCharHightlightO;
			} else if (chartext == 'P') {
				wordchar.sr.sprite = spriteCharHightlightP;
			} else if (chartext == 'Q') {
				wordchar.sr.sprite = spriteCharHightlightQ;
			} else if (chartext == 'R') {
				wordchar.sr.sprite = spriteCharHightlightR;
			} else if (chartext == 'S') {
				wordchar.sr.sprite = spriteCharHightlightS;
			} else if (chartext == 'T') {
				wordchar.sr.sprite = spriteCharHightlightT;
			} else if (chartext == 'U') {
				wordchar.sr.sprite = spriteCharHightlightU;
			} else if (chartext == 'V') {
				wordchar.sr.sprite = spriteCharHightlightV;
			} else if (chartext == 'W') {
				wordchar.sr.sprite = spriteCharHightlightW;
			} else if (chartext == 'X') {
				wordchar.sr.sprite = spriteCharHightlightX;
			} else if (chartext == 'Y') {
				wordchar.sr.sprite = spriteCharHightlightY;
			} else if (chartext == 'Z') {
				wordchar.sr.sprite = spriteCharHightlightZ;
			} else {
				// NULL
			}
		} else {
			if (chartext == 'A') {
				wordchar.sr.sprite = spriteCharA;
			} else if (chartext == 'B') {
				wordchar.sr.sprite = spriteCharB;
			} else if (chartext == 'C') {
				wordchar.sr.sprite = spriteCharC;
			} else if (chartext == 'D') {
				wordchar.sr.sprite = spriteCharD;
			} else if (chartext == 'E') {
				wordchar.sr.sprite = spriteCharE;
			} else if (chartext == 'F') {
				wordchar.sr.sprite = spriteCharF;
			} else if (chartext == 'G') {
				wordchar.sr.sprite = spriteCharG;
			} else if (chartext == 'H') {
				wordchar.sr.sprite = spriteCharH;
			} else if (chartext == 'I') {
				wordchar.sr.sprite = spriteCharI;
			} else if (chartext == 'J') {
				wordchar.sr.sprite = spriteCharJ;
			} else if (chartext == 'K') {
				wordchar.sr.sprite = spriteCharK;
			} else if (chartext == 'L') {
				wordchar.sr.sprite = spriteCharL;
			} else if (chartext == 'M') {
				wordchar.sr.sprite = spriteCharM;
			} else if (chartext == 'N') {
				wordchar.sr.sprite = spriteCharN;
			} else if (chartext == 'O') {
				wordchar.sr.sprite = spriteCharO;
			} else if (chartext == 'P') {
				wordchar.sr.sprite = spriteCharP;
			} else if (chartext == 'Q') {
				wordchar.sr.sprite = spriteCharQ;
			} else if (chartext == 'R') {
				wordchar.sr.sprite = spriteCharR;
			} else if (chartext == 'S') {
				wordchar.sr.sprite = spriteCharS;
			} else if (chartext == 'T') {
				wordchar.sr.sprite = spriteCharT;
			} else if (chartext == 'U') {
				wordchar.sr.sprite = spriteCharU;
			} else if (chartext == 'V') {
				wordchar.sr.sprite = spriteCharV;
			} else if (chartext == 'W') {
				wordchar.sr.sprite = spriteCharW;
			} else if (chartext == 'X') {
				wordchar.sr.sprite = spriteCharX;
			} else if (chartext == 'Y') {
				wordchar.sr.sprite = spriteCharY;
			} else if (chartext == 'Z') {
				wordchar.sr.sprite = spriteCharZ;
			} else {
				// NULL
			}
		}
	}

	/// <summary>
	/// Stores the letter and paints its normal sprite, skipping both when the letter is unchanged;
	/// it ignores isHighlight.
	/// </summary>
	public void ChangeChar (WordChar wordchar, char chartext)
	{
		if (wordchar.charText == chartext) {
			return;
		}
		
		wordchar.charText = chartext;
		
		ChangeCharSprite(wordchar, wordchar.charText, false);
	}
	
	/// <summary>
	/// Stores the word text and paints its plain picture, skipping both when the text is unchanged.
	/// </summary>
	public void ChangeWord (WordWord wword, string wordtext)
	{

		if (wword.wordText == wordtext) {
			return;
		}
		
		wword.wordText = wordtext;
		
		ChangeWordSprite (wword, wordtext, false);
	}
	
	/// <summary>
	/// Chooses the plain or Delete picture for the word; the comparison lowers its input, and a
	/// word outside the known set leaves the sprite unchanged.
	/// </summary>
	public void ChangeWordSprite (WordWord wword, string wordtext, bool isdeleted)
	{
		if (isdeleted == true) {
			if (wordtext.ToLower () == "horse") {
				wword.sr.sprite = spriteWordHorseDelete;			
			} else if (wordtext.ToLower () == "magpie") {
				wword.sr.sprite = spriteWordMagpieDelete;			
			} else if (wordtext.ToLower () == "crocodile") {
				wword.sr.sprite = spriteWordCrocodileDelete;
			} else if (wordtext.ToLower () == "eagle") {
				wword.sr.sprite = spriteWordEagleDelete;
			} else if (wordtext.ToLower () == "owl") {
				wword.sr.sprite = spriteWordOwlDelete;
			} else if (wordtext.ToLower () == "deer") {
				wword.sr.sprite = spriteWordDeerDelete;
			} else if (wordtext.ToLower () == "bear") {
				wword.sr.sprite = spriteWordBearDelete;
			} else if (wordtext.ToLower () == "rabbit") {
				wword.sr.sprite = spriteWordRabbitDelete;
			} else if (wordtext.ToLower () == "monkey") {
				wword.sr.sprite = spriteWordMonkeyDelete;
			} else if (wordtext.ToLower () == "giraffe") {
				wword.sr.sprite = spriteWordGiraffeDelete;
			} else if (wordtext.ToLower () == "butterfly") {
				wword.sr.sprite = spriteWordButterflyDelete;
			} else if (wordtext.ToLower () == "swallow") {
				wword.sr.sprite = spriteWordSwallowDelete;
			} else if (wordtext.ToLower () == "lizard") {
				wword.sr.sprite = spriteWordLizardDelete;
			} else if (wordtext.ToLower () == "spider") {
				wword.sr.sprite = spriteWordSpiderDelete;
			} else if (wordtext.ToLower () == "snail") {
				wword.sr.sprite = spriteWordSnailDelete;
			} else if (wordtext.ToLower () == "ladybug") {
				wword.sr.sprite = spriteWordLadybugDelete;
			} else if (wordtext.ToLower () == "dinosaur") {
				wword.sr.sprite = spriteWordDinosaurDelete;
			} else if (wordtext.ToLower () == "hotdog") {
				wword.sr.sprite = spriteWordHotdogDelete;
			} else if (wordtext.ToLower () == "pizza") {
				wword.sr.sprite = spriteWordPizzaDelete;
			} else if (wordtext.ToLower () == "bread") {
				wword.sr.sprite = spriteWordBreadDelete;
			} else if (wordtext.ToLower () == "bake") {
				wword.sr.sprite = spriteWordBakeDelete;
			} else if (wordtext.ToLower () == "butter") {
				wword.sr.sprite = spriteWordButterDelete;
			} else if (wordtext.ToLower () == "candy") {
				wword.sr.sprite = spriteWordCandyDelete;
			} else if (wordtext.ToLower () == "cake") {
				wword.sr.sprite = spriteWordCakeDelete;
			} else if (wordtext.ToLower () == "carrot") {
				wword.sr.sprite = spriteWordCarrotDelete;
			} else if (wordtext.ToLower () == "egg") {
				wword.sr.sprite = spriteWordEggDelete;
			} else if (wordtext.ToLower () == "fish") {
				wword.sr.sprite = spriteWordFishDelete;
			} else if (wordtext.ToLower () == "fruit") {
				wword.sr.sprite = spriteWordFruitDelete;
			} else if (wordtext.ToLower () == "honey") {
				wword.sr.sprite = spriteWordHoneyDelete;
			} else if (wordtext.ToLower () == "hamburger") {
				wword.sr.sprite = spriteWordHamburgerDelete;
			} else if (wordtext.ToLower () == "icecream") {
				wword.sr.sprite = spriteWordIcecreamDelete;
			} else if (wordtext.ToLower () == "juice") {
				wword.sr.sprite = spriteWordJuiceDelete;
			} else if (wordtext.ToLower () == "lollipop") {
				wword.sr.sprite = spriteWordLollipopDelete;
			} else if (wordtext.ToLower () == "lemon") {
				wword.sr.sprite = spriteWordLemonDelete;
			} else if (wordtext.ToLower () == "driver") {
				wword.sr.sprite = spriteWordDriverDelete;	
			} else if (wordtext.ToLower () == "pilot") {
				wword.sr.sprite = spriteWordPilotDelete;	
			} else if (wordtext.ToLower () == "painter") {
				wword.sr.sprite = spriteWordPainterDelete;	
			} else if (wordtext.ToLower () == "reporter") {
				wword.sr.sprite = spriteWordReporterDelete;	
			} else if (wordtext.ToLower () == "translator") {
				wword.sr.sprite = spriteWordTranslatorDelete;	
			} else if (wordtext.ToLower () == "musician") {
				wword.sr.sprite = spriteWordMusicianDelete;	
			} else if (wordtext.ToLower () == "artists") {
				wword.sr.sprite = spriteWordArtistsDelete;	
			} else if (wordtext.ToLower () == "model") {
				wword.sr.sprite = spriteWordModelDelete;	
			} else if (wordtext.ToLower () == "detective") {
				wword.sr.sprite = spriteWordDetectiveDelete;	
			} else if (wordtext.ToLower () == "clerk") {
				wword.sr.sprite = spriteWordClerkDelete;	
			} else if (wordtext.ToLower () == "linguist") {
				wword.sr.sprite = spriteWordLinguistDelete;	
			} else if (wordtext.ToLower () == "chemist") {
				wword.sr.sprite = spriteWordChemistDelete;	
			} else if (wordtext.ToLower () == "poet") {
				wword.sr.sprite = spriteWordPoetDelete;	
			} else if (wordtext.ToLower () == "merchant") {
				wword.sr.sprite = spriteWordMerchantDelete;	
			} else if (wordtext.ToLower () == "lawyer") {
				wword.sr.sprite = spriteWordLawyerDelete;	
			} else if (wordtext.ToLower () == "architect") {
				wword.sr.sprite = spriteWordArchitectDelete;	
			} else if (wordtext.ToLower () == "monk") {
				wword.sr.sprite = spriteWordMonkDelete;	
			} else {
				// NULL
			}
		} else {
			if (wordtext.ToLower () == "horse") {
				wword.sr.sprite = spriteWordHorse;			
			} else if (wordtext.ToLower () == "magpie") {
				wword.sr.sprite = spriteWordMagpie;			
			} else if (wordtext.ToLower () == "crocodile") {
				wword.sr.sprite = spriteWordCrocodile;
			} else if (wordtext.ToLower () == "eagle") {
				wword.sr.sprite = spriteWordEagle;
			} else if (wordtext.ToLower () == "owl") {
				wword.sr.sprite = spriteWordOwl;
			} else if (wordtext.ToLower () == "deer") {
				wword.sr.sprite = spriteWordDeer;
			} else if (wordtext.ToLower () == "bear") {
				wword.sr.sprite = spriteWordBear;
			} else if (wordtext.ToLower () == "rabbit") {
				wword.sr.sprite = spriteWordRabbit;
			} else if (wordtext.ToLower () == "monkey") {
				wword.sr.sprite = spriteWordMonkey;
			} else if (wordtext.ToLower () == "giraffe") {
				wword.sr.sprite = spriteWordGiraffe;
			} else if (wordtext.ToLower () == "butterfly") {
				wword.sr.sprite = spriteWordButterfly;
			} else if (wordtext.ToLower () == "swallow") {
				wword.sr.sprite = spriteWordSwallow;
			} else if (wordtext.ToLower () == "lizard") {
				wword.sr.sprite = spriteWordLizard;
			} else if (wordtext.ToLower () == "spider") {
				wword.sr.sprite = spriteWordSpider;
			} else if (wordtext.ToLower () == "snail") {
				wword.sr.sprite = spriteWordSnail;
			} else if (wordtext.ToLower () == "ladybug") {
				wword.sr.sprite = spriteWordLadybug;
			} else if (wordtext.ToLower () == "dinosaur") {
				wword.sr.sprite = spriteWordDinosaur;
			} else if (wordtext.ToLower () == "hotdog") {
				wword.sr.sprite = spriteWordHotdog;
			} else if (wordtext.ToLower () == "pizza") {
				wword.sr.sprite = spriteWordPizza;
			} else if (wordtext.ToLower () == "bread") {
				wword.sr.sprite = spriteWordBread;
			} else if (wordtext.ToLower () == "bake") {
				wword.sr.sprite = spriteWordBake;
			} else if (wordtext.ToLower () == "butter") {
				wword.sr.sprite = spriteWordButter;
			} else if (wordtext.ToLower () == "candy") {
				wword.sr.sprite = spriteWordCandy;
			} else if (wordtext.ToLower () == "cake") {
				wword.sr.sprite = spriteWordCake;
			} else if (wordtext.ToLower () == "carrot") {
				wword.sr.sprite = spriteWordCarrot;
			} else if (wordtext.ToLower () == "egg") {
				wword.sr.sprite = spriteWordEgg;
			} else if (wordtext.ToLower () == "fish") {
				wword.sr.sprite = spriteWordFish;
			} else if (wordtext.ToLower () == "fruit") {
				wword.sr.sprite = spriteWordFruit;
			} else if (wordtext.ToLower () == "honey") {
				wword.sr.sprite = spriteWordHoney;
			} else if (wordtext.ToLower () == "hamburger") {
				wword.sr.sprite = spriteWordHamburger;
			} else if (wordtext.ToLower () == "icecream") {
				wword.sr.sprite = spriteWordIcecream;
			} else if (wordtext.ToLower () == "juice") {
				wword.sr.sprite = spriteWordJuice;
			} else if (wordtext.ToLower () == "lollipop") {
				wword.sr.sprite = spriteWordLollipop;
			} else if (wordtext.ToLower () == "lemon") {
				wword.sr.sprite = spriteWordLemon;
			} else if (wordtext.ToLower () == "driver") {
				wword.sr.sprite = spriteWordDriver;	
			} else if (wordtext.ToLower () == "pilot") {
				wword.sr.sprite = spriteWordPilot;	
			} else if (wordtext.ToLower () == "painter") {
				wword.sr.sprite = spriteWordPainter;	
			} else if (wordtext.ToLower () == "reporter") {
				wword.sr.sprite = spriteWordReporter;	
			} else if (wordtext.ToLower () == "translator") {
				wword.sr.sprite = spriteWordTranslator;	
			} else if (wordtext.ToLower () == "musician") {
				wword.sr.sprite = spriteWordMusician;	
			} else if (wordtext.ToLower () == "artists") {
				wword.sr.sprite = spriteWordArtists;	
			} else if (wordtext.ToLower () == "model") {
				wword.sr.sprite = spriteWordModel;	
			} else if (wordtext.ToLower () == "detective") {
				wword.sr.sprite = spriteWordDetective;	
			} else if (wordtext.ToLower () == "clerk") {
				wword.sr.sprite = spriteWordClerk;	
			} else if (wordtext.ToLower () == "linguist") {
				wword.sr.sprite = spriteWordLinguist;	
			} else if (wordtext.ToLower () == "chemist") {
				wword.sr.sprite = spriteWordChemist;	
			} else if (wordtext.ToLower () == "poet") {
				wword.sr.sprite = spriteWordPoet;	
			} else if (wordtext.ToLower () == "merchant") {
				wword.sr.sprite = spriteWordMerchant;	
			} else if (wordtext.ToLower () == "lawyer") {
				wword.sr.sprite = spriteWordLawyer;	
			} else if (wordtext.ToLower () == "architect") {
				wword.sr.sprite = spriteWordArchitect;	
			} else if (wordtext.ToLower () == "monk") {
				wword.sr.sprite = spriteWordMonk;	
			} else {
				// NULL
			}
		}
	}
	
	/// <summary>
	/// Handles one frame of input. In debug mode, or when IsCheatUser reports true, releasing F2
	/// completes the level at once without the words being found. Press runs before release and
	/// release before move, so on the frame the button comes up bMouseDown is already cleared and
	/// no preview is drawn.
	/// </summary>
	public void UserInput ()
	{
		if (UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode == true || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser() == true) {
			if (Input.GetKeyUp(KeyCode.F2) == true) {
				LevelComplete();
			}
		}

		MouseDown ();
		MouseUp ();
		MouseMove ();
	}

	public void MouseDown ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector3 mPos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (mPos);
			// A 2D ray cast with no direction from the camera ray origin acts as a
			// point test for the cell collider under the pointer; cells need 2D colliders for
			// selection to work.
			RaycastHit2D hit = Physics2D.Raycast (new Vector2 (ray.origin.x, ray.origin.y), Vector2.zero);
			
			if (hit.collider) {
				bMouseDown = true;
				
				// The hit cell's position, not the pointer, becomes the start, so the angle checks
				// compare differences between cell positions, which are multiples of CheckerWidth.
				startPoint = hit.collider.transform.position;
			}
		}
	}

	public void MouseUp ()
	{
		if (Input.GetMouseButtonUp (0)) {
			Vector3 mPos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (mPos);
			RaycastHit2D hit = Physics2D.Raycast (new Vector2 (ray.origin.x, ray.origin.y), Vector2.zero);
			
			// A release with no earlier press on a cell does nothing; a release off the grid ends
			// the drag without testing a selection.
			if (bMouseDown == true) {
				if (hit.collider) {
					endPoint = hit.collider.transform.position;
					
					// Vector2.Angle is unsigned, from 0 to 180, so 0 is a drag to the right, 180
					// to the left, 90 up or down, 45 up-right or down-right, and 135 up-left or
					// down-left. For example, a drag of (96, 96) gives 45, while (96, 48) gives
					// about 26.6 and is rejected; only exact matches pass.
					float fAngle = Vector2.Angle (endPoint - startPoint, Vector2.right);
					
					if (fAngle == 0 || fAngle == 45 || fAngle == 90 || fAngle == 135 || fAngle == 180) {
						TestSelection ();
					}
				}
				
				bMouseDown = false;
			}
		}
	}
	
	/// <summary>
	/// Reads the letters under the final drag line and, if they spell an unfound word, marks that
	/// word found and its cells highlighted.
	/// </summary>
	public void TestSelection ()
	{
		List<WordChar> hitedChars = new List<WordChar>();
		hitedChars.Clear();
		
		string strHit = string.Empty;
		// Casts from the start cell toward the end cell, as far as the distance between them, and
		// builds the string in the order the hits come back. A word laid out left to right as C,
		// A, T is therefore read as "CAT" when dragged rightward but as "TAC" when dragged
		// leftward.
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPoint, endPoint - startPoint, Vector3.Distance(startPoint, endPoint));
		
		int length = hits.Length;
		for (int i = 0 ; i < length; ++i) {
			RaycastHit2D hit = hits[i];
			
			// Every collider on the line must carry WordChar; any other collider there makes
			// GetComponent return null and the next line throw.
			WordChar wordCharTemp = hit.collider.GetComponent<WordChar>();
			
			strHit += wordCharTemp.charText;
			
			hitedChars.Add(wordCharTemp);
		}
		
		WordWord wordwordHit = null;
		
		// Grid letters are uppercase while word texts were lowered in CreateLevel, so the built
		// string is lowered before comparing.
		strHit = strHit.ToLower();
		
		// Takes the first unfound word with the same text; if a word is listed twice, each copy
		// needs its own find.
		foreach (WordWord wwTemp in wordObjectList) {
			if (wwTemp.isDeleted == true) {
				continue;
			}
			
			if (wwTemp.wordText == strHit) {
				wordwordHit = wwTemp;
				break;
			}
		}
		
		// The found cells get isHighlight set, which InitAllChar keeps showing every frame from
		// now on; a cell shared by two words stays highlighted after either is found.
		if (wordwordHit != null) {
			UnitySingletonPersistent<SoundManager>.Instance.PlayItemFound();
			
			DeleteWord(wordwordHit);
			
			WordChar wordCharTemp = null;
			
			int charCount = hitedChars.Count;
			
			for (int i=0; i<charCount; i++) {
				wordCharTemp = hitedChars[i];
				
				wordCharTemp.isHighlight = true;
			}
		}		
	}
	
	/// <summary>
	/// Flags the word as found, which CheckLevelComplete counts, and swaps in its Delete picture.
	/// </summary>
	public void DeleteWord (WordWord deletedWord)
	{
		deletedWord.isDeleted = true;
		ChangeWordSprite(deletedWord, deletedWord.wordText, true);
	}

	/// <summary>
	/// While a drag is active, follows the pointer from cell to cell. Hovering a cell updates
	/// endPoint even when the line is off-direction, but the preview is drawn only when the angle
	/// is allowed; off the grid, endPoint keeps its last value and nothing is drawn this frame.
	/// </summary>
	public void MouseMove ()
	{
		if (bMouseDown == true) {
			Vector3 mPos = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay (mPos);
			RaycastHit2D hit = Physics2D.Raycast (new Vector2 (ray.origin.x, ray.origin.y), Vector2.zero);


			if (hit.collider) {
				endPoint = hit.collider.transform.position;
				
				float fAngle = Vector2.Angle (endPoint - startPoint, Vector2.right);
				
				if (fAngle == 0 || fAngle == 45 || fAngle == 90 || fAngle == 135 || fAngle == 180) {
					HighlightSelection ();
				}
			}
		}
	}

	/// <summary>
	/// Draws the drag preview by giving each cell on the line its highlighted sprite without
	/// touching isHighlight, so the next InitAllChar removes it.
	/// </summary>
	public void HighlightSelection ()
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPoint, endPoint - startPoint, Vector3.Distance(startPoint, endPoint));
		
		int length = hits.Length;
		for (int i = 0 ; i < length; ++i) {
			RaycastHit2D hit = hits[i];
			
			WordChar wordCharTemp = hit.collider.GetComponent<WordChar>();
			
			ChangeCharSprite(wordCharTemp, wordCharTemp.charText, true);
		}
	}

	/// <summary>
	/// True only when every word is flagged found; an empty word list counts as complete at once.
	/// </summary>
	public bool CheckLevelComplete ()
	{
		foreach (WordWord wwTemp in wordObjectList) {
			if (wwTemp.isDeleted == false) {
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Plays the completion sound and switches the panel so only the continue button shows. It is
	/// reached from the delayed routine, from F2 or from the skip button, and it sets isCleared
	/// itself so each path stops further input.
	/// </summary>
	public void LevelComplete ()
	{
		UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete ();
		
		isCleared = true;

		UITimePanel.SetActive(false);
		
		UIDescription.SetActive (false);
		UIButtonContinue.SetActive(true);
		UIButtonMenu.SetActive (false);
		UIButtonSkip.SetActive (false);
	}
	
	/// <summary>
	/// Completes the level without the remaining words being found; ProcessSkip makes the skip
	/// button visible once the countdown ends.
	/// </summary>
	public void ButtonSkipClicked ()
	{
		LevelComplete ();
	}
}
