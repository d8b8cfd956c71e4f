/*
 * Holds the dialogs, sprites and option controls assigned in the inspector, plus text fields that
 * other code fills. At Start it chooses the cursor from the ConfigManager setting.
 * RefreshPlayerListbox fills eight fixed player slots from ConfigManager's user list and
 * highlights the current player. SetUIFrom and GetUIFrom record, for five dialogs, which UIFROM
 * place opened each one, keyed by fixed strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : UnitySingletonPersistent<UIManager>
{
	public string strConfirmText;
	public string messageText;
	public string tutorialText;
	public string messageFrom;

	public Texture2D cursorTexture;

	public GameObject dialogChangePlayer;
	public GameObject dialogNewPlayer;
	public GameObject dialogMainMenu;
	public GameObject dialogOptions;
	public GameObject dialogGift;
	public GameObject dialogPopMenu;
	public GameObject dialogMap;
	public GameObject dialogConfirm;
	public GameObject dialogMessage;
	public GameObject dialogTutorial;

	public GameObject dialogLogo;
	public GameObject dialogLoading;
	public GameObject dialogThankYou;

	public GameObject dialogLevelComplete;
	public GameObject dialogMainLevelPanel;
	public GameObject dialogDifferLevelPanel;
	public GameObject dialogPuzzleLevelPanel;

	public Sprite spriteCasualGray;
	public Sprite spriteCasualLight;
	public Sprite spriteChallengeGray;
	public Sprite spriteChallengeLight;

	public Slider sliderMusic;
	public Slider sliderAmbience;
	public Slider sliderSound;

	public Toggle toggleFullScreen;
	public Toggle toggleCustomCursor;


	/// <summary>
	/// All five start as None until SetUIFrom records an origin.
	/// </summary>
	UIFROM dialogNewPlayerFrom = UIFROM.None;
	UIFROM dialogOptionsFrom = UIFROM.None;
	UIFROM dialogGiftShopFrom = UIFROM.None;
	UIFROM dialogConfirmFrom = UIFROM.None;
	UIFROM dialogPopMenuFrom = UIFROM.None;
    
	public string selectedGameMode = "casual";

	public void Init()
	{
	}

	void Start()
	{
		if (UnitySingletonPersistent<ConfigManager>.Instance.isCustomCursor) {
			// The cursor's hotspot is its top-left corner; passing null instead restores the
			// system cursor.
			Cursor.SetCursor(UnitySingletonPersistent<UIManager>.Instance.cursorTexture, Vector2.zero, CursorMode.Auto);
		} else {
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		}
	}

	// Update is called once per frame
	void Update()
	{
        
	}

	public void RefreshPlayerListbox()
	{
		// Alpha 0 hides a slot's background, and the highlight is white at alpha 100 of 255.
		Color clearColor = new Color32(255, 255, 255, 0);
		Color hightlightColor = new Color32(255, 255, 255, 100);


		// Slots are the children Player1 to Player8 and take users 0 to 7. Users past the eighth
		// are not shown, and slots beyond the list are blanked.
		for (int i = 1; i < 9; i++) {
			Transform panel = dialogChangePlayer.transform.Find("Player" + i.ToString());

			Image img = panel.GetComponent<Image>();
			InputField nameField = panel.GetComponent<InputField>();
			if (i <= UnitySingletonPersistent<ConfigManager>.Instance.userList.Count) {
				nameField.text = UnitySingletonPersistent<ConfigManager>.Instance.userList[i - 1].Trim();
			} else {
				nameField.text = string.Empty;
			}
			img.color = clearColor;
			// The non-empty test stops blank slots from being highlighted when no player name is
			// set. The comparison uses the trimmed stored name.
			if (nameField.text == UnitySingletonPersistent<PlayerManager>.Instance.playerName && UnitySingletonPersistent<PlayerManager>.Instance.playerName != string.Empty) {
				img.color = hightlightColor;
			}
		}
	}

	/// <summary>
	/// A key outside the five known strings is ignored.
	/// </summary>
	public void SetUIFrom(string _which, UIFROM _from)
	{
		if (_which == "DialogNewPlayerFrom") {
			dialogNewPlayerFrom = _from;
			return;
		}
		if (_which == "DialogOptionsFrom") {
			dialogOptionsFrom = _from;
			return;
		}
		if (_which == "DialogGiftShopFrom") {
			dialogGiftShopFrom = _from;
			return;
		}
		if (_which == "DialogConfirmFrom") {
			dialogConfirmFrom = _from;
			return;
		}
		if (_which == "DialogPopMenuFrom") {
			dialogPopMenuFrom = _from;
			return;
		}
    
	}

	public UIFROM GetUIFrom(string _which)
	{
		if (_which == "DialogNewPlayerFrom") {
			return dialogNewPlayerFrom;
		}
		if (_which == "DialogOptionsFrom") {
			return dialogOptionsFrom;
		}
		if (_which == "DialogGiftShopFrom") {
			return dialogGiftShopFrom;
		}
		if (_which == "DialogConfirmFrom") {
			return dialogConfirmFrom;
		}
		if (_which == "DialogPopMenuFrom") {
			return dialogPopMenuFrom;
		}
		// Any unknown key reads back as None.
		return UIFROM.None;
	}
}
