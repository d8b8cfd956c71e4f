/*
 * Runs a cooldown on a hint button by growing the Image's fill from 0 to 1 over a recharge time,
 * dimmed to 0.66 alpha while it runs. StartRecharge resets the fill, sets the dim color and
 * records the start time. Update then calls ProcessRecharge each frame while bRecharge is set and
 * the level is not paused. When the fill reaches 1, EndRecharge restores opaque white and clears
 * the matching recharge flag on LevelManager. The button's GameObject name picks both the duration
 * and the flag that is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonRecharge : MonoBehaviour {

    public bool bRecharge = false;

    private Color rechargeColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.66f);
    private Color whiteColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);

    public Image img;

    private float startTime;

    void Start()
    {
        if (img == null)
        {
            img = GetComponent<Image>();
        }
    }

    void Update()
    {
        if (bRecharge && LevelManager.Instance.bPaused == false)
        {
            ProcessRecharge();
        }
    }

    /// <summary>
    /// 进行充能
    /// </summary>
    public void ProcessRecharge()
    {
        // Any button name not matched below keeps this 5 second default.
        float rechargeTime = 5f;

        if (this.gameObject.name == "ButtonLevelHint" || this.gameObject.name == "DifferButtonHint")
        {
            if (PlayerManager.Instance.currentPlayer.gameMode == "challenge")
            {
                rechargeTime = ConfigManager.Instance.challengeHintRechargeTime;
            }
            else
            {
                rechargeTime = ConfigManager.Instance.casualHintRechargeTime;
            }
        }
        else if (this.gameObject.name == "ButtonLevelSuperHint")
        {
            if (PlayerManager.Instance.currentPlayer.gameMode == "challenge")
            {
                rechargeTime = ConfigManager.Instance.challengeSuperHintRechargeTime;
            }
            else
            {
                rechargeTime = ConfigManager.Instance.casualSuperHintRechargeTime;
            }
        }

        img.color = rechargeColor;

        // With an 8 s recharge time, 2 s after StartRecharge the fill is 2 / 8 = 0.25. At 8 s or
        // later it is clamped to 1 and the recharge ends.
        float fill = (Time.time - startTime) / rechargeTime;
        if (fill >= 1f)
        {
            fill = 1f;
            EndRecharge();
        }
        img.fillAmount = fill;
    }

    public void StartRecharge()
    {
        bRecharge = true;

        if (img == null)
        {
            img = GetComponent<Image>();
        }

        img.fillAmount = 0f;
        img.color = rechargeColor;

        startTime = Time.time;
    }

    public void EndRecharge()
    {
        bRecharge = false;

        if (img == null)
        {
            img = GetComponent<Image>();
        }

        img.color = whiteColor;
        img.fillAmount = 1f;

        // 根据当前按钮，通知Levelmanager
        if (this.gameObject.name == "ButtonLevelSuperHint")
        {
            // ButtonLevelHint and DifferButtonHint both clear the same bHintRecharge flag.
            LevelManager.Instance.bSuperHintRecharge = false;
        }
        else if (this.gameObject.name == "ButtonLevelHint")
        {
            LevelManager.Instance.bHintRecharge = false;
        }
        else if (this.gameObject.name == "DifferButtonHint")
        {
            LevelManager.Instance.bHintRecharge = false;
        }
    }
}
