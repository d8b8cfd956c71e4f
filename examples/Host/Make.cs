using UnityEngine;

/// <summary>
/// Builds a scene's objects in code, as the Unity editor would have saved them.
/// </summary>
static class Make
{
	/// <summary>A new object under parent (or at the root), at a local position; left inactive when active is false.</summary>
	public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, z);
		go.SetActive(active);
		return go;
	}

	/// <summary>A silent clip of the given length in seconds, for the audio fields the scripts play.</summary>
	public static AudioClip Silence(string name, float seconds = 0.5f)
	{
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	/// <summary>What every scene holds besides its own objects: the "Main Camera" (tag MainCamera), orthographic,
	/// half-height 450 at z -10, so that one world unit is one pixel of the 1600x900 screen, and an EventSystem.</summary>
	public static void CameraAndEventSystem()
	{
		Obj("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();
		GameObject go = Obj("Main Camera", null, 0, 0, -10);
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 450;
	}
}
