using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the host's scene on a data folder of its own and runs the first frame, as the program starts.
/// </summary>
public abstract class GameScene
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameScene()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		// No game server answers unless a test starts one.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://localhost:1/");
		Environment.SetEnvironmentVariable("GAME_ASSET_BUNDLE_URL", "http://localhost:1/");
		// CryptoController's key, of the tests' own making: hex, at least the 113 bytes its Awake reads.
		Environment.SetEnvironmentVariable("GAME_CRYPTO_KEY", string.Concat(System.Linq.Enumerable.Repeat("0123456789abcdef", 15)));
		Start();
	}

	protected void Start()
	{
		// A new start of the program: what the last one left in static state goes.
		InstanceController.applicationIsQuitting = false;
		Program.Boot();
		Engine.Step();
	}

	// Runs frames until the condition holds, as the game waits for an answer from a server.
	protected static bool RunUntil(Func<bool> condition)
	{
		var watch = System.Diagnostics.Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < 20 && !condition())
		{
			Engine.Step();
			System.Threading.Thread.Sleep(5);
		}
		return condition();
	}

	// A finger in one phase at a screen point for a frame, as the device reports it (the host's "tap"
	// is Began then Ended).
	protected static void TouchAt(TouchPhase phase, float x, float y)
	{
		Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
		Engine.Step();
		Input.SetTouches();
	}

	// Stops as Unity does and starts again on the same data.
	protected void Restart()
	{
		Engine.Quit();
		Start();
	}

	// A child object with a component, as a prefab gives its parts.
	protected static T Part<T>(GameObject parent, string name) where T : Component
	{
		return Prefabs.Child(parent, name).AddComponent<T>();
	}

	// An object of the scene, woken once its parts are set.
	protected static T SceneObject<T>(string name, Action<T, GameObject> setUp) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		setUp(component, go);
		go.SetActive(true);
		return component;
	}

	// A private method, run as the button, panel or loader that is scene data would run it.
	protected static void Call(object target, string method, params object[] args)
	{
		try
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	// Gains each level's own XP up to the given level, with the level-up panel it opens shipped.
	protected static void LevelUpTo(int level)
	{
		Prefabs.AlertPanel("LevelUpPanel");
		while (PlayerModel.instance.level < level)
			PlayerModel.instance.AddXP(PlayerModel.instance.LevelUpXP);
	}
}
