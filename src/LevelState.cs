using UnityEngine;

/// <summary>
/// Whether a level is running or completed.
/// </summary>
public enum LevelState
{
    InLevel = 0,  // 在关卡中的过程中
    LevelComplete,  // 关卡完成
}
