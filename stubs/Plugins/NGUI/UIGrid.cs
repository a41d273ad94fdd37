// Stand-in for the NGUI kit: grid and table (lay their active children out by local position) and progress bar.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>Cells in a line before the next line starts; 0 puts all in one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>Puts the active children, in their order, in cells going right and down from the grid's origin.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = NGUIMath.ActiveChildren(transform);
		for (int i = 0; i < list.Count; ++i)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * along, -cellHeight * across, t.localPosition.z);
		}
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Children in a row; 0 puts all in one row.</summary>
	public int columns = 0;
	/// <summary>Space on each side of every child.</summary>
	public Vector2 padding = new Vector2(0f, 0f);

	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>Puts the active children in rows and columns as wide and tall as their widgets, going right and down.</summary>
	public virtual void Reposition()
	{
		List<Transform> list = NGUIMath.ActiveChildren(transform);
		int cols = columns > 0 ? columns : System.Math.Max(list.Count, 1);
		Rect[] bounds = new Rect[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; ++i)
		{
			// The child's widgets in the table's space, measured from the child's own position.
			Rect b;
			NGUIMath.CalculateRelativeWidgetBounds(transform, list[i], out b);
			Vector3 p = list[i].localPosition;
			bounds[i] = new Rect(b.x - p.x, b.y - p.y, b.width, b.height);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.height);
		}
		float y = 0f;
		for (int row = 0; row < rowHeight.Length; ++row)
		{
			float x = 0f;
			for (int col = 0; col < cols && row * cols + col < list.Count; ++col)
			{
				int i = row * cols + col;
				Transform t = list[i];
				t.localPosition = new Vector3(x + padding.x - bounds[i].xMin, y - padding.y - bounds[i].yMax, t.localPosition.z);
				x += colWidth[col] + padding.x * 2f;
			}
			y -= rowHeight[row] + padding.y * 2f;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] protected float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp(value, 0f, 1f); } }
}
