using UnityEngine;

/// <summary>
/// Desktop operating system the game runs on.
/// </summary>
public enum PLATFORM
{
    PC,  // windows系统的电脑
    MAC,  // MAC系统的电脑
    LINUX,  // linux系统的电脑
}
