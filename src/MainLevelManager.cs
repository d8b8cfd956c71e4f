/*
 * Runs one hidden-object level. Start clears the shared object pool, then CreateLevel shows the
 * scene picked from the player's level ID, loads its sprites, has LevelManager build the
 * hidden-object list and fills six item buttons from it. Each frame that is neither paused nor
 * cleared, Update runs the level-1 tutorial, turns clicks on 2D colliders into finds of listed
 * items, cats or the animal board, and refills an emptied button. Once every hidden object is
 * Founded, it waits three seconds before LevelComplete scores stars and saves. Progress lives in
 * per-scene digit strings on the current player, saved through PlayerManager.SavePlayerData after
 * each find. Sub-scenes Sub2–Sub4 open with a black overlay and close themselves when the periodic
 * sidebar refresh finds nothing left in them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

//-------------------------------------------------------------------------
    public class MainLevelManager:MonoBehaviour {
        /// <summary>
        /// Set when the level is finished, by Update's completion check or the F2 cheat. Once true,
        /// Update returns at its top, so input, refills and UI updates stop for the rest of the
        /// scene.
        /// </summary>
        public bool bCleared = false;
        /// <summary>
        /// Keeps ProcessTutorial running each frame. It is cleared only when the third tutorial
        /// step is shown. On any level ID other than 1, ProcessTutorial just returns.
        /// </summary>
        private bool bWaitTutorial = true;
        /// <summary>
        /// HideAllSubScene acts only while this is InLevel. CreateLevel sets InLevel and
        /// LevelComplete sets LevelComplete.
        /// </summary>
        public LevelState levelState;

        public GameObject levelsObject;
        /// <summary>
        /// Filled by ResetButtonItems with ButtonItem1–ButtonItem6 in that order.
        /// BringNewButtonItem and the hint particle both scan it front to back.
        /// </summary>
        public List<ButtonItem> buttonItemList = new List<ButtonItem>();
        /// <summary>
        /// Items glowing from the last super hint. The list is emptied at each new super hint, and
        /// every item in it gets EndSuperHint whenever an item, cat or animal board is found.
        /// </summary>
        public List<HiddenItem> superHintHiddenItemList = new List<HiddenItem>();

        public Text textCoins;
        public Text textTopBox;
        /// <summary>
        /// Recounted from zero in every CheckSuccess call, so the "x/y" top box in UpdateUI shows
        /// the count from the same frame.
        /// </summary>
        private int foundedCount;
        /// <summary>
        /// Sums itemFoundBonus for each listed item found; CreateLevel resets it to 0.
        /// </summary>
        private int itemCoins;
        /// <summary>
        /// Set by either hint button. If it is still false at LevelComplete, the player gets
        /// eagleEyeBonus coins.
        /// </summary>
        private bool bUsedHint;
        /// <summary>
        /// Counts the animal board as found, from the saved digit in ResetAnimalBoard or from a
        /// click in AnimalBoardFound. A value of exactly 1 earns the third star.
        /// </summary>
        private int ABFoundedCount;
        /// <summary>
        /// Counts found cats: saved digits counted by ResetCats plus clicks handled in CatFound. A
        /// value of exactly 3 earns the second star.
        /// </summary>
        private int CatsFoundedCount;
        /// <summary>
        /// Sidebar buttons for the three sub-scenes, cached by ResetSidebar. RefreshSidebar does
        /// nothing while any of them is null.
        /// </summary>
        private Transform transButtonSub2;
        private Transform transButtonSub3;
        private Transform transButtonSub4;
        /// <summary>
        /// Time of the last sidebar refresh. UpdateUI uses it to refresh at most once every 0.8
        /// seconds.
        /// </summary>
        private float sidebarTime;
        /// <summary>
        /// Which scene is in front. HideAllSubScene resets it to Sub1, the hint and sidebar buttons
        /// change it, and RefreshSidebar uses it to pick the open sub-scene to auto-close.
        /// </summary>
        private SubSceneState currentSubScene;

        /// <summary>
        /// ProcessTutorial sets these three flags in order. IsHiddenObject ignores level-1 clicks
        /// until the first is set, and GetTutorialNumber maps them to 0–3.
        /// </summary>
        private bool bShowTutorial1 = false;
        private bool bShowTutorial2 = false;
        private bool bShowTutorial3 = false;
        /// <summary>
        /// Reference time for the next tutorial wait. ProcessTutorial resets it whenever a step is
        /// shown, so each delay counts from the previous step.
        /// </summary>
        private float fStartTime;

        //-------------------------------------------------------------------------

        private void Start() {
            
            // Clears the shared ObjectManager before the level is built. CreateParticleSystem
            // later draws fly particles from this pool.
            UnitySingletonPersistent<ObjectManager>.Instance.Clear();

            // Text fields left unassigned in the Inspector are looked up by path under the main
            // level panel. UpdateUI repeats the lookup if they are null later.
            if (this.textCoins == null) {
                this.textCoins = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("TextCoins").GetComponent<Text>();
            }

            if (this.textTopBox == null) {
                this.textTopBox = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("TopBox/TopBoxText").GetComponent<Text>();
            }

            // Resets tutorial progress and starts the 2-second clock that ProcessTutorial measures
            // its first step against.
            this.bWaitTutorial = true;
            this.bShowTutorial1 = false;
            this.bShowTutorial2 = false;
            this.bShowTutorial3 = false;
            this.fStartTime = Time.time;

            // Loads the fly-particle prefab used by CreateParticleSystem. CreateLevel then builds
            // the scene and resets all per-level state.
            LoadPrefab();
            CreateLevel();
        }

        /// <summary>
        /// Frame order matters. Input can mark items Founded, BringNewButtonItem refills an emptied
        /// button, CheckSuccess then recounts finds into foundedCount, and UpdateUI shows that
        /// count in the same frame.
        /// </summary>
        private void Update() {
            // ProcessTutorial sets this pause whenever it opens a step. While the pause holds, no
            // input, refill or completion check runs.
            if (UnitySingletonPersistent<LevelManager>.Instance.bPaused) {
                return;
            }

            if (this.bCleared) {
                return;
            }

            // Tutorial steps are checked only while the game is in GameStatePlayLevel. Each step
            // switches to GameStateTutorial, so no further step can fire until that state is left
            // again.
            if(this.bWaitTutorial && UnitySingletonPersistent<StateManager>.Instance.GetGameStateSystem().CurrentStateType ==  GAMESTATETYPE.GameStatePlayLevel) {
                ProcessTutorial();
            }

            UserInput();

            BringNewButtonItem();
            
            // Because bCleared makes every later Update return at once, this branch runs on at
            // most one frame.
            if (CheckSuccess()) {
                this.bCleared = true;
                // The three-second delay lets the final find play out before ShowLevelComplete
                // hides the main panel.
                StartCoroutine(StartComplete(3.0f));
            }

            //---- update UI
            UpdateUI();
        }

        /// <summary>
        /// Runs the three-step tutorial for level ID 1 only. Each step waits on fStartTime, pauses
        /// LevelManager, writes localized text into UIManager.tutorialText, shows its overlay and
        /// arrows, and switches to GameStateTutorial. Resetting fStartTime inside a step also keeps
        /// the next step's time check from passing in the same call. Example: step 1 fires at 2.1
        /// s; step 2 then needs Time.time above 4.1 s.
        /// </summary>
        public void ProcessTutorial() {
            if( UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID != 1) {
                return;
            }
            
            // Step 1 fires more than 2 seconds after Start. Its text joins two localized messages
            // with a blank line between them.
            if( (Time.time - this.fStartTime) > 2.0f && !this.bShowTutorial1) {
                UnitySingletonPersistent<LevelManager>.Instance.bPaused = true;
                this.bShowTutorial1 = true;
                this.fStartTime = Time.time;
                UnitySingletonPersistent<UIManager>.Instance.tutorialText = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("tutorial_message1") + "\r\n\r\n";
                UnitySingletonPersistent<UIManager>.Instance.tutorialText += UnitySingletonPersistent<LanguageManager>.Instance.GetValue("tutorial_message2");
                ActiveTutorial1();
                UnitySingletonPersistent<StateManager>.Instance.ChangeState(GAMESTATETYPE.GameStateTutorial);
            }

            // Step 2 also needs the Sub2 sidebar button to be visible. RefreshSidebar shows it
            // when Sub2 still holds an active cat or board, or an ID of a listed object.
            if( (Time.time - this.fStartTime) > 2.0f && this.bShowTutorial1 && !this.bShowTutorial2 && UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("SideBar/ButtonSub2").gameObject.activeSelf) {
                UnitySingletonPersistent<LevelManager>.Instance.bPaused = true;
                this.bShowTutorial2 = true;
                this.fStartTime = Time.time;
                UnitySingletonPersistent<UIManager>.Instance.tutorialText = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("tutorial_message3");
                ActiveTutorial2();
                UnitySingletonPersistent<StateManager>.Instance.ChangeState(GAMESTATETYPE.GameStateTutorial);
            }

            // Step 3 waits 5 seconds after step 2 and needs coins of at least priceDict[5] and a
            // currentGifts string equal to the fifteen '0' characters shown. Until all of these
            // hold, bWaitTutorial stays true and the check repeats every frame.
            if( this.bShowTutorial1 && this.bShowTutorial2 && (Time.time - this.fStartTime) > 5.0f && UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins >= UnitySingletonPersistent<ConfigManager>.Instance.priceDict[5] && UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentGifts == "000000000000000") {
                UnitySingletonPersistent<LevelManager>.Instance.bPaused = true;
                this.bShowTutorial3 = true;
                this.fStartTime = Time.time;
                // Clearing bWaitTutorial ends the tutorial; from now on Update no longer calls
                // ProcessTutorial.
                this.bWaitTutorial = false;

                UnitySingletonPersistent<UIManager>.Instance.tutorialText = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("tutorial_message4");
                ActiveTutorial3();
                UnitySingletonPersistent<StateManager>.Instance.ChangeState(GAMESTATETYPE.GameStateTutorial);
            }
        }

        /// <summary>
        /// Each Active method turns on the Black_Overlay_Tutorial under Level1, which LoadLevel
        /// loads hidden, then shows its Tutorial group and plays the named arrow animator states.
        /// ProcessTutorial calls them only for level ID 1.
        /// </summary>
        public void ActiveTutorial1() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial1").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial1/Tutorial_Arrow1").GetComponent<Animator>().Play("Arrow1");
            this.levelsObject.transform.Find("Tutorial1/Tutorial_Arrow2").GetComponent<Animator>().Play("Arrow2");
        }

        public void ActiveTutorial2() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial2").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial2/Tutorial_Arrow3").GetComponent<Animator>().Play("Arrow3");
        }

        public void ActiveTutorial3() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial3").gameObject.SetActive(true);
            this.levelsObject.transform.Find("Tutorial3/Tutorial_Arrow4").GetComponent<Animator>().Play("Arrow4");
        }

        /// <summary>
        /// Reverses ActiveTutorial1. It hides the shared tutorial overlay and the Tutorial1 group
        /// and calls StopPlayback on both arrow animators; the other two Deactive methods do the
        /// same for their own group.
        /// </summary>
        public void DeactiveTutorial1() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial1").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial1/Tutorial_Arrow1").GetComponent<Animator>().StopPlayback();
            this.levelsObject.transform.Find("Tutorial1/Tutorial_Arrow2").GetComponent<Animator>().StopPlayback();
        }

        public void DeactiveTutorial2() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial2").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial2/Tutorial_Arrow3").GetComponent<Animator>().StopPlayback();
        }

        public void DeactiveTutorial3() {
            this.levelsObject.transform.Find("Level1/Black_Overlay_Tutorial").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial3").gameObject.SetActive(false);
            this.levelsObject.transform.Find("Tutorial3/Tutorial_Arrow4").GetComponent<Animator>().StopPlayback();
        }

        /// <summary>
        /// Started from Update after the last find. Waits _delaySeconds of scaled time, then also
        /// waits out any pause, before scoring.
        /// </summary>
        private IEnumerator StartComplete(float _delaySeconds) {
            yield return new WaitForSeconds(_delaySeconds);
            // A pause menu or gift shop opened meanwhile holds the level-complete screen until play resumes.
            while (UnitySingletonPersistent<LevelManager>.Instance.bPaused) {
                yield return null;
            }
            LevelComplete();
        }

        /// <summary>
        /// Awards the no-hint bonus, scores 1–3 stars, advances the scene's play count and star
        /// digits in the player strings, saves, and fills the level-complete dialog. The F2 cheat
        /// also calls it directly, skipping the delay.
        /// </summary>
        public void LevelComplete() {
            UnitySingletonPersistent<SoundManager>.Instance.PlayLevelComplete();

            if(bUsedHint == false) {
                UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins += UnitySingletonPersistent<ConfigManager>.Instance.eagleEyeBonus;
            }

            // Stars start at 1 and each of the two checks adds at most one, so stars always ends
            // at 1–3 and the empty else below is never taken. Example: all three cats but no board
            // gives 2.
            int stars = 1;
            if (this.CatsFoundedCount == 3 ) {
                stars++;
            }

            if (this.ABFoundedCount == 1) {
                stars++;
            }

            // Level IDs map two to a scene by integer division. IDs 1 and 2 give scene 1 and IDs 5
            // and 6 give scene 3, so ID 5 gives sceneIndex 2. The player strings hold one
            // character per scene at that index.
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            int sceneIndex = _currentLevelID - 1;

            char[] levelHistory = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.levelHistory.ToCharArray();
            // The scene's digit counts completions: '0'→'1'→'2'→'3'. Any other character,
            // including '3', becomes '4', so the count stays at '4' from then on.
            if (levelHistory[sceneIndex] == '0') {
                levelHistory[sceneIndex] = '1';
            } else if (levelHistory[sceneIndex] == '1') {
                levelHistory[sceneIndex] = '2';
            } else if (levelHistory[sceneIndex] == '2') {
                levelHistory[sceneIndex] = '3';
            } else {
                levelHistory[sceneIndex] = '4';
            }
            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.levelHistory = new string(levelHistory);

            // The scene's star digit is set to this run's stars, replacing whatever was stored
            // before.
            char[] currentStars = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentStars.ToCharArray();
            if (stars == 1) {
                currentStars[sceneIndex] = '1';
            } else if (stars == 2) {
                currentStars[sceneIndex] = '2';
            } else if (stars == 3) {
                currentStars[sceneIndex] = '3';
            } else {
                
            }
            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentStars = new string(currentStars);
            UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

            // From here on HideAllSubScene does nothing, because levelState is no longer InLevel.
            levelState = LevelState.LevelComplete; //level state

            ShowLevelComplete();
            // The dialog lines come from LanguageManager keys. Star1 is always shown, and Star2
            // and Star3 follow the same cat and board checks used for the star count.
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Line1").GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("score_line1");
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Line2").GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("score_line2");
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Line3").GetComponent<Text>().text = UnitySingletonPersistent<LanguageManager>.Instance.GetValue("score_line3");
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Star1").gameObject.SetActive(true);
            if (this.CatsFoundedCount == 3) {
                UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Star2").gameObject.SetActive(true);
            } else {
                UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Star2").gameObject.SetActive(false);
            }

            if (this.ABFoundedCount == 1) {
                UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Star3").gameObject.SetActive(true);
            } else {
                UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("Star3").gameObject.SetActive(false);
            }

            // Shows the coin total, including any eagle-eye bonus added above.
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.transform.Find("CoinText").GetComponent<Text>().text = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins.ToString();
        }

        /// <summary>
        /// Handles only the first button that is waiting for a new item in each frame. It takes the
        /// next unlisted object, and StartNewItem runs only if one was found. If none is left, the
        /// button keeps waiting and the loop still stops there.
        /// </summary>
        public void BringNewButtonItem() {
            for (int i = 0; i < this.buttonItemList.Count; i++) {
                ButtonItem buttonItem = this.buttonItemList[i];
                if (buttonItem.bWaitForNewItem) {
                    if(this.NewButtonItemFromList(ref buttonItem, ref UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList)) {
                        buttonItem.StartNewItem();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// An object counts only in state Founded, which IsHiddenObject sets when its button's last
        /// ID is clicked. Example: 12 objects with 12 Founded returns true; an empty list also
        /// returns true, since 0 equals 0.
        /// </summary>
        public bool CheckSuccess() {
            this.foundedCount = 0;

            foreach (HiddenObject obj in UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList) {
                if (obj.HOState == HiddenObjectState.Founded) {
                    this.foundedCount++;
                }
            }

            if (this.foundedCount == UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList.Count) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the coin count and the found/total box every frame, looking either text up
        /// again by path if it is null.
        /// </summary>
        public void UpdateUI() {
            //--- Coin count
            if(this.textCoins == null) {
                this.textCoins = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("TextCoins").GetComponent<Text>();
            }
            this.textCoins.text = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins.ToString();

            //--- Top box text
            if (this.textTopBox == null) {
                this.textTopBox = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("TopBox/TopBoxText").GetComponent<Text>();
            }
            // Example: with 4 of 12 found, English shows "ITEMS   4/12" and any other language
            // shows "4/12".
            string topBoxText = "ITEMS   " + this.foundedCount.ToString() + "/" + UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList.Count.ToString();
            if (UnitySingletonPersistent<ConfigManager>.Instance.Language != LANGUAGETYPE.english) {
                topBoxText = "" + this.foundedCount.ToString() + "/" + UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList.Count.ToString();
            }
            
            this.textTopBox.text = topBoxText;

            // Sidebar visibility is recomputed at most every 0.8 seconds, not every frame, because
            // RefreshSidebar walks the whole level hierarchy.
            if (Time.time - this.sidebarTime > 0.8f) {
                this.sidebarTime = Time.time;
                RefreshSidebar();
            }
        }

        //---- Particle system

        public GameObject prefabMyFlyParticle = null;
        /// <summary>
        /// Loads the prefab from Resources. If the asset is missing or is not a GameObject, the
        /// field is null.
        /// </summary>
        public void LoadPrefab() {
            this.prefabMyFlyParticle = Resources.Load("PrefabMyFlyParticle") as GameObject;
        }

        /// <summary>
        /// Takes a fly particle from the object pool and starts it at startPosition toward a target
        /// picked by particleSystemType. "hint" flies to the first still-open listed item, opening
        /// its sub-scene first. "itemfound" flies to the coin counter. "animal-board-found" flies
        /// to the AnimalBoard panel element.
        /// </summary>
        public void CreateParticleSystem(Vector3 startPosition, string particleSystemType) {
            ExtendGameObject eGo = UnitySingletonPersistent<ObjectManager>.Instance.GetObjectFromPool(this.prefabMyFlyParticle, OBJECTTYPE.MYFLYPARTICLE);
            if (particleSystemType == "hint") {
                Vector3 endPosition = Vector3.zero;
                for(int i=0;i < this.buttonItemList.Count;i++) {
                    ButtonItem buttonItem = this.buttonItemList[i];
                    // Skips buttons that are already found, animating in, or waiting for a refill,
                    // so the hint targets an item whose name is currently shown.
                    if (buttonItem.bFounded || buttonItem.bNewItem || buttonItem.bWaitForNewItem) {
                        continue;
                    }
                    // Only the first ID of a multi-ID button is targeted. Example: "[3][7]" parses
                    // to "[3]", "[7]" and "", and "3" is looked up once the brackets are stripped.
                    string[] ids = ParseIDs(buttonItem.IDs);
                    string id = ids[0];

                    HiddenItem hiddenItem = null;
                    GetHiddenItemByID(id.Replace("[", string.Empty).Replace("]", string.Empty), ref hiddenItem);
                    // The item's name decides which sub-scene must be open to see it. For sub1,
                    // open sub-scenes are closed only if one is in front. For Sub2–Sub4, all
                    // sub-scenes are closed before the target one is opened.
                    if (hiddenItem.gameObject.name.Contains("_sub1_")) {
                        if (currentSubScene != SubSceneState.Sub1) {
                            HideAllSubScene();
                            currentSubScene = SubSceneState.Sub1;
                        }
                    } else if (hiddenItem.gameObject.name.Contains("_sub2_")) {
                        HideAllSubScene();
                        ShowSubScene("Sub2");
                        currentSubScene = SubSceneState.Sub2;
                    } else if (hiddenItem.gameObject.name.Contains("_sub3_")) {
                        HideAllSubScene();
                        ShowSubScene("Sub3");
                        currentSubScene = SubSceneState.Sub3;
                    } else if (hiddenItem.gameObject.name.Contains("_sub4_")) {
                        HideAllSubScene();
                        ShowSubScene("Sub4");
                        currentSubScene = SubSceneState.Sub4;
                    }
                    endPosition = hiddenItem.transform.position;
                    eGo.transform.position = startPosition;
                    ((MyFlyParticle)eGo.mainBehaviour).StartHintSystem(endPosition);
                    break;
                }
            } else if (particleSystemType == "itemfound") {
                eGo.transform.position = startPosition;
                // The UI element's position is passed through ScreenToWorldPoint to give the
                // particle a world-space target.
                Vector3 endPosition = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("TextCoins").position;
                endPosition = Camera.main.ScreenToWorldPoint(endPosition);

                ((MyFlyParticle)eGo.mainBehaviour).StartItemFoundSystem(endPosition);
            } else if (particleSystemType == "animal-board-found") {
                eGo.transform.position = startPosition;
                Vector3 endPosition = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("AnimalBoard").position;
                endPosition = Camera.main.ScreenToWorldPoint(endPosition);

                ((MyFlyParticle)eGo.mainBehaviour).StartItemFoundSystem(endPosition);
            }
        }

        /// <summary>
        /// Searches the current scene's direct children, and the contents of Sub2–Sub4 as it
        /// reaches them, for a name ending in "_id" plus the ID. When nothing matches, item is left
        /// unchanged, so a caller that passes null can test for a miss.
        /// </summary>
        public void GetHiddenItemByID(string id, ref HiddenItem item) {
            string nameID = "_id" + id;
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform levelTrans = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString());
            foreach (Transform child in levelTrans) {
                // This is a suffix match, not Contains. "_id4" does not match "X_id14", because
                // the underscore must come right before the digits. Math.Max keeps the start index
                // at 0 for names shorter than the suffix.
                if( child.name.Substring(Math.Max(0, child.name.Length - nameID.Length)) == nameID) {
                    item = child.GetComponent<HiddenItem>();
                    break;
                }
                if(child.name == "Sub2" || child.name == "Sub3" || child.name == "Sub4") {
                    foreach (Transform sub in child) {
                        if (sub.name.Substring(Math.Max(0, sub.name.Length - nameID.Length)) == nameID) {
                            item = sub.GetComponent<HiddenItem>();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. LevelActive shows the scene and loads its sprites, which also
        /// activates Sub2–Sub4. LevelManager then builds the hidden-object list that
        /// ResetButtonItems draws from. levelState must be InLevel before HideAllSubScene, or that
        /// call does nothing and the sub-scenes stay open.
        /// </summary>
        public void CreateLevel() {
            UnitySingletonPersistent<LevelManager>.Instance.bPaused = false;
            LevelActive(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);

            // LoadLevelData and CreateHiddenObjectList receive the raw level ID, not the scene
            // number.
            UnitySingletonPersistent<LevelManager>.Instance.LoadLevelData(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);
            UnitySingletonPersistent<LevelManager>.Instance.CreateHiddenObjectList(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID);

            this.foundedCount = 0;

            this.itemCoins = 0;
            this.bUsedHint = false;

            // Both hint buttons start ready: recharge flags cleared, fill images full, and
            // EndRecharge called on each.
            UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = false;
            UnitySingletonPersistent<LevelManager>.Instance.bSuperHintRecharge = false;

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelHint").GetComponent<Image>().fillAmount = 1.0f;
            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelHint").GetComponent<ButtonRecharge>().EndRecharge();

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelSuperHint").GetComponent<Image>().fillAmount = 1.0f;
            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelSuperHint").GetComponent<ButtonRecharge>().EndRecharge();

            this.levelState = LevelState.InLevel;
            ResetButtonItems();
            ResetCats();
            ResetAnimalBoard();
            ResetSidebar();
            HideAllSubScene();

            UnitySingletonPersistent<SoundManager>.Instance.MusicFadeOut();
            // Ambience is chosen by scene number, so the two level IDs of a scene share it.
            int _currentLevelId = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            UnitySingletonPersistent<SoundManager>.Instance.StopAllAmbience();
            UnitySingletonPersistent<SoundManager>.Instance.PlayAmbience(_currentLevelId);

        }

        /// <summary>
        /// Forces a 16:9 camera aspect. Among Level1–Level30, it activates and loads only the scene
        /// matching the level ID, strips sprites from the rest, and swaps the menu and map dialogs
        /// for the level panel. Example: ID 7 gives scene 4, so Level4 loads and the others unload.
        /// Missing LevelN children are skipped.
        /// </summary>
        public void LevelActive(int levelid) {
            Camera.main.aspect = 16f / 9f;

            Transform child;
            int _currentLevelID = (levelid + 1) / 2;

            for (int i = 1;i < 31;i++) {
                child = this.levelsObject.transform.Find("Level" + i.ToString());
                if(child != null) {
                    if(i == _currentLevelID) {
                        child.gameObject.SetActive(true);
                        LoadLevel(child, i);
                    } else {
                        child.gameObject.SetActive(false);
                        UnloadLevel(child, i);
                    }
                }
            }

            UnitySingletonPersistent<UIManager>.Instance.dialogMainMenu.SetActive(false);
            UnitySingletonPersistent<UIManager>.Instance.dialogMap.SetActive(false);
            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.SetActive(true);
        }

        /// <summary>
        /// Sprites are loaded from Resources only for the active scene, with paths built from the
        /// scene object's name. Example: Level3 gets "Level3/_Level3_Sub1_Background" and its Sub2
        /// gets "Level3/_Level3_Sub2_Background". Sub2–Sub4 must exist under the scene, and each
        /// loaded object needs a SpriteRenderer.
        /// </summary>
        public void LoadLevel(Transform child, int levelNumber) {
            Sprite bgSprite = Resources.Load<Sprite>(child.name + "/_" + child.name + "_Sub1_Background");
            child.GetComponent<SpriteRenderer>().sprite = bgSprite;
            child.gameObject.SetActive(true);

            Transform sub2Trans = child.Find("Sub2");
            Sprite sub2Sprite = Resources.Load<Sprite>(child.name + "/_" + child.name + "_Sub2_Background");
            sub2Trans.GetComponent<SpriteRenderer>().sprite = sub2Sprite;
            sub2Trans.gameObject.SetActive(true);

            Transform sub3Trans = child.Find("Sub3");
            Sprite sub3Sprite = Resources.Load<Sprite>(child.name + "/_" + child.name + "_Sub3_Background");
            sub3Trans.GetComponent<SpriteRenderer>().sprite = sub3Sprite;
            sub3Trans.gameObject.SetActive(true);

            Transform sub4Trans = child.Find("Sub4");
            Sprite sub4Sprite = Resources.Load<Sprite>(child.name + "/_" + child.name + "_Sub4_Background");
            sub4Trans.GetComponent<SpriteRenderer>().sprite = sub4Sprite;
            sub4Trans.gameObject.SetActive(true);

            foreach (Transform obj in child)
            {
                // Sub2–Sub4 were set up above; their contents are loaded by the loops below.
                if (obj.name == "Sub2" || obj.name == "Sub3" || obj.name == "Sub4") {
                    continue;
                }

                // Both overlays use the shared black_overlay sprite. The normal one starts
                // visible; the tutorial one starts hidden until an ActiveTutorial method turns it
                // on.
                if (obj.name == "Black_Overlay") {
                    Sprite miscSprite = Resources.Load<Sprite>("black_overlay");
                    obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                    obj.gameObject.SetActive(true);    
                } else if (obj.name == "Black_Overlay_Tutorial") {
                    Sprite miscSprite = Resources.Load<Sprite>("black_overlay");
                    obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                    obj.gameObject.SetActive(false);    
                }
                else {
                    // The sprite path drops the lowercase sub-scene tag from the object name.
                    // Example: "Level3_sub1_id14" under Level3 loads "Level3/_Level3_id14".
                    Sprite miscSprite = Resources.Load<Sprite>(child.name + "/_" + obj.name.Replace("_sub1", string.Empty).Replace("_sub2", string.Empty).Replace("_sub3", string.Empty).Replace("_sub4", string.Empty));
                    obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                    obj.gameObject.SetActive(true);
                }
            }

            // Objects inside each sub-scene use the same naming rule, so an item's sprite path
            // does not depend on which sub-scene holds it.
            foreach (Transform obj in sub2Trans)
            {
                Sprite miscSprite = Resources.Load<Sprite>(child.name + "/_" + obj.name.Replace("_sub1", string.Empty).Replace("_sub2", string.Empty).Replace("_sub3", string.Empty).Replace("_sub4", string.Empty));
                obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                obj.gameObject.SetActive(true);
            }

            foreach (Transform obj in sub3Trans)
            {
                Sprite miscSprite = Resources.Load<Sprite>(child.name + "/_" + obj.name.Replace("_sub1", string.Empty).Replace("_sub2", string.Empty).Replace("_sub3", string.Empty).Replace("_sub4", string.Empty));
                obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                obj.gameObject.SetActive(true);
            }

            foreach (Transform obj in sub4Trans)
            {
                Sprite miscSprite = Resources.Load<Sprite>(child.name + "/_" + obj.name.Replace("_sub1", string.Empty).Replace("_sub2", string.Empty).Replace("_sub3", string.Empty).Replace("_sub4", string.Empty));
                obj.GetComponent<SpriteRenderer>().sprite = miscSprite;
                obj.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the scene and clears the sprite on it, on every direct child and on every child of
        /// Sub2–Sub4, so only the active scene keeps sprites assigned. Each of these objects must
        /// carry a SpriteRenderer.
        /// </summary>
        public void UnloadLevel(Transform trans, int levelNumber) {
            trans.gameObject.SetActive(false);
            trans.GetComponent<SpriteRenderer>().sprite = null;

            foreach (Transform obj in trans)
            {
                obj.gameObject.SetActive(false);
                obj.GetComponent<SpriteRenderer>().sprite = null;

                if (obj.name == "Sub2" || obj.name == "Sub3" || obj.name == "Sub4") {
                    foreach (Transform subObj in obj)
                    {
                        subObj.gameObject.SetActive(false);
                        subObj.GetComponent<SpriteRenderer>().sprite = null;
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the list from the six panel buttons ButtonItem1–ButtonItem6. Each is cleared of
        /// IDs and flags, set back to unit scale, shown, and handed the next unlisted hidden
        /// object. The fill result is ignored, so with fewer than six objects the later buttons
        /// keep empty IDs.
        /// </summary>
        public void ResetButtonItems() {
            this.buttonItemList.Clear();

            for (int i = 1; i <= 6; i++) {
                ButtonItem buttonItem = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonItem" + i.ToString()).GetComponent<ButtonItem>();
                buttonItem.IDs = string.Empty;
                buttonItem.textObj = buttonItem.transform.Find("Text").GetComponent<Text>();
                buttonItem.transform.localScale = new Vector3(1, 1, 1);
                buttonItem.bFounded = false;
                buttonItem.bNewItem = false;
                buttonItem.bWaitForNewItem = false;
                buttonItem.gameObject.SetActive(true);

                this.NewButtonItemFromList(ref buttonItem, ref UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList);

                this.buttonItemList.Add(buttonItem);
            }
        }

        /// <summary>
        /// Takes the first object in list order that is still in state None, marks it InList and
        /// copies its IDs and text to the button. Returns false when none is left, so the list
        /// order is the order in which items appear on buttons.
        /// </summary>
        public bool NewButtonItemFromList(ref ButtonItem buttonitem, ref List<HiddenObject> hiddenObjectList) {
            for (int i = 0; i < hiddenObjectList.Count; i++) {
                HiddenObject ho = hiddenObjectList[i];
                if (ho.HOState == HiddenObjectState.None) {
                    ho.HOState = HiddenObjectState.InList;
                    buttonitem.IDs = ho.IDs;
                    buttonitem.textObj.text = ho.Text;

                    //-- Exist multiple word
                    int cnt = ho.IDs.Length - ho.IDs.Replace("]", string.Empty).Length;
                    if (cnt > 1) {
                        buttonitem.textObj.text = ho.Text + " (" + cnt.ToString() + ")";
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the cheat keys, then the click handling that turns a press on a hidden item into a
        /// find.
        /// </summary>
        public void UserInput() {
            /// for debuggig
            CheatCode();

            MouseUp();   // Get Object Position
        }

        public void CheatCode() {
            // Cheat keys work only in debug mode or for a cheat user, and the else-if chain lets
            // at most one act per frame. F2 completes at once without the three-second wait, F3
            // and F4 end the hint recharges, and F5–F7 open a sub-scene.
            if (UnitySingletonPersistent<ConfigManager>.Instance.isDebugMode || UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser()) {
                if (Input.GetKeyUp(KeyCode.F2)) {
                    // bCleared is set first so that later frames of Update return before any more
                    // input or completion checks.
                    this.bCleared = true;
                    LevelComplete();
                } else if (Input.GetKeyUp(KeyCode.F3)) {
                    UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelHint").GetComponent<ButtonRecharge>().EndRecharge();
                } else if (Input.GetKeyUp(KeyCode.F4)) {
                    UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelSuperHint").GetComponent<ButtonRecharge>().EndRecharge();
                } else if (Input.GetKeyUp(KeyCode.F5)) {
                    ButtonSubClicked("Sub2");
                } else if (Input.GetKeyUp(KeyCode.F6)) {
                    ButtonSubClicked("Sub3");
                } else if (Input.GetKeyUp(KeyCode.F7)) {
                    ButtonSubClicked("Sub4");
                }
            }
        }

        /// <summary>
        /// Acts on the frame the left button goes down. A hit collider without a HiddenItem is
        /// ignored.
        /// </summary>
        public void MouseUp() {
            if (Input.GetMouseButtonDown(0)) {
                if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                    Vector3 mousePos = Input.mousePosition;

                    Ray ray = Camera.main.ScreenPointToRay(mousePos);

                    // A 2D ray cast with no direction from the mouse's world point picks the 2D
                    // collider under the cursor; clicks that land on UI elements are ignored.
                    RaycastHit2D hit2D = Physics2D.Raycast(new Vector2(ray.origin.x, ray.origin.y), Vector2.zero);
                    if (hit2D.collider) {
                        HiddenItem ho = hit2D.collider.GetComponent<HiddenItem>();
                        if (ho != null) {
                            IsHiddenObject(ho);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a click on a HiddenItem into a find. The object's name is reduced to a bracketed
        /// ID, and cats and the animal board get their own handling. Then the first InList object
        /// whose IDs contain that ID is credited: the item animates, coins are added and saved, and
        /// the button holding the ID either drops it or is marked found.
        /// </summary>
        public void IsHiddenObject(HiddenItem item) {
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            // In level 1, the only level with the tutorial, clicks are ignored until the first
            // tutorial has been shown, i.e. during the opening 2 seconds.
            if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID == 1 && !this.bShowTutorial1) {
                return;
            }

            // Clicks on the overlay or a sub-scene root reach this method too and are ignored.
            if (item.gameObject.name == "Black_Overlay" || item.gameObject.name == "Sub2" || item.gameObject.name == "Sub3" || item.gameObject.name == "Sub4") {
                return;
            }

            // Check founded
            if (item.bFounded) {
                return;
            }

            string _id = item.gameObject.name;
            // Builds the ID from the name. Example in scene 3: "Level3_sub2_id14" loses "Level3",
            // then "_sub2", then "_id", leaving "14". That becomes "[14]" to match the bracketed
            // ID lists.
            _id = _id.Replace("Level" + _currentLevelID.ToString(), string.Empty).Replace("_sub1", string.Empty).Replace("_sub2", string.Empty).Replace("_sub3", string.Empty).Replace("_sub4", string.Empty);
            _id = _id.Replace("_id", string.Empty).Replace("_cat", string.Empty).Replace("_animalboard", string.Empty);
            _id = "[" + _id + "]";

            // Check this is Cat
            if (item.gameObject.name.Contains("_cat")) {
                CatFound(item, _id);
            }

            // Check this is Animal Board
            if (item.gameObject.name.Contains("_animalboard")) {
                AnimalBoardFound(item, _id);
            }

            // Neither the cat nor the board check returns, so this loop runs for those names as
            // well. Only objects currently on a button (InList) can be credited, and the loop
            // stops at the first match, so one click credits at most one object.
            for (int i = 0; i < UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList.Count; i++) {
                HiddenObject ho = UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList[i];
                if ((ho.HOState == HiddenObjectState.InList) && ho.IDs.Contains(_id)) {
                    //-- Find items

                    UnitySingletonPersistent<SoundManager>.Instance.PlayItemFound();
                    item.StartFounded();
                    CreateParticleSystem(item.transform.position, "itemfound");

                    foreach (ButtonItem buttonItem in this.buttonItemList) {
                        // A button whose IDs equal this ID had it as its last remaining ID, so it
                        // plays StartFounded and the object becomes Founded. Example: clicking [3]
                        // on "[3][7]" leaves "[7]" with plain text; clicking [7] then finishes the
                        // button.
                        if (buttonItem.IDs == _id) {
                            buttonItem.StartFounded();

                            ho.HOState = HiddenObjectState.Founded;
                        } else if (buttonItem.IDs.Contains(_id)) {
                            // The other IDs stay on the button, and the count suffix is recomputed
                            // the same way as in NewButtonItemFromList.
                            buttonItem.IDs = buttonItem.IDs.Replace(_id, string.Empty);

                            //--
                            int cnt = buttonItem.IDs.Length - buttonItem.IDs.Replace("]", string.Empty).Length;
                            buttonItem.textObj.text = ho.Text;
                            if (cnt > 1) {
                                buttonItem.textObj.text = ho.Text + " (" + cnt.ToString() + ")";
                            }
                        }
                    }

                    // Any find ends the super hint glow on every item it marked.
                    foreach (HiddenItem superHint in superHintHiddenItemList) {
                        superHint.EndSuperHint();
                    }

                    // The bonus goes both to this level's itemCoins and to the player's total,
                    // which is saved at once.
                    this.itemCoins += UnitySingletonPersistent<ConfigManager>.Instance.itemFoundBonus;
                    UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins += UnitySingletonPersistent<ConfigManager>.Instance.itemFoundBonus;
                    UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

                    break;
                }
            }
        }

        /// <summary>
        /// Shows the cat's UI icon, adds catFoundBonus and sets the cat's digit in currentCats to
        /// '1' before saving. catIndex gives each scene three slots: in scene 3, cat 2 gets
        /// (3-1)*3+2-1 = 7.
        /// </summary>
        public void CatFound(HiddenItem item, string id) {
            UnitySingletonPersistent<SoundManager>.Instance.PlayCatFound();

            item.StartFounded();
            CreateParticleSystem(item.transform.position, "itemfound");

            int catID = item.catID;
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            int catIndex = (_currentLevelID - 1) * 3 + catID - 1;

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("Cat" + catID.ToString()).gameObject.SetActive(true);
            this.CatsFoundedCount++;

            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins += UnitySingletonPersistent<ConfigManager>.Instance.catFoundBonus;

            char[] cats = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentCats.ToCharArray();
            cats[catIndex] = '1';
            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentCats = new string(cats);
            UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

            foreach (HiddenItem superHint in superHintHiddenItemList) {
                superHint.EndSuperHint();
            }

        }

        /// <summary>
        /// Plays the scene's board sound and sends a particle to the board panel. It pops up the
        /// large board through ShowAnimalBoard, adds catFoundBonus coins and sets the scene's digit
        /// in currentAnimalBoard to '1' before saving. Example: level ID 4 gives scene 2, so index
        /// 1.
        /// </summary>
        public void AnimalBoardFound(HiddenItem item, string id) {
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            UnitySingletonPersistent<SoundManager>.Instance.PlayAnimalBoard(_currentLevelID);

            item.StartFounded();
            CreateParticleSystem(item.transform.position, "animal-board-found");

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("AnimalBoard").gameObject.SetActive(true);
            ShowAnimalBoard(item);
            this.ABFoundedCount++;

            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins += UnitySingletonPersistent<ConfigManager>.Instance.catFoundBonus;

            int sceneIndex = _currentLevelID - 1;
            char[] animalBoards = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentAnimalBoard.ToCharArray();
            animalBoards[sceneIndex] = '1';
            UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentAnimalBoard = new string(animalBoards);
            UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

            foreach (HiddenItem superHint in superHintHiddenItemList) {
                superHint.EndSuperHint();
            }
        }

        // UI Controllers
        public void ShowLevelComplete() {
            // Swaps the in-level panel for the level-complete dialog. LevelComplete then fills the
            // dialog's lines, stars and coin text.
            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.SetActive(false);
            UnitySingletonPersistent<UIManager>.Instance.dialogLevelComplete.SetActive(true);
        }

        /// <summary>
        /// Ignored while the super hint recharges. Otherwise it marks hint use, which forfeits the
        /// eagle-eye bonus, and starts the super hint on the scene object of every ID of every
        /// InList object. Those objects are kept in superHintHiddenItemList so the next find can
        /// end their glow; the button then starts recharging.
        /// </summary>
        public void ButtonSuperHintClicked() {
            if (UnitySingletonPersistent<LevelManager>.Instance.bSuperHintRecharge) {
                return;
            }
            this.superHintHiddenItemList.Clear();

            UnitySingletonPersistent<LevelManager>.Instance.bSuperHintRecharge = true;
            this.bUsedHint = true;

            foreach (HiddenObject ho in UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList) {
                if (ho.HOState == HiddenObjectState.InList) {
                    string[] ids = ParseIDs(ho.IDs);
                    foreach (string id in ids) {
                        // ParseIDs leaves an empty entry after the last ']'; it is skipped here.
                        if (id.Trim() != string.Empty) {
                            HiddenItem hiddenItem = null;
                            GetHiddenItemByID(id.Replace("[", string.Empty).Replace("]", string.Empty), ref hiddenItem);
                            if(hiddenItem != null) {
                                hiddenItem.StartSuperHint();
                                this.superHintHiddenItemList.Add(hiddenItem);
                            }
                        }
                    }
                }
            }

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelSuperHint").GetComponent<ButtonRecharge>().StartRecharge();
        }

        /// <summary>
        /// Splits on ']' and puts the bracket back on each non-blank part. Example: "[3][7]" gives
        /// "[3", "[7", "", which become "[3]", "[7]", "". The empty last part stays in the array,
        /// so callers skip blank entries.
        /// </summary>
        public string[] ParseIDs(string ids) {
            string[] _ids = ids.Split(']');
            for (int i = 0; i < _ids.Length; i++) {
                if (_ids[i].Trim() != string.Empty) {
                    _ids[i] += "]";
                }
            }

            return _ids;
        }

        /// <summary>
        /// Ignored while the hint recharges. Otherwise it marks hint use, sends a hint particle
        /// from the button's position to the next open listed item, and starts the button's
        /// recharge.
        /// </summary>
        public void ButtonHintClicked(Vector3 buttonHintPosition) {
            if (UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge) {
                return;
            }

            UnitySingletonPersistent<LevelManager>.Instance.bHintRecharge = true;
            this.bUsedHint = true;

            CreateParticleSystem(buttonHintPosition, "hint");

            UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("ButtonLevelHint").GetComponent<ButtonRecharge>().StartRecharge();
        }

        /// <summary>
        /// Restores each of the scene's three cats from currentCats. A '0' shows the cat in the
        /// scene and hides its UI icon; any other character counts it into CatsFoundedCount, hides
        /// it in the scene and shows the icon. The scene must hold cats with catID 1, 2 and 3, each
        /// exactly once, or the dictionary Add or lookup throws.
        /// </summary>
        public void ResetCats() {
            Dictionary<int, HiddenItem> catDict = new Dictionary<int, HiddenItem>();
            catDict.Clear();

            GetLevelCats(ref catDict);
            for (int i = 1; i < 4; i++) {
                int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1 ) / 2;
                // Scene 2 reads indices 3, 4 and 5, the same slots CatFound writes.
                int catIndex = (_currentLevelID - 1) * 3 + i - 1;
                if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentCats[catIndex] == '0') {
                    catDict[i].gameObject.SetActive(true);
                    UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("Cat" + i.ToString()).gameObject.SetActive(false);
                } else {
                    this.CatsFoundedCount++;
                    catDict[i].gameObject.SetActive(false);
                    UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("Cat" + i.ToString()).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Hides the AnimbalBoard pop-up, then restores the scene's board from its
        /// currentAnimalBoard digit. A '0' shows the clickable board, hides the panel icon and
        /// loads the pop-up sprite "AnimalBoard/LevelN_AnimalBoard". Any other character counts the
        /// board into ABFoundedCount, hides it and shows the panel icon.
        /// </summary>
        public void ResetAnimalBoard() {
            Transform animalBoardTrans = this.levelsObject.transform.Find("AnimbalBoard");
            animalBoardTrans.gameObject.SetActive(false);

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            int sceneIndex = _currentLevelID - 1;
            if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentAnimalBoard[sceneIndex] == '0') {
                HiddenItem animalBoardItem = GetLevelAnimalBoard();
                if(animalBoardItem != null) {
                    animalBoardItem.gameObject.SetActive(true);
                }

                UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("AnimalBoard").gameObject.SetActive(false);

                Sprite miscSprite = Resources.Load<Sprite>("AnimalBoard/Level" + _currentLevelID.ToString() + "_AnimalBoard");
                animalBoardTrans.GetComponent<SpriteRenderer>().sprite = miscSprite;
            } else {
                this.ABFoundedCount++;

                HiddenItem animalBoardItem = GetLevelAnimalBoard();
                if (animalBoardItem != null) {
                    animalBoardItem.gameObject.SetActive(false);
                }

                UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("AnimalBoard").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns the first object tagged "_animalboard" among the scene's direct children,
        /// checking the contents of Sub2–Sub4 as it reaches them. Returns null when the scene has
        /// none.
        /// </summary>
        private HiddenItem GetLevelAnimalBoard() {
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform levelTrans = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString());
            foreach (Transform child in levelTrans) {

                if (child.name.Contains("_animalboard")) {
                    return child.GetComponent<HiddenItem>();
                }

                if (child.name == "Sub2" || child.name == "Sub3" || child.name == "Sub4") {
                    foreach (Transform sub in child) {
                        if (sub.name.Contains("_animalboard")) {
                            return sub.GetComponent<HiddenItem>();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every "_cat" object in the scene and its sub-scenes, keyed by catID.
        /// Dictionary.Add throws if two cats share an ID.
        /// </summary>
        private void GetLevelCats(ref Dictionary<int, HiddenItem> catDict) {
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform levelTrans = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString());
            foreach (Transform child in levelTrans) {

                if (child.name.Contains("_cat")) {
                    HiddenItem item = child.GetComponent<HiddenItem>();
                    catDict.Add(item.catID, item);
                } else if (child.name == "Sub2" || child.name == "Sub3" || child.name == "Sub4") {
                    foreach (Transform sub in child) {
                        if (sub.name.Contains("_cat")) {
                            HiddenItem item = sub.GetComponent<HiddenItem>();
                            catDict.Add(item.catID , item);
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Capitalises the first letter, so "sub2" and "Sub2" both find the child. Opens the
        /// sub-scene together with Black_Overlay and returns true only if it was closed before. An
        /// empty name throws on subName[0].
        /// </summary>
        public bool ShowSubScene(string subName) {
            string _subName = char.ToUpper(subName[0]) + subName.Substring(1);

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;

            Transform subTransform = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/" + _subName);
            if (!subTransform.gameObject.activeSelf) {
                this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/Black_Overlay").gameObject.SetActive(true);
                subTransform.gameObject.SetActive(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of ShowSubScene. It closes the sub-scene and the overlay only if the sub-scene
        /// was open, and returns whether anything changed; AutoCloseSubScene relies on that result.
        /// </summary>
        public bool HideSubScene(string subName) {
            string _subName = char.ToUpper(subName[0]) + subName.Substring(1);

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform subTransform = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/" + _subName);
            if (subTransform.gameObject.activeSelf) {
                this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/Black_Overlay").gameObject.SetActive(false);
                subTransform.gameObject.SetActive(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the overlay and the sub-scene to the same state without checking the current one.
        /// Unlike ShowSubScene and HideSubScene, it reports nothing.
        /// </summary>
        private void SetSubSceneVisible(string subName, bool visible) {
            string _subName = char.ToUpper(subName[0]) + subName.Substring(1);

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/Black_Overlay").gameObject.SetActive(visible);
            this.levelsObject.transform.Find("Level" + _currentLevelID.ToString() + "/" + _subName).gameObject.SetActive(visible);
        }

        /// <summary>
        /// Closes Sub2–Sub4 and marks the main scene as current. Does nothing unless levelState is
        /// InLevel, which CreateLevel sets before calling it.
        /// </summary>
        public void HideAllSubScene() {
            if (this.levelState != LevelState.InLevel) {
                return;
            }

            this.currentSubScene = SubSceneState.Sub1;
            HideSubScene("Sub2");
            HideSubScene("Sub3");
            HideSubScene("Sub4");
        }

        /// <summary>
        /// Loads each sub-scene button's sprite for the current scene, for example
        /// "SubSceneButtons/_Level3_bt_sub2" in scene 3. All three buttons are hidden and cached
        /// for RefreshSidebar.
        /// </summary>
        public void ResetSidebar() {
            this.sidebarTime = Time.time;
            this.transButtonSub2 = null;
            this.transButtonSub3 = null;
            this.transButtonSub4 = null;

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            for (int i = 2; i < 5; i++) {
                Transform subTrans = UnitySingletonPersistent<UIManager>.Instance.dialogMainLevelPanel.transform.Find("SideBar/ButtonSub" + i.ToString());

                Sprite sprite = Resources.Load<Sprite>("SubSceneButtons/_Level" + _currentLevelID.ToString() + "_bt_sub" + i.ToString());
                subTrans.GetComponent<Image>().sprite = sprite;

                subTrans.gameObject.SetActive(false);

                if (i == 2) {
                    this.transButtonSub2 = subTrans;
                } else if (i == 3) {
                    this.transButtonSub3 = subTrans;
                } else if (i == 4) {
                    this.transButtonSub4 = subTrans;
                }
            }

        }

        /// <summary>
        /// Hides all three sub-scene buttons, then shows a button again when its sub-scene holds an
        /// active cat or animal board, or any ID of an InList object. If the open sub-scene's
        /// button ends up hidden, that sub-scene is closed 0.8 seconds later.
        /// </summary>
        public void RefreshSidebar() {
            if(this.transButtonSub2 == null || this.transButtonSub3 == null || this.transButtonSub4 == null) {
                return;
            }

            this.transButtonSub2.gameObject.SetActive(false);
            this.transButtonSub3.gameObject.SetActive(false);
            this.transButtonSub4.gameObject.SetActive(false);

            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform levelTrans = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString());
            foreach (Transform child in levelTrans) {

                if (child.name.Contains("_cat") || child.name.Contains("_animalboard")) {
                    SetSidebarButtonByObject(child);
                } else if (child.name == "Sub2" || child.name == "Sub3" || child.name == "Sub4") {
                    foreach (Transform sub in child) {
                        if (sub.name.Contains("_cat") || sub.name.Contains("_animalboard")) {
                            SetSidebarButtonByObject(sub);
                        }
                    }
                }
            }

            // IDs of objects that are already Founded or not yet listed do not keep a button
            // visible.
            for (int i = 0; i < UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList.Count; i++) {
                HiddenObject ho = UnitySingletonPersistent<LevelManager>.Instance.hiddenObjectList[i];
                if (ho.HOState == HiddenObjectState.InList) {
                    // Each ID of a multi-ID entry like "[3][7]" is looked up on its own.
                    foreach (string id in ho.IDs.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries)) {
                        SetSidebarButtonByID(id);
                    }
                }
            }

            // If a later refresh starts a second auto-close for the same sub-scene, that one finds
            // it already closed and leaves currentSubScene alone.
            if (this.currentSubScene == SubSceneState.Sub2) {
                if (this.transButtonSub2.gameObject.activeSelf == false) {

                    StartCoroutine(AutoCloseSubScene("Sub2", 0.8f));
                }
            } else if (currentSubScene == SubSceneState.Sub3) {
                if (this.transButtonSub3.gameObject.activeSelf == false) {
                    StartCoroutine(AutoCloseSubScene("Sub3", 0.8f));
                }
            } else if (currentSubScene == SubSceneState.Sub4) {
                if (this.transButtonSub4.gameObject.activeSelf == false) {
                    StartCoroutine(AutoCloseSubScene("Sub4", 0.8f));
                }
            }
        }

        /// <summary>
        /// Resets currentSubScene only when HideSubScene actually closed the scene. If the player
        /// switched to another sub-scene during the delay, that choice is kept.
        /// </summary>
        private IEnumerator AutoCloseSubScene(string subName, float delay) {
            yield return new WaitForSeconds(delay);

            if (HideSubScene(subName)) {
                currentSubScene = SubSceneState.Sub1;
            }
        }

        /// <summary>
        /// Reads the sub-scene from the second '_'-separated part of the name. Example:
        /// "Level3_sub2_cat1" gives "sub2", which turns on the Sub2 button if the object is active.
        /// Names with fewer than three parts, or tagged sub1, change nothing.
        /// </summary>
        private void SetSidebarButtonByObject(Transform child) {
            string[] subs = child.name.Split('_');
            if (subs.Length > 2) {
                if (subs[1].Trim().ToLower() == "sub2") {
                    if (child.gameObject.activeSelf) {
                        this.transButtonSub2.gameObject.SetActive(true);
                    }
                } else if (subs[1].Trim().ToLower() == "sub3") {
                    if (child.gameObject.activeSelf) {
                        this.transButtonSub3.gameObject.SetActive(true);
                    }
                } else if (subs[1].Trim().ToLower() == "sub4") {
                    if (child.gameObject.activeSelf) {
                        this.transButtonSub4.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Looks only inside Sub2–Sub4 for a name ending in "_id" plus the ID, using the same
        /// suffix rule as GetHiddenItemByID, and shows that sub-scene's button on a match. Items in
        /// the main scene turn on no button.
        /// </summary>
        private void SetSidebarButtonByID(string id) {
            string nameID = "_id" + id;
            int _currentLevelID = (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentLevelID + 1) / 2;
            Transform levelTrans = this.levelsObject.transform.Find("Level" + _currentLevelID.ToString());
            foreach (Transform child in levelTrans) {
                if (child.name == "Sub2" || child.name == "Sub3" || child.name == "Sub4") {
                    foreach (Transform sub in child) {
                        if (sub.name.Substring(Math.Max(0, sub.name.Length - nameID.Length)) == nameID) {
                            if (child.name == "Sub2") {
                                this.transButtonSub2.gameObject.SetActive(true);
                            }
                            if (child.name == "Sub3") {
                                this.transButtonSub3.gameObject.SetActive(true);
                            }
                            if (child.name == "Sub4") {
                                this.transButtonSub4.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes every sub-scene and then opens the requested one, so while InLevel only that one
        /// is open; clicking the open one closes and reopens it. The state match ignores case.
        /// </summary>
        public void ButtonSubClicked(string subname) {
            HideAllSubScene();
            ShowSubScene(subname);

            if(subname.ToLower() == "sub2") {
                this.currentSubScene = SubSceneState.Sub2;
            } else if(subname.ToLower() == "sub3") {
                this.currentSubScene = SubSceneState.Sub3;
            } else if (subname.ToLower() == "sub4") {
                this.currentSubScene = SubSceneState.Sub4;
            } else {
                
            }
        }

        /// <summary>
        /// Pops the AnimbalBoard object out of the found item. It starts at the item's position at
        /// zero scale, then moves to (0, 0, 6.125) and grows to full size over 0.2 s, with both
        /// coroutines running together. CloseAnimalBoard hides it 2.7 s (2.5 + 0.2) after the
        /// start.
        /// </summary>
        public void ShowAnimalBoard(HiddenItem item) {
            float _timeDelaySeconds = 2.5f; // the time to display the animal board
            float _moveSeconds = 0.2f; // the time to move from the original position to the display position

            Transform animalBoardTrans = this.levelsObject.transform.Find("AnimbalBoard");

            animalBoardTrans.position = item.transform.position;
            animalBoardTrans.transform.localScale = new Vector3(0, 0, 1);
            animalBoardTrans.gameObject.SetActive(true);

            StartCoroutine(MoveOverSeconds(animalBoardTrans, new Vector3(0, 0, 6.125f), _moveSeconds));
            StartCoroutine(ScaleOverTime(animalBoardTrans, new Vector3(1, 1, 1), _moveSeconds));

            StartCoroutine(CloseAnimalBoard(animalBoardTrans, (_timeDelaySeconds + _moveSeconds)));
        }

        /// <summary>
        /// Each frame, t grows by that frame's share of timeToMove, so the move takes about
        /// timeToMove seconds at any frame rate. Lerp clamps t at 1, so the last frame lands
        /// exactly on position. Example: 0.2 s at 60 frames per second takes about 12 frames.
        /// </summary>
        public IEnumerator MoveOverSeconds(Transform transform, Vector3 position, float timeToMove) {
            Vector3 currentPos = transform.position;
            float t = 0f;
            while (t < 1) {
                t += Time.deltaTime / timeToMove;
                transform.position = Vector3.Lerp(currentPos, position, t);
                yield return null;
            }
        }

        /// <summary>
        /// Uses the same timing as MoveOverSeconds, applied to localScale instead of position.
        /// </summary>
        public IEnumerator ScaleOverTime(Transform transform, Vector3 toSize, float time) {
            Vector3 originalScale = transform.localScale;
            float t = 0f;

            while (t < 1) {
                t += Time.deltaTime / time;
                transform.localScale = Vector3.Lerp(originalScale, toSize, t);
                yield return null;
            }
        }

        /// <summary>
        /// Waits delay seconds of scaled time, then hides the board. Position and scale are left as
        /// they are; ShowAnimalBoard sets both again next time.
        /// </summary>
        public IEnumerator CloseAnimalBoard(Transform transform, float delay) {
            yield return new WaitForSeconds(delay);

            transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Maps the flags to the step reached: 0 before any step, then 1, 2 or 3 as they are set in
        /// order. Any other combination returns -1.
        /// </summary>
        public int GetTutorialNumber() {
            if (!this.bShowTutorial1 && !this.bShowTutorial2 && !this.bShowTutorial3) {
                return 0;
            }

            if (this.bShowTutorial1 && !this.bShowTutorial2 && !this.bShowTutorial3) {
                return 1;
            }

            if (this.bShowTutorial1 && this.bShowTutorial2 && !this.bShowTutorial3) {
                return 2;
            }

            if (this.bShowTutorial1 && this.bShowTutorial2 && this.bShowTutorial3) {
                return 3;
            }

            return -1;
        }
    }
