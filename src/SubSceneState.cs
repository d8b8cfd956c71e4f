using UnityEngine;

/// <summary>
/// 场景中子场景，共4个，当前所处的子场景
/// </summary>
public enum SubSceneState
{
    /// <summary>
    /// One of the four sub-scenes of a scene.
    /// </summary>
    Sub1,
    Sub2,
    Sub3,
    Sub4,
}
