using UnityEngine;

/// <summary>
/// Movement state of one candy.
/// </summary>
public enum CANDYMOVE
{
    None = 0,
    Fixed = 1,  // 固定不动
    MoveUp = 2,  // 向上
    MoveDown = 3,  // 向下
    MoveLeft = 4,  // 向左
    MoveRight = 5,  // 向右
    Drop = 6, // 滴落，即一个糖果向下滴
    Dead = 7,  // 已死亡
}
