// Stand-in for the NGUI kit: widgets (widget, sprites, texture, label) keeping their state in serialized fields; no drawing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, List<Vector3> verts, List<Vector2> uvs, List<Color> cols);

	public OnPostFillCallback onPostFill;

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public virtual float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int width { get { return mWidth; } set { mWidth = value; } }

	public int height { get { return mHeight; } set { mHeight = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public virtual Texture mainTexture
	{
		get { return null; }
		set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
	}

	/// <summary>Local corners (left, bottom, right, top) of the widget around its centre pivot.</summary>
	public virtual Vector4 drawingDimensions
	{
		// NGUI offsets these corners by the widget's pivot, so they shift when the pivot is not
		// the centre; this stub ignores any pivot.
		get { return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f); }
	}

	public virtual void OnFill(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected bool mApplyGradient = false;

	protected static Vector2[] mTempPos = new Vector2[4];
	protected static Vector2[] mTempUVs = new Vector2[4];

	public virtual Type type { get { return mType; } set { mType = value; } }

	public virtual float pixelSize { get { return 1f; } }

	/// <summary>
	/// Here the stored colour is returned as is, whereas NGUI's drawing colour uses the widget's
	/// final alpha, which folds in its panels' alpha.
	/// </summary>
	protected Color drawingColor { get { return mColor; } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName;

	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; } }
	}

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

	/// <summary>The sprite's border: left, bottom, right, top.</summary>
	public Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp != null ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : new Vector4(0f, 0f, 0f, 0f);
		}
	}

	UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] protected Texture mTexture;

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public void MakePixelPerfect()
	{
		if (mTexture == null) return;
		mWidth = mTexture.width;
		mHeight = mTexture.height;
	}
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}
