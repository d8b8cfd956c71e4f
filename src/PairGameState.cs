/*
 * Five pair-game states, from WaitForInput (0) to ItemsClose (4).
 */
using UnityEngine;

public enum PairGameState
{
    WaitForInput = 0,
    Item1Open,
    Item2Open,
    RevealForUser,
    ItemsClose,
}
