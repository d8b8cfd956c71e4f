using UnityEngine;

/// <summary>
/// Rope colours; 0 means none.
/// </summary>
public enum ROPECOLOR
{
    None = 0,
    RopeGreen ,  // 绿色
    RopeRed,  // 红色
}
