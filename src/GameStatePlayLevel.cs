using UnityEngine;

/// <summary>
/// A level is being played; the level scene's managers do that work.
/// </summary>
public class GameStatePlayLevel : FSMGameState
{
    public GameStatePlayLevel() : base()
    {
        stateType = GAMESTATETYPE.GameStatePlayLevel;
    }

    public override void Update()
    {

    }

}
