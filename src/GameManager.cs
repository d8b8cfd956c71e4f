/// <summary>
/// The manager of the scene "Match3". Only its puzzle panel is here, and it works as Jigsaw3's: the
/// countdown to the skip button, the debug key and the skip that ends the level.
/// </summary>
public class GameManager : Jigsaw3GameManager {

	protected override string DescriptionKey { get { return "minigame_match3_desc"; } }
}
