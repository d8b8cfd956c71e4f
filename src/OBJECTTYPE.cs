using UnityEngine;

/// <summary>
/// Kinds of pooled objects and effects; 0 is unknown.
/// </summary>
public enum OBJECTTYPE
{
    NONE = 0,  // 未知
    CANDY,  // candy
    WHITEEXPLODE, // 白色explode动画
    BLUEEXPLODE,  // 蓝色explode动画
    MYFLYPARTICLE,  // myflyparticle动画
}
