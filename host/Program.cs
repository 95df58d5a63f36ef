// The start: does Unity's part and no more. It builds the scene objects that the game's code looks up
// by itself (Controllers, Models, the main camera, each other singleton on an object of its name), then
// runs the player loop on commands read from standard input, the device's stand-in:
//   tap X Y   a touch at screen point (X, Y): Began this frame, Ended the next
//   wait S    run S seconds of the clock: frames keep the fixed game time step and are paced to real time
//             as on the device, so what arrives within S seconds is handled within them
// At the end of input it stops as Unity stops (OnApplicationPause, OnApplicationQuit) and exits 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Boot(Environment.TickCount);
		Run(Console.In);
		return 0;
	}

	static bool IsSingleton(Type type)
	{
		for (Type t = type.BaseType; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>)) return true;
		return false;
	}

	// First come InstanceController, GameController and CryptoController (its keys must be set before any
	// obscured value is made) on Controllers, and SaveModel on Models (the save is loaded before the other
	// models wake); the rest follow by name.
	static readonly string[] first = { "InstanceController", "GameController", "CryptoController", "SaveModel" };

	// Unity seeds Random from the clock at start; tests boot with seed 0, so their rolls repeat.
	public static void Boot(int seed = 0)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		Type[] types = typeof(GameController).Assembly.GetTypes()
			.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t))
			.OrderBy(t => Array.IndexOf(first, t.Name) < 0 ? first.Length : Array.IndexOf(first, t.Name))
			.ThenBy(t => t.Name, StringComparer.Ordinal)
			.ToArray();

		var camera = new GameObject("Main Camera");
		camera.SetActive(false);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();

		var controllers = new GameObject("Controllers");
		var models = new GameObject("Models");
		var roots = new List<GameObject> { camera, controllers, models };
		controllers.SetActive(false);
		models.SetActive(false);
		foreach (Type t in types)
		{
			if (t.Name == "InstanceController" || t.Name == "MultiplayerController") controllers.AddComponent(t);
			if (!IsSingleton(t)) continue;
			if (t.Name.EndsWith("Controller")) controllers.AddComponent(t);
			else if (t.Name.EndsWith("Model")) models.AddComponent(t);
			else if (t.Name == "MainCameraScript") camera.AddComponent(t);
			else
			{
				var go = new GameObject(t.Name);
				go.SetActive(false);
				go.AddComponent(t);
				roots.Add(go);
			}
		}
		// Unity sets inspector values before Awake: CryptoController's key comes from a setting.
		string cryptoKey = Environment.GetEnvironmentVariable("GAME_CRYPTO_KEY");
		if (!string.IsNullOrEmpty(cryptoKey)) controllers.GetComponent<CryptoController>().stringKey = cryptoKey;
		Engine.LoadScene(roots.ToArray());
	}

	public static void Run(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "tap" && words.Length == 3)
			{
				var point = new Vector2(Number(words[1]), Number(words[2]));
				Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = point });
				Engine.Step();
				Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = point });
				Engine.Step();
				Input.SetTouches();
			}
			else if (words[0] == "wait" && words.Length == 2)
			{
				// A frame runs once the clock has passed its end, as game time follows real time in Unity.
				var clock = System.Diagnostics.Stopwatch.StartNew();
				int frames = Mathf.RoundToInt(Number(words[1]) / Engine.FrameTime);
				for (int frame = 1; frame <= frames; )
					if (clock.Elapsed.TotalSeconds >= frame * Engine.FrameTime) { Engine.Step(); frame++; }
					else System.Threading.Thread.Sleep(1);
			}
			else
			{
				Console.Error.WriteLine("Unknown command: " + line);
			}
		}
		Engine.Quit();
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
