using UnityEngine;

/// <summary>
/// The prefabs that the scripts load with Resources.Load, as the Unity editor would have saved them.
/// </summary>
static class Prefabs
{
	/// <summary>The rope sprites of Untangle (the prefab's and the manager's), plain blank pictures.</summary>
	public static Sprite RopeGreen;
	public static Sprite RopeRed;

	public static void Register()
	{
		RopeGreen = Blank("RopeGreen", 16, 8);
		RopeRed = Blank("RopeRed", 16, 8);

		// The hint / item-found particle: driven by MyFlyParticle, drawn by its ParticleSystem; no collider,
		// so that it never takes a click meant for the scene under it.
		GameObject fly = Engine.CreatePrefab("PrefabMyFlyParticle");
		fly.AddComponent<ParticleSystem>();
		fly.AddComponent<MyFlyParticle>();

		// The circle drawn over a found difference: a picture only (DifferManager reads a DifferItem from every hit).
		Engine.CreatePrefab("PrefabChecked").AddComponent<SpriteRenderer>();

		// Jigsaw1 / ChineseCharacter outline: no collider, the managers' ray takes the first hit as a colour piece.
		GameObject gray = Engine.CreatePrefab("PrefabGrayPiece");
		gray.AddComponent<SpriteRenderer>();
		gray.AddComponent<Jigsaw1GrayPiece>();

		// Colour piece: Jigsaw1 sizes the box from the sprite; ChineseCharacter swaps it for a polygon.
		GameObject color = Engine.CreatePrefab("PrefabColorPiece");
		color.AddComponent<SpriteRenderer>();
		color.AddComponent<Jigsaw1ColorPiece>();
		color.AddComponent<BoxCollider2D>();

		// JigsawCircle tile, 140 units wide.
		GameObject circle = Engine.CreatePrefab("PrefabCirclePiece");
		circle.AddComponent<SpriteRenderer>();
		circle.AddComponent<JigsawCirclePiece>();
		circle.AddComponent<BoxCollider2D>().size = new Vector2(138, 138);

		// Pair card, on a 172-unit grid.
		GameObject pair = Engine.CreatePrefab("PrefabPairItem");
		pair.AddComponent<SpriteRenderer>();
		pair.AddComponent<PairItem>();
		pair.AddComponent<BoxCollider2D>().size = new Vector2(168, 168);

		// Untangle node, 26 units wide, recognised by its tag.
		GameObject node = Engine.CreatePrefab("PrefabUntangleButton");
		node.tag = "TagUntangleButton";
		node.AddComponent<SpriteRenderer>();
		node.AddComponent<UntangleButton>();
		node.AddComponent<BoxCollider2D>().size = new Vector2(26, 26);

		// Untangle rope: no collider, so a press on a node never meets a rope.
		GameObject rope = Engine.CreatePrefab("PrefabUntangleRope");
		rope.AddComponent<SpriteRenderer>().sprite = RopeGreen;
		rope.AddComponent<UntangleRope>();

		// A word of the Word list (a picture only, no collider).
		GameObject word = Engine.CreatePrefab("PrefabWord");
		word.AddComponent<SpriteRenderer>();
		word.AddComponent<WordWord>();

		// A letter of the Word grid (48 apart): a box of 30 meets a straight or diagonal line through letter
		// centres only at the letters on that line.
		GameObject letter = Engine.CreatePrefab("PrefabChar");
		letter.AddComponent<SpriteRenderer>();
		letter.AddComponent<WordChar>();
		letter.AddComponent<BoxCollider2D>().size = new Vector2(30, 30);
	}

	/// <summary>A blank sprite of the given size (1 pixel per unit, pivot centre).</summary>
	public static Sprite Blank(string name, int width, int height)
	{
		Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 1);
		sprite.name = name;
		return sprite;
	}
}
