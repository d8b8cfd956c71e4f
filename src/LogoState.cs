using UnityEngine;

/// <summary>
/// Logo screen shows the logo, then loading.
/// </summary>
public enum LogoState
{
    Logo,  // logo状态
    Loading,  // loading状态
}
