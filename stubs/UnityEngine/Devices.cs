// Stand-in for the Unity engine: audio (no sound), meshes and renderers (data only), the Android Java bridge (calls recorded), screen capture (a blank PNG) and SystemInfo (this machine's model).
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] bool m_Loop;
		[SerializeField] float m_Volume = 1f;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

		// From Play until Stop (the game plays only looping clips through Play).
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];

		public void Clear(bool keepVertexLayout)
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
			normals = new Vector3[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		// The filter's own mesh, made at the first get (a copied filter makes its own).
		public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } }
	}

	public sealed class Material : Object
	{
		public int renderQueue { get; set; } = 2000;
	}

	public class Renderer : Component
	{
		Material m_Material;

		// The renderer's own material, made at the first get (a copied renderer makes its own).
		public Material material { get { return m_Material ?? (m_Material = new Material()); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		[SerializeField] float m_Time = 5f;

		public float time { get { return m_Time; } set { m_Time = value; } }
	}

	public class AndroidJavaObject : System.IDisposable
	{
		// host-facing: every CallStatic, in order.
		public static readonly List<(string className, string methodName, object[] args)> Calls = new List<(string className, string methodName, object[] args)>();

		protected string className;

		public void CallStatic(string methodName, params object[] args)
		{
			Calls.Add((className, methodName, args));
			Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		// No Java reference is held.
		public void Dispose()
		{
		}

		internal static void HostReset()
		{
			Calls.Clear();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}

	public static class SystemInfo
	{
		// This machine's "<maker> <model>" from the firmware's tables, or "n/a" where the system shows none.
		public static string deviceModel
		{
			get
			{
				string dmi = "/sys/class/dmi/id/";
				if (!File.Exists(dmi + "sys_vendor"))
					return "n/a";
				return File.ReadAllText(dmi + "sys_vendor").Trim() + " " + File.ReadAllText(dmi + "product_name").Trim();
			}
		}
	}

	public static class ScreenCapture
	{
		// A blank (black) PNG of the screen's size; a relative path goes under persistentDataPath, as on a device.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(Application.persistentDataPath, filename);
			File.WriteAllBytes(path, PngBuilder.Create(Screen.width, Screen.height, false).Save());
		}
	}
}
