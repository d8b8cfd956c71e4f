/*
 * Board cell states: candy (0), empty, or animated.
 */
using UnityEngine;

public enum CHECKERSTATE
{
    Candy = 0,
    Empty = 1,  // 空格子
    Animated = 2,
}
