using UnityEngine;

/// <summary>
/// dialog的调用来源
/// </summary>
public enum UIFROM
{
    /// <summary>
    /// Records which screen opened a dialog so it can return there.
    /// </summary>
    DialogNewPlayerFrom_FirstLevel,  // 创建新玩家来自第一关开始
    DialogNewPlayerFrom_ChangePlayer,  // 创建新玩家来自切换玩家

    DialogOptionsFrom_MainMenu,  // 选项来自开始菜单
    DialogOptionsFrom_PopMenu,  // 选项来自关卡内弹出菜单

    DialogGiftShopFrom_MainMenu,  // 礼品店来自主菜单
    DialogGiftShopFrom_MainLevel,  // 礼品店来自右侧或关卡中boost不够

    DialogConfirmFrom_Quit,  // 退出确认来自游戏内退出菜单

    DialogPopMenuFrom_Differ,  // differ差异关卡内
    DialogPopMenuFrom_Puzzle,  // 拼图关卡内
    DialogPopMenuFrom_MainLevel,  // 主关卡内

    /// <summary>
    /// Last value, used when no dialog is open.
    /// </summary>
    None,  // 无弹框，用于占位

}
