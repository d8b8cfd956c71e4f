/*
 * Game state for the gift shop dialog: on entry it shows the dialog and writes the current
 * player's coin total and the fifteen gift prices. It then sets each of the fifteen slots from the
 * player's currentGifts string and coin balance. A slot whose char is '0' shows its price and,
 * only if affordable, its buy button; any other char shows the gift image and hides price and
 * button. While the state is active, Update polls cheat keys that change coins, save the player
 * and redraw the slots through RefreshGiftShop, which repeats the slot logic of OnEnter.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateGiftShop : FSMGameState
{

    public GameStateGiftShop() : base()
    {
        stateType = GAMESTATETYPE.GameStateGiftShop;
    }

    public override void OnEnter()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogGift.SetActive(true);
        Text coinsText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextCoins").GetComponent<Text>();
        // The coin text is written once here; the cheat handlers below rewrite it whenever they
        // change the balance.
        coinsText.text = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins.ToString();

        // Gifts are numbered 1 to 15; priceDict is keyed by that number, while currentGifts is
        // indexed from zero, so it holds at least 15 chars.
        for (int i = 1; i < 16; i++)
        {
            // Price texts are found by the names TextGift1 to TextGift15 and take priceDict[i]
            // directly, so a missing key or child throws.
            Text priceText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextGift"+i.ToString()).GetComponent<Text>();
            priceText.text = UnitySingletonPersistent<ConfigManager>.Instance.priceDict[i].ToString();
        }

        for (int i = 1; i < 16; i++)
        {
            GameObject imgGift = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("Gift" + i.ToString()).gameObject;
            GameObject imgButtonBuy = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("ButtonBuy" + i.ToString()).gameObject;
            GameObject giftText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextGift"+i.ToString()).gameObject;
            
            // Gift i reads char i-1, so gift 1 uses currentGifts[0]; '0' puts the slot into its
            // buy view.
            if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentGifts[i-1] == '0')
            {
                imgGift.SetActive(false);
                giftText.SetActive(true);

                // The comparison is >=, so a balance exactly equal to the price, such as 500 coins
                // for a price of 500, still shows the buy button.
                if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins >= UnitySingletonPersistent<ConfigManager>.Instance.priceDict[i])
                {
                    imgButtonBuy.SetActive(true);
                }
                else
                {
                    imgButtonBuy.SetActive(false);
                }
            }
            else
            {
                // Any char other than '0' shows the gift image and hides both the price and the
                // buy button, whatever the balance.
                imgGift.SetActive(true);
                giftText.SetActive(false);
                imgButtonBuy.SetActive(false);
            }
        }
    }

    public override void OnExit()
    {
        UnitySingletonPersistent<UIManager>.Instance.dialogGift.SetActive(false);
    }

    public override void Update()
    {
        UserInput();
    }

    public void  UserInput()
    {

       // Cheat keys act only when PlayerManager reports a cheat user; because of the else-if, F6
       // wins if both keys are released in the same frame.
       if(UnitySingletonPersistent<PlayerManager>.Instance.IsCheatUser())
        {
            if (Input.GetKeyUp(KeyCode.F6))
            {
                UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins += 5000;

                // Caps the balance at 5,000,000: 4,998,000 coins plus 5000 gives 5,003,000, which
                // is set back to 5,000,000.
                if(UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins > 5000000)
                {
                    UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins = 5000000;
                }

                // Each cheat change is saved at once under the current player name, so it outlasts
                // this dialog.
                UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

                Text coinsText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextCoins").GetComponent<Text>();
                coinsText.text = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins.ToString();

                // Buy buttons depend on the balance, so the slots must be redrawn after it
                // changes.
                RefreshGiftShop(); // refresh shop
            }
            else if(Input.GetKeyUp(KeyCode.F7))
            {
                // F7 removes 5000 but never leaves a negative balance: 3000 coins becomes -2000,
                // then 0.
                UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins -= 5000;

                if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins < 0)
                {
                    UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins = 0;
                }

                UnitySingletonPersistent<PlayerManager>.Instance.SavePlayerData(UnitySingletonPersistent<PlayerManager>.Instance.playerName);

                Text coinsText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextCoins").GetComponent<Text>();
                coinsText.text = UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins.ToString();

                RefreshGiftShop(); // refresh shop
            }
        }
       
       
    }

    /// <summary>
    /// Redraws only the slot visibility; it does not show the dialog or rewrite the price texts,
    /// and relies on OnEnter having written them.
    /// </summary>
    public void RefreshGiftShop()
    {
        for (int i = 1; i < 16; i++)
        {
            GameObject imgGift = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("Gift" + i.ToString()).gameObject;
            GameObject imgButtonBuy = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("ButtonBuy" + i.ToString()).gameObject;
            GameObject giftText = UnitySingletonPersistent<UIManager>.Instance.dialogGift.transform.Find("TextGift" + i.ToString()).gameObject;

            if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.currentGifts[i - 1] == '0')
            {
                imgGift.SetActive(false);
                giftText.SetActive(true);

                if (UnitySingletonPersistent<PlayerManager>.Instance.currentPlayer.totalCoins >= UnitySingletonPersistent<ConfigManager>.Instance.priceDict[i])
                {
                    imgButtonBuy.SetActive(true);
                }
                else
                {
                    imgButtonBuy.SetActive(false);
                }
            }
            else
            {
                imgGift.SetActive(true);
                giftText.SetActive(false);
                imgButtonBuy.SetActive(false);
            }
        }
    }
}
