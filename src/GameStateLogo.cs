/*
 * Runs the startup sequence: on entry it loads splash images from StreamingAssets into a numbered
 * dictionary, loads the title and button sprites used by the menus, and shows the logo dialog.
 * Update then drives two phases chosen by logoState. In the Logo phase each sprite stays for the
 * configured logo duration before the next key is shown, and after the last one the loading dialog
 * appears. In the Loading phase a bar fills over 2.5 seconds, and once full the state system
 * switches to the main menu. startTime is shared by both phases and reset at each step, so their
 * timers do not overlap.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameStateLogo : FSMGameState {

    /// <summary>
    /// Time.time at which the current logo or the loading bar started; both phases measure elapsed
    /// time from it.
    /// </summary>
    public float startTime = 0.0f;

    /// <summary>
    /// Chooses which Update handler runs; set to Logo in OnEnter and to Loading once every logo has
    /// been shown.
    /// </summary>
    private LogoState logoState;
    private Image loadingBarImage;

    /// <summary>
    /// Key of the logo on screen; keys run from 1 to Count without gaps, so reaching Count means
    /// the last logo is showing.
    /// </summary>
    private int logoIndex = 1;
    /// <summary>
    /// Logo sprites in display order from key 1: publisher splashes first, then the developer logo.
    /// </summary>
    private Dictionary<int, Sprite> logoSpritesDict = new Dictionary<int, Sprite>();

    public GameStateLogo() : base()
    {
        stateType = GAMESTATETYPE.GameStateLogo;
    }

    public override void OnEnter()
    {
        // Clearing keeps keys starting at 1 on re-entry; otherwise the splash loader would add key
        // 1 again and Dictionary.Add would throw.
        logoSpritesDict.Clear();

        logoState = LogoState.Logo;

        logoIndex = 1;

        // Cached here; StartLoadingScreen looks it up again only if it is still null.
        loadingBarImage = UnitySingletonPersistent<UIManager>.Instance.dialogLoading.transform.Find("LoadingBar").GetComponent<Image>();

        // All image files are read here, in the entry frame, before the logo dialog is shown.
        LoadPublisherLogo();
        LoadGameLogo();
        LoadGameButtons();

        UnitySingletonPersistent<UIManager>.Instance.dialogLogo.SetActive(true);
        UnitySingletonPersistent<UIManager>.Instance.dialogLoading.SetActive(false);

        // Starts the timer of the first logo.
        startTime = Time.time;
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogLogo.SetActive(false);
        UnitySingletonPersistent<UIManager>.Instance.dialogLoading.SetActive(false);
    }

    public override void Update()
    {
        if (logoState == LogoState.Logo)
        {
            ProcessLogoState();
        }
        else if (logoState == LogoState.Loading)
        {
            ProcessLoadingState();
        }
    }

    public void  ProcessLogoState()
    {
        // The test uses >, so each logo stays at least the full duration; with 3 seconds and two
        // logos, the second appears after about 3 s and loading starts after about 6 s.
        if (Time.time - startTime > UnitySingletonPersistent<ConfigManager>.Instance.GetLogoDuration())
        {
            // logoIndex equals Count once the last key is on screen, so this ends the logo phase
            // instead of advancing past the last key.
            if (logoIndex >= logoSpritesDict.Count)
            {
                logoState = LogoState.Loading;
                StartLoadingScreen();
            }
            else
            {
                // Advance first, then show: keys are 1-based, so index 2 is the second logo.
                logoIndex++;
                UnitySingletonPersistent<UIManager>.Instance.dialogLogo.GetComponent<Image>().sprite = logoSpritesDict[logoIndex];
                // Restarting the timer gives each logo its own full duration.
                startTime = Time.time;
            }
        }
    }

    public void  ProcessLoadingState()
    {
        // The bar is driven by elapsed time alone: 1.25 s after it starts, the fill is 1.25 / 2.5
        // = 0.5.
        float totalLoadingTime = 2.5f;

        float fillAmount = (Time.time - startTime) / totalLoadingTime;
        
        // Clamping lets the exact comparison below succeed; at 2.6 s the ratio 1.04 becomes 1.0.
        if(fillAmount >= 1.0f)
        {
            fillAmount = 1.0f;
        }

        loadingBarImage.fillAmount = fillAmount;

        // The state changes in the same frame the bar is drawn full.
        if (fillAmount == 1.0f)
        {
            UnitySingletonPersistent<StateManager>.Instance.GetGameStateSystem().ChangeState(GAMESTATETYPE.GameStateMainMenu);
        }
    }

    /// <summary>
    /// Swaps the logo dialog for the loading dialog and restarts the timer so the bar fills from
    /// zero.
    /// </summary>
    public void  StartLoadingScreen()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogLogo.SetActive(false);
        UnitySingletonPersistent<UIManager>.Instance.dialogLoading.SetActive(true);

        // Fallback lookup in case the reference cached in OnEnter is missing.
        if (loadingBarImage == null)
        {
            loadingBarImage = UnitySingletonPersistent<UIManager>.Instance.dialogLoading.transform.Find("LoadingBar").GetComponent<Image>();
        }

        loadingBarImage.fillAmount = 0.0f;

        startTime = Time.time;
    }

    /// <summary>
    /// Scans splash1 to splash10 in the branding folder, preferring .jpg over .png for the same
    /// number, and numbers the found files consecutively; if only splash2.png and splash5.jpg
    /// exist, they get keys 1 and 2.
    /// </summary>
    public void LoadPublisherLogo()
    {
        // publisher logo .png or .jpg
        string path = Application.streamingAssetsPath + "/branding/";

        // 1366 * 768 max 10 images

        // overwrite a logo as you wish but width and height must be same

        // Try .jpg first, then .png
        var j = 0;
        for (int i =1; i < 11; i++)
        {
            string fileName = path + "splash" + i.ToString() + ".jpg";

            if (! File.Exists(fileName))
            {
                fileName = path + "splash" + i.ToString() + ".png";
            }

            if (File.Exists(fileName))
            {
                byte[] texBytes;
                // The 1366x768 size is only a starting value; LoadImage resizes the texture to the
                // file's own size, and the sprite rect uses tex.width and tex.height.
                Texture2D tex = new Texture2D(1366, 768);
                texBytes = System.IO.File.ReadAllBytes(fileName);
                tex.LoadImage(texBytes);

                Vector2 pivot = new Vector2(0.5f, 0.5f);
                // A pixels-per-unit value of 1 maps one texture pixel to one world unit.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1);

                j += 1;
                logoSpritesDict.Add(j, sprite);
            }
        }

        // The developer logo is added after the splashes, so it is shown last.
        LoadDeveloperLogo();

        if (logoSpritesDict.Count > 0)
        {
            logoIndex = 1;
            // Shows the first logo at once, so it is in place when the logo dialog opens.
            UnitySingletonPersistent<UIManager>.Instance.dialogLogo.GetComponent<Image>().sprite = logoSpritesDict[logoIndex];
        }
    }

    // overwrite developer logo file name as you wish but the width and height must be same
    public void LoadDeveloperLogo()
    {
        // DeveloperLogo.jpg must exist: unlike the splash files it has no existence check, and
        // ReadAllBytes throws when the file is absent.
        string devLogoFileName = Application.streamingAssetsPath + "/DeveloperLogo.jpg";

        byte[] texBytes;
        Texture2D tex = new Texture2D(1366, 768);
        texBytes = System.IO.File.ReadAllBytes(devLogoFileName);
        tex.LoadImage(texBytes);

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1);
        // Keyed Count+1 so it follows the last splash without a gap, or takes key 1 when no splash
        // was found.
        logoSpritesDict.Add(logoSpritesDict.Count+1, sprite);

    }

    /// <summary>
    /// Picks the title image: English uses Global/mainmenu_title_english.png, while any other
    /// language uses Localized/mainmenu_title_&lt;language in lowercase&gt;.png when that file
    /// exists and falls back to the English file otherwise.
    /// </summary>
    public void LoadGameLogo()
    {
        // 1379pw x 547ph this .png file is transparent
        // You must overwrite it with your own logo
        //  mainmenu_title_(language).png

        // language names follows lowercase in image names
        string path = Application.streamingAssetsPath + "/Global/mainmenu_title_english.png";

        // 1379 * 547

        if (UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() == "english")
        {

        }
        else //localised language
        {
            // words : because Save functions uses / signs for file paths
            string languagePath = Application.streamingAssetsPath + "/Localized/mainmenu_title_" + UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() + ".png";

            if (File.Exists(languagePath))
            {
                path = languagePath;
            }
        }

        byte[] texBytes;
        Texture2D tex = new Texture2D(1379, 547);
        texBytes = System.IO.File.ReadAllBytes(path);
        tex.LoadImage(texBytes);

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1);

        // The sprite is set on the Title image of the main menu dialog, not on the logo dialog.
        Image gameTitleImage = UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform.Find("Title").GetComponent<Image>();
        gameTitleImage.sprite = sprite;
    }

    /// <summary>
    /// Each call names a path under the canvas root and a button object; the width and height only
    /// seed the texture, which LoadImage resizes to the file.
    /// </summary>
    public void LoadGameButtons()
    {
        // ButtonMainMenuContinue > 301x62
        LoadGameButton("MainMenuBackground", "ButtonMainMenuContinue", 301, 62);
        LoadGameButton("MainMenuBackground", "ButtonMainMenuChangePlayer", 301, 62);
        LoadGameButton("MainMenuBackground", "ButtonMainMenuOptions", 301, 62);
        LoadGameButton("MainMenuBackground", "ButtonMainMenuGiftShop", 301, 62);
        LoadGameButton("MainMenuBackground", "ButtonMainMenuQuit",301,62);

        LoadGameButton("MainLevelPanel", "ButtonLevelGiftShop", 214, 48);
        LoadGameButton("MainLevelPanel", "ButtonLevelMenu", 214, 48);
        LoadGameButton("MainLevelPanel", "ButtonLevelSuperHint", 214, 48);
        LoadGameButton("MainLevelPanel", "ButtonLevelHint", 214, 48);

        LoadGameButton("DifferUIBackground/LevelPanel", "DifferButtonMenu", 214, 48);
        LoadGameButton("DifferUIBackground/LevelPanel", "DifferButtonHint", 214, 48);
        LoadGameButton("DifferUIBackground/LevelPanel", "DifferButtonSkip", 214, 48);
        LoadGameButton("DifferUIBackground/LevelPanel", "DifferButtonContinue", 288, 48);

        LoadGameButton("ChangePlayerBackground", "ButtonChangePlayerNew", 176, 48);
        LoadGameButton("ChangePlayerBackground", "ButtonChangePlayerDelete", 176, 48);
        LoadGameButton("ChangePlayerBackground", "ButtonChangePlayerOk", 176, 48);
        LoadGameButton("OptionsBackground", "ButtonOptionsBack", 288, 48);
        LoadGameButton("NewPlayerBackground", "ButtonNewPlayerOk", 288, 48);
        LoadGameButton("GiftBackground", "ButtonGiftShopBack", 288, 48);

        // Fifteen buy buttons all share one ButtonBuy image through the overload that takes an
        // image name.
        for (int i = 1; i < 16; i++)
        {
            LoadGameButton("GiftBackground", "ButtonBuy" + i.ToString(), "ButtonBuy", 176, 48);
        }

        LoadGameButton("PopMenuBackground", "ButtonPopMenuResume",301,62);
        LoadGameButton("PopMenuBackground", "ButtonPopMenuOptions",301,62);
        LoadGameButton("PopMenuBackground", "ButtonPopMenuMainmenu",301,62);
        LoadGameButton("MapBackground", "ButtonMapMenu", 288, 48);
        LoadGameButton("ConfirmBackground", "ButtonConfirmCancel", 288, 48);
        LoadGameButton("ConfirmBackground", "ButtonConfirmOk", 288, 48);
        LoadGameButton("MessageBackground", "ButtonMessageOk", 288, 48);
        LoadGameButton("LevelCompleteBackground", "ButtonLevelCompleteOk",288,48);
        LoadGameButton("ThankYouBackground/ThankYouDialog", "ButtonThankYouOk",288,48);
        LoadGameButton("PuzzleUIBackground", "PuzzleButtonMenu", 214, 48);
        LoadGameButton("PuzzleUIBackground", "PuzzleButtonSkip", 214, 48);
        LoadGameButton("PuzzleUIBackground", "PuzzleButtonContinue", 288, 48);

        LoadGameButton("TutorialBackground", "ButtonTutorialOk", 288, 48);
    }

    // for use words like "ButtonBack" as a image surface
    private void LoadGameButton(string parentName,string buttonName,int width, int height)
    {
        // Files are named <buttonName>_<language>.png; the English file in Global is both the
        // default and the fallback when no localized file exists.
        string path = Application.streamingAssetsPath + "/Global/" + buttonName + "_english.png";
       
        // check language
        // language names follows lowercase in image names
        if (UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() != "english")
        {
            // words : because Save functions uses / signs for file paths
            string languagePath = Application.streamingAssetsPath + "/Localized/" + buttonName + "_" + UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() + ".png";

            if (File.Exists(languagePath))
            {
                path = languagePath;
            }
        }

        byte[] texBytes;
        Texture2D tex = new Texture2D(width, height);
        texBytes = System.IO.File.ReadAllBytes(path);
        tex.LoadImage(texBytes);

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1);

        // The lookup starts at the parent of the main menu dialog, so parentName is relative to
        // that root, for example DifferUIBackground/LevelPanel/DifferButtonHint; a wrong path
        // makes Find return null and this line throws.
        UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform.parent.Find(parentName+"/"+ buttonName).GetComponent<Image>().sprite = sprite;
        
    }

    // for use some images surface for one button instance
    private void LoadGameButton(string parentName,string buttonName,string imgName,int width,int height)
    {
        // Same lookup as the other overload, but the file name comes from imgName, so several
        // buttons can share one image.
        string path = Application.streamingAssetsPath + "/Global/" + imgName + "_english.png";

        // check language
        // language names follows lowercase in image names
        if (UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() != "english")
        {
            // words : because Save functions uses / signs for file paths
            string languagePath = Application.streamingAssetsPath + "/Localized/" + imgName + "_" + UnitySingletonPersistent<ConfigManager>.Instance.GetLanguage().ToString().ToLower() + ".png";

            if (File.Exists(languagePath))
            {
                path = languagePath;
            }
        }

        byte[] texBytes;
        Texture2D tex = new Texture2D(width, height);
        texBytes = System.IO.File.ReadAllBytes(path);
        tex.LoadImage(texBytes);

        Vector2 pivot = new Vector2(0.5f, 0.5f);
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot, 1);

        UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.transform.parent.Find(parentName + "/" + buttonName).GetComponent<Image>().sprite = sprite;
    }
   
}
