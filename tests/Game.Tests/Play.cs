using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started from Main as the host starts it, played with the host's own commands.</summary>
sealed class Play : IDisposable
{
	public readonly string SaveDir;
	readonly StringWriter output = new StringWriter();
	readonly HostSession session;

	public Play(string saveDir = null)
	{
		SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		session = new HostSession(SaveDir, output);
	}

	/// <summary>A first run: through the logos, then a new casual player of that name, who lands on the map.</summary>
	public static Play WithPlayer(string name)
	{
		Play play = new Play();
		play.Run("wait 7", "type InputField " + name, "click ButtonNewPlayerOk");
		return play;
	}

	/// <summary>A new player whose level is that one, sent there by Continue as a player coming back would be.</summary>
	public static Play AtLevel(int levelID, string player = "Ann")
	{
		Play play = WithPlayer(player);
		PlayerManager.Instance.currentPlayer.currentLevelID = levelID;
		PlayerManager.Instance.currentPlayer.currentProgress = 0;
		play.Run("click ButtonMapMenu", "click ButtonMainMenuContinue", "wait 1");
		return play;
	}

	/// <summary>A pointer command at world point p.</summary>
	public static string At(string command, Vector3 p)
	{
		return command + " " + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	public static string[] Press(Vector3 p)
	{
		return new[] { At("down", p), At("up", p) };
	}

	/// <summary>Half a unit above the top of the object's box, where a press finds nothing.</summary>
	public static Vector3 JustAbove(Component c)
	{
		return c.transform.position + new Vector3(0, c.GetComponent<BoxCollider2D>().size.y * c.transform.lossyScale.y / 2 + 0.5f, 0);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in lines)
		{
			if (!session.Execute(line))
			{
				break;
			}
		}
		return output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
	}

	public string Show()
	{
		return Run("show");
	}

	public bool Running { get { return session.Running; } }

	public string Saved(string file)
	{
		return File.ReadAllText(Path.Combine(SaveDir, file));
	}

	public void Dispose()
	{
		if (Directory.Exists(SaveDir))
		{
			Directory.Delete(SaveDir, true);
		}
	}
}
