// Stand-in for the NGUI kit: NGUITools (child creation, sound), NGUIMath and RealTime.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent with a zero local pose and returns it.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>Returns the listener's AudioSource (the main camera's, else an "NGUI Audio" object's), on which a one-shot clip would play (no sound).</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null) return null;
		Camera cam = Camera.main;
		GameObject listener = cam != null ? cam.gameObject : GameObject.Find("NGUI Audio");
		if (listener == null) listener = new GameObject("NGUI Audio");
		AudioSource source = listener.GetComponent<AudioSource>();
		if (source == null) source = listener.AddComponent<AudioSource>();
		return source;
	}
}

public static class NGUIMath
{
	/// <summary>A pixel rectangle (from the texture's top-left) as texture coordinates (from the bottom-left).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}

	/// <summary>The active widgets under content, in relativeTo's local space; false when there are none.</summary>
	internal static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Rect bounds)
	{
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector4 d = w.drawingDimensions;
			for (int i = 0; i < 4; ++i)
			{
				Vector3 p = new Vector3((i & 1) == 0 ? d.x : d.z, (i & 2) == 0 ? d.y : d.w, 0f);
				p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(p));
				xMin = Mathf.Min(xMin, p.x);
				yMin = Mathf.Min(yMin, p.y);
				xMax = Mathf.Max(xMax, p.x);
				yMax = Mathf.Max(yMax, p.y);
			}
		}
		if (xMin > xMax)
		{
			bounds = new Rect(0f, 0f, 0f, 0f);
			return false;
		}
		bounds = new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		return true;
	}

	/// <summary>The active children of t, in their order.</summary>
	internal static List<Transform> ActiveChildren(Transform t)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}
}

public class RealTime : MonoBehaviour
{
	/// <summary>Seconds since the start, unaffected by Time.timeScale.</summary>
	public static float time { get { return Time.unscaledTime; } }
}
