// The start: does the engine's part. Builds the named scene, runs frames, and reads commands:
//   tap <Component>[:n] <method> [args]  call a handler of the active component of that type (a button's
//                                     tap): the topmost one, or the n-th (from 0) of a list
//   type <object> <text>             type into the active input field (a label) of that name
//   key <KeyCode>                     press and release a key
//   click <x> <y>                     press and release the mouse at a screen point
//   end <seconds>                     the round won in that time, as the game's play ends it
//   lose                              the round lost, as the game's play ends it
//   wait <seconds>                    run frames for that long
//   load <scene>                      load a scene
//   print                             the active objects with their labels' texts and sprites' names
//   quit
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Reset(System.IO.Path.Combine(AppContext.BaseDirectory, "save"));
		Host.StartServer();
		Host.Load(args.Length > 0 ? args[0] : "WorldMap");
		EngineHost.Run(1f);
		Console.Write(Screen());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				break;
			try
			{
				Console.Write(Command(words));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			// The game quit: the start ends after that frame.
			if (Application.quitRequested)
				break;
		}
	}

	public static string Command(string[] words)
	{
		switch (words[0])
		{
			case "tap":
				Tap(words[1], words[2], words.Skip(3).ToArray());
				break;
			case "type":
				UnityEngine.Object.FindObjectsOfType<UILabel>().Last(l => l.name == words[1]).text = string.Join(" ", words.Skip(2));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				Input.SetKey(key, true);
				EngineHost.Frame();
				Input.SetKey(key, false);
				break;
			case "click":
				Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
				Input.SetMouseButton(0, true);
				EngineHost.Frame();
				Input.SetMouseButton(0, false);
				break;
			case "end":
				SceneSingleton<TileManager>.Instance.OnGameSuccess(double.Parse(words[1]));
				break;
			case "lose":
				SceneSingleton<TileManager>.Instance.OnGameOver();
				break;
			case "wait":
				EngineHost.Run(float.Parse(words[1]));
				return "";
			case "load":
				Host.Load(words[1]);
				break;
			case "print":
				return Screen();
			default:
				return "unknown command\n";
		}
		EngineHost.Run(0.5f);
		return "";
	}

	// A button's tap: the handler of the topmost (or the n-th) active component of that type, with its arguments;
	// a handler is the component's own method, not a property's accessor nor a store or IAP listener's callback.
	public static void Tap(string component, string method, params string[] args)
	{
		string[] parts = component.Split(':');
		MonoBehaviour[] found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name == parts[0]).ToArray();
		MonoBehaviour target = parts.Length > 1 ? found.ElementAtOrDefault(int.Parse(parts[1])) : found.LastOrDefault();
		if (target == null)
			throw new ArgumentException("no active " + component);
		Type type = target.GetType();
		MethodInfo[] listeners = new[] { typeof(IIAPHelperListener), typeof(UnityEngine.Purchasing.IStoreListener) }.Where(i => i.IsAssignableFrom(type)).SelectMany(i => type.GetInterfaceMap(i).TargetMethods).ToArray();
		MethodInfo m = type.GetMethods().First(x => x.Name == method && x.GetParameters().Length == args.Length && !x.IsSpecialName && x.DeclaringType.Assembly == type.Assembly && !listeners.Contains(x));
		object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
		m.Invoke(target, values);
	}

	// The screen: each active object that shows something, with its label's text or its sprite's name.
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (MonoBehaviour popup in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name.EndsWith("Popup")))
			text.AppendLine(Path(popup.transform) + " (" + popup.GetType().Name + ")");
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType<UIWidget>())
		{
			string shown = w is UILabel label ? "\"" + label.text + "\"" : w is UISprite sprite ? "[" + sprite.spriteName + "]" : w.mainTexture != null ? "<" + w.mainTexture.name + ">" : null;
			if (!string.IsNullOrEmpty(shown) && shown != "\"\"" && shown != "[]")
				text.AppendLine(Path(w.transform) + " " + shown);
		}
		foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			text.AppendLine(Path(t.transform) + " \"" + t.text + "\"");
		return text.ToString();
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
