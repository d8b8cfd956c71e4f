/*
 * Tints a UI Image pink while the pointer is over it and white otherwise, and plays the hover
 * sound on entry. The Image is fetched lazily in Start and in both pointer handlers, so whichever
 * runs first resolves it. Update polls the mouse every frame, so a left press anywhere on screen
 * also resets the tint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    private Image buttonImg;
    private Color colorNormal;
    private Color colorHover;

    private void Start()
    {
        if (buttonImg == null)
        {
            buttonImg = GetComponent<Image>();
        }

        colorNormal = Color.white;
        // Hover tint works out to about (1, 0.87, 0.87), a light pink, with full alpha.
        colorHover = new Color(255f / 255f, 223f / 255f, 223f / 255f);
    }

    private void Update()
    {
        MouseDown();
    }

    /// <summary>
    /// 重写鼠标进入事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (buttonImg == null)
        {
            buttonImg = GetComponent<Image>();
        }

        // 如果未解锁
        if (buttonImg.type == Image.Type.Filled &&
            buttonImg.fillAmount < 1f)
        {
            // A Filled image with fill below 1 counts as locked, so it gets neither the tint nor
            // the sound.
            return;
        }

        buttonImg.color = colorHover;

        // 播放音效
        SoundManager.Instance.PlayButtonHover();
    }

    /// <summary>
    /// 重写鼠标退出事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (buttonImg == null)
        {
            buttonImg = GetComponent<Image>();
        }

        buttonImg.color = colorNormal;
    }

    public void MouseDown()
    {
        if (Input.GetMouseButtonDown(0))
        {
            buttonImg.color = colorNormal;
        }
    }
}
