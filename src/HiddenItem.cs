using UnityEngine;

/// <summary>
/// A clickable object of a hidden-object scene: a listed item, a cat, the animal board, or an
/// overlay or sub-scene back that the level manager ignores. A found object is hidden; the super
/// hint makes it flicker until it ends.
/// </summary>
public class HiddenItem : MonoBehaviour
{
	public SpriteRenderer sr;
	public bool bFounded = false;
	/// <summary>
	/// 1 to 3 on the scene's three cats; 0 on every other object.
	/// </summary>
	public int catID = 0;
	public bool IsFlicker = false;
	public float flickerSpeed = 2.5f;

	void Start()
	{
		if (sr == null) {
			sr = GetComponent<SpriteRenderer>();
		}
	}

	void Update()
	{
		if (IsFlicker) {
			ProcessFlicker();
		}
	}

	public void StartFounded()
	{
		bFounded = true;
		IsFlicker = false;
		SetAlpha(1);
		gameObject.SetActive(false);
	}

	public void StartSuperHint()
	{
		IsFlicker = true;
		sr = GetComponent<SpriteRenderer>();
	}

	public void EndSuperHint()
	{
		IsFlicker = false;
		sr = GetComponent<SpriteRenderer>();
		SetAlpha(1);
	}

	public void SetAlpha(float a)
	{
		if (sr == null) {
			return;
		}
		Color c = sr.color;
		c.a = a;
		sr.color = c;
	}

	public void ProcessFlicker()
	{
		// As Candy's flicker: the alpha bounces between 0.3 and 1.
		if (sr == null) {
			return;
		}
		float curAlpha = sr.color.a;
		curAlpha -= Time.deltaTime * flickerSpeed;
		if (curAlpha < 0.3f) {
			curAlpha = 0.3f;
			flickerSpeed *= -1;
		}
		if (curAlpha > 1) {
			curAlpha = 1;
			flickerSpeed *= -1;
		}
		SetAlpha(curAlpha);
	}
}
