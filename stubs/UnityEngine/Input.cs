// Stand-in for the Unity engine: Input (keys, mouse and touches set by the host each frame), KeyCode, Touch.
using System.Collections.Generic;

namespace UnityEngine
{
	// The keys the game reads.
	public enum KeyCode { Escape = 27, A = 97, G = 103, L = 108, S = 115, W = 119, X = 120, Z = 122 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		// Keys (by KeyCode value) and mouse buttons: held now, pressed and released since the last frame end.
		class Buttons
		{
			public readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();

			public void Set(int id, bool pressed)
			{
				if (pressed && held.Add(id))
					down.Add(id);
				else if (!pressed && held.Remove(id))
					up.Add(id);
			}

			public void EndFrame()
			{
				down.Clear();
				up.Clear();
			}
		}

		static readonly Buttons keys = new Buttons(), mouse = new Buttons();
		static Touch[] current = new Touch[0];

		public static bool GetKey(KeyCode key) { return keys.held.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return keys.down.Contains((int)key); }
		public static bool GetKeyUp(KeyCode key) { return keys.up.Contains((int)key); }
		public static bool GetMouseButton(int button) { return mouse.held.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return mouse.down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouse.up.Contains(button); }

		// Screen pixels, (0,0) at the bottom left. The setter is host-facing.
		public static Vector3 mousePosition { get; set; }

		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		// Host-facing: press (true) or release (false) a key before the next frame; GetKeyDown / GetKeyUp
		// are true during that frame.
		public static void SetKey(KeyCode key, bool pressed) { keys.Set((int)key, pressed); }

		// Host-facing: the same for mouse button 0 (left), 1 (right) or 2 (middle).
		public static void SetMouseButton(int button, bool pressed) { mouse.Set(button, pressed); }

		// Host-facing: the touches held from the next frame on, until the host sets others (none lifts
		// them all). After that frame they stay where they are, with no delta.
		public static void SetTouches(params Touch[] touches) { current = (Touch[])touches.Clone(); }

		// Host-facing (the engine's frame loop calls it at each frame's end).
		internal static void EndFrame()
		{
			keys.EndFrame();
			mouse.EndFrame();
			for (int i = 0; i < current.Length; i++)
				current[i].deltaPosition = Vector2.zero;
		}

		// Host-facing: nothing pressed, no touches, the mouse at (0,0).
		internal static void HostReset()
		{
			keys.held.Clear();
			keys.EndFrame();
			mouse.held.Clear();
			mouse.EndFrame();
			current = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
