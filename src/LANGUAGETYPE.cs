/*
 * Sixteen languages: english is 0 and the default value, and the rest run from 1 to 15 in declared
 * order.
 */
using UnityEngine;

/// <summary>
/// 支持的16种语言
/// </summary>
public enum LANGUAGETYPE
{
    english = 0,
    schinese,
    tchinese,
    japanese,
    spanish,
    danish,
    german,
    french,
    italian,
    dutch,
    portuguese,
    swedish,
    russian,
    hungarian,
    koreana,
    finnish,
}
