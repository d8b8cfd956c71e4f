/*
 * Group names numbered 0 to 3, with Null as the undefined zero.
 */
using UnityEngine;

public enum GROUPNAME
{
    Null = 0,  // 未定义
    Pooled = 1,
    Scened = 2,
    Animating = 3,
}
