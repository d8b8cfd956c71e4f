/*
 * Five candy kinds numbered 1 to 5, with None as 0.
 */
using UnityEngine;

public enum CANDYTYPE
{
    None = 0,
    CandyRabbit = 1,
    CandyDog = 2,
    CandySnail = 3,
    CandyFish = 4,
    CandyPegion = 5,
}
