/*
 * Starts a level when a map place is clicked, taking the place number from the GameObject's name.
 */
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;

public class MapPlaceClick : UnityEngine.MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        // 从当前的位置上获取关卡ID
        int placeId = Convert.ToInt32(this.gameObject.name.Replace("Place", string.Empty));

        // Each place maps to an odd level ID; Place3 gives 3 * 2 - 1 = 5.
        PlayerManager.Instance.currentPlayer.currentLevelID = placeId * 2 - 1;

        SceneManager.LoadScene("HiddenLevel");

        StateManager.Instance.ChangeState(GAMESTATETYPE.GameStatePlayLevel);
    }
}
