// The start's engine part shared with the tests: an empty world, the server stand-in, scenes by name.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	static GameServer.Server server;

	// A new world: the engine's state, this run's saved data folder, and the scene builders.
	public static void Reset(string persistentDataPath)
	{
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		EngineHost.Reset(persistentDataPath);
		// A new run reads the options again from the saved data and asks the store again, as the app does at its start.
		foreach ((Type type, string field) in new[] { (typeof(OptionManager), "__instance"), (typeof(IAPHelper), "instance") })
			type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Scenes.Register();
	}

	// The server stand-in on 127.0.0.1, its state in a file beside this run's saved data folder; the setting that points the game at it.
	public static void StartServer()
	{
		if (server != null)
			server.Stop();
		server = new GameServer.Server(Application.persistentDataPath + "-server.json");
		NetworkHandler.SERVER_IP = server.Start();
	}

	// Loads a scene as the engine does at the next frame, and runs that frame.
	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		EngineHost.Frame();
	}
}
