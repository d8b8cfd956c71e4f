using UnityEngine;

/// <summary>
/// 游戏状态类型
/// </summary>
public enum GAMESTATETYPE
{
    /// <summary>
    /// Values after MainMenu count up from 1 in order.
    /// </summary>
    NullStateType = 0,

    GameStateMainMenu = 1,  // 主菜单
    GameStateChangePlayer,  // 更改玩家
    GameStateNewPlayer,  // 新玩家
    GameStatePlayLevel,  // 玩关卡
    GameStateOptions,  // option选择界面
    GameStatePopMenu,  // 关卡内的popmenu菜单
    GameStateGiftShop,  // 商城界面
    GameStateConfirm,  // 退出前的确认界面
    GameStateShowMessage,  // 消息界面
    GameStateLogo,  // logo界面
    GameStateMap,  // 地图界面
    GameStateThankYou,  // 游戏结束界面
    GameStateTutorial,  // 教程界面
}
