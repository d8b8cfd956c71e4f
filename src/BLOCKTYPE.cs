using UnityEngine;

/// <summary>
/// Terrain block shapes; 0 means no block.
/// </summary>
public enum BLOCKTYPE
{
    None = 0,

    Horizon1 = 1,  // 地形方块横
    Horizon2 = 2,  // 地形方块竖
    Corner = 3,  // L型角块

    L1 = 4,  // 地形方块L1
    L2 = 5,  // 地形方块L2
    Z1 = 6,  // 地形方块Z1
    Z2 = 7,  // 地形方块Z2
    Retangle = 8,  // 地形方块矩形
    Cross = 9,  // 地形方块十字
}
