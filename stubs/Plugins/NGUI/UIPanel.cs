// Stand-in for the NGUI kit: panel (clip region), root (constrained scaling) and scroll view (moves its content within the panel).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int startingRenderQueue = 3000;

	/// <summary>Clip region around the panel's origin: centre x, y, size x, y; a zero size means no clipping (the whole screen).</summary>
	public Vector4 baseClipRegion;

	/// <summary>How far the clip region has been moved (by a scroll view) from its base.</summary>
	public Vector2 clipOffset;

	/// <summary>The visible region in the panel's local space: centre x, y, size x, y.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (baseClipRegion.z > 0f && baseClipRegion.w > 0f)
			{
				return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
			}
			UIRoot root = GetComponentInParent<UIRoot>();
			float h = root != null ? root.activeHeight : Screen.height;
			return new Vector4(clipOffset.x, clipOffset.y, h * Screen.width / Screen.height, h);
		}
	}

	public float height { get { return finalClipRegion.w; } }

	/// <summary>Puts the clip region on a screen rectangle given in pixels from the screen's top-left corner.</summary>
	public void SetScreenRect(int left, int top, int width, int height)
	{
		UIRoot root = GetComponentInParent<UIRoot>();
		float s = root != null ? (float)root.activeHeight / Screen.height : 1f;
		Vector3 centre = new Vector3((left + width * 0.5f - Screen.width * 0.5f) * s, (Screen.height * 0.5f - top - height * 0.5f) * s, 0f);
		if (root != null) centre = root.transform.TransformPoint(centre);
		Vector3 c = transform.InverseTransformPoint(centre);
		baseClipRegion = new Vector4(c.x - clipOffset.x, c.y - clipOffset.y, width * s, height * s);
	}
}

public class UIRoot : MonoBehaviour
{
	// Constrained scaling: the UI is designed for manualWidth x manualHeight and fitted to the screen's height.
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public bool fitHeight = true;

	/// <summary>The UI's height in virtual pixels, whatever the screen.</summary>
	public int activeHeight { get { return manualHeight; } }
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	bool mCalculatedBounds;
	bool mHasBounds;
	Rect mBounds;

	public void InvalidateBounds()
	{
		mCalculatedBounds = false;
	}

	/// <summary>Moves the content; the panel's clip region moves back, so the visible area stays.</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>Puts the content's top-left corner at the view's top-left corner.</summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		Move(true);
	}

	/// <summary>Moves the content so that it stays inside the view, or covers it when larger. No spring: always instant.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		return Move(false);
	}

	bool Move(bool toStart)
	{
		if (!mCalculatedBounds)
		{
			mHasBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out mBounds);
			mCalculatedBounds = true;
		}
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null || !mHasBounds) return false;

		Vector4 v = panel.finalClipRegion;
		float vxMin = v.x - v.z * 0.5f, vxMax = v.x + v.z * 0.5f, vyMin = v.y - v.w * 0.5f, vyMax = v.y + v.w * 0.5f;
		float x = toStart ? vxMin - mBounds.xMin : Constrain(mBounds.xMin, mBounds.xMax, vxMin, vxMax);
		float y = toStart ? vyMax - mBounds.yMax : Constrain(mBounds.yMin, mBounds.yMax, vyMin, vyMax);
		if (movement == Movement.Horizontal) y = 0f;
		if (movement == Movement.Vertical) x = 0f;
		if (x == 0f && y == 0f) return false;
		MoveRelative(new Vector3(x, y, 0f));
		return true;
	}

	// The smallest shift that keeps [min, max] inside [viewMin, viewMax], or covering it when longer.
	static float Constrain(float min, float max, float viewMin, float viewMax)
	{
		float a = viewMin - min, b = viewMax - max;
		return Mathf.Clamp(0f, Mathf.Min(a, b), Mathf.Max(a, b));
	}
}
