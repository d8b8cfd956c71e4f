/*
 * When its InputField is clicked, switches the current player to the trimmed typed name, then
 * refreshes the player list box so the selected entry matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;

public class InputClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        InputField ifInputName = GetComponent<InputField>();

        // 修改currentplayer
        PlayerManager.Instance.ChangePlayer(ifInputName.text.Trim(), true);

        // 设置listbox界面中选中项
        UIManager.Instance.RefreshPlayerListbox();
    }
}
