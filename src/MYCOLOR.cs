/*
 * Colors None through White, numbered 0 to 5.
 */
using UnityEngine;

public enum MYCOLOR
{
    None,
    Red,
    Yellow,
    Green,
    Blue,
    White,
}
