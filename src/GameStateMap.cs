/*
 * Map state: on entry it shows the map dialog, hides both level panels and reveals places 1 to 30
 * up to a count derived from the player's maxLevelID, each with a star display taken from the
 * currentStars string. The count is maxLevelID halved and rounded up, so 5 reveals places 1 to 3.
 * Cheat users can press F5 to reveal all thirty places. Entering also sets currentProgress to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateMap : FSMGameState {

    public GameStateMap() : base()
    {
        stateType = GAMESTATETYPE.GameStateMap;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<SoundManager>.Instance.MusicFadeIn(0);

        UnitySingletonPersistent<UIManager>.Instance.dialogMap.SetActive(true);
        UnitySingletonPersistent<UIManager>.Instance.dialogDifferLevelPanel.SetActive(false);
        UnitySingletonPersistent<UIManager>.Instance.dialogPuzzleLevelPanel.SetActive(false);

        // CeilToInt of maxLevelID / 2f: 4 gives 2, 5 gives 3, and 0 reveals no place.
        int currentMaxPageNumber = Mathf.CeilToInt(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.maxLevelID / 2f);

        // not unlocked = 0 , 1 star = 1 ,2 stars = 2, 3 stars = 3
        for(int i = 1; i < 31; i++)
        {
            if(i <= currentMaxPageNumber)
            {
                // Place i reads star char i-1, so currentStars needs at least as many chars as
                // revealed places.
                char numberOfstars = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentStars[i - 1]; 
                ShowPlaces(i, true, numberOfstars);

            }else
            {
                // The 'z' char is never read, because a hidden place skips the star checks.
                ShowPlaces(i, false, 'z');
            }
        }
             
        // Written on every map entry, before any place is picked.
        UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentProgress = 1;
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogMap.SetActive(false);
    }

    public override void Update()
    {
        UserInput();
    }

    public void UserInput()
    {
        if (UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser())
        {
            if (Input.GetKeyUp(KeyCode.F5))
            {
                UnlockMapPlaces();
            }
        }

        
    }

    /// <summary>
    /// Shows all thirty places with their stored stars, ignoring maxLevelID; only the display
    /// changes and nothing is saved, so currentStars needs at least 30 chars.
    /// </summary>
    public void UnlockMapPlaces()
    {
        // not unlocked = 0 , 1 star = 1 ,2 stars = 2, 3 stars = 3
        for (int i = 1; i < 31; i++)
        {
            char numberOfstars = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentStars[i - 1];
            ShowPlaces(i, true, numberOfstars);
        }
    }


    /// <summary>
    /// Expects a child PlaceN holding Arrow2 and Star1 to Star3; at most one star object is shown,
    /// chosen by the char, so '2' shows Star2 alone, and a char outside '0' to '3' leaves the star
    /// objects as they were.
    /// </summary>
    private void  ShowPlaces(int id,bool visible,char starNumber)
    {
        // Place6/Star1
        Transform place = UnitySingletonPersistent<UIManager>.Instance.dialogMap.transform.Find("Place" + id.ToString());
        Transform arrow2 = place.Find("Arrow2");
       
        Transform star1 = place.Find("Star1");
        Transform star2 = place.Find("Star2");
        Transform star3 = place.Find("Star3");

        if(!visible)
        {
            // Hiding the place hides its arrow and stars with it, so they need no changes here.
            place.gameObject.SetActive(false);
        }else
        {
            place.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);

            if (starNumber == '0')
            {
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }
            else if(starNumber == '1')
            {
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
            }
            else if (starNumber == '2')
            {
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);
            }
            else if (starNumber == '3')
            {
                star1.gameObject.SetActive(false);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(true);
            }
            
        }

        
    }
}
