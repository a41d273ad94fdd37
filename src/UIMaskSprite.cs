/*
 * Draws an NGUI sliced sprite as a frame with a rectangular hole in the middle. OnFill builds
 * outer, middle and inner texture rects from the sprite's borders and hands them to Fill2. Fill2
 * stores them in fields, and SlicedFill2 reads those fields to emit a 5 by 5 grid of quads without
 * its center cell. The geometry runs from the widget's drawing edges in to an opening of
 * centerSize centered on the widget's local origin. When the sprite has no border, one quad
 * covering the outer UVs is drawn instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMaskSprite : UISprite {
    /// <summary>
    /// Size, in local units, of the opening centered on the widget's origin; its edges sit at plus
    /// and minus half of each component.
    /// </summary>
    [SerializeField]
	public Vector2 centerSize = new Vector2(10, 10);
	
	#region UIBasicSprite
	// UVs used by the sprite when it was last filled
	[NonSerialized] Rect mInnerUV = new Rect();
	/// <summary>
	/// Set by Fill or Fill2 before any fill method reads them, so each OnFill overwrites the
	/// previous values.
	/// </summary>
	[NonSerialized] Rect mOuterUV = new Rect();
    /// <summary>
    /// Only Fill2 sets this; it gives the UV stops for the edges of the opening, between the outer
    /// and inner rects.
    /// </summary>
    [NonSerialized] Rect mMiddleUV = new Rect();
	#endregion
	
	// Texture's Drawing UVs
	Vector4 drawingUVs
	{
		get
		{
			// Packs the outer rect as (xMin, yMin, xMax, yMax) for SimpleFill.
			return new Vector4(mOuterUV.xMin, mOuterUV.yMin, mOuterUV.xMax, mOuterUV.yMax);
		}
	}

    #region UISprite
	#region UIWidget
	public override void OnFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
        // The type is forced to Sliced on every fill, overriding any other type set on the widget.
        type = UIBasicSprite.Type.Sliced;
		Texture tex = mainTexture;
        if(tex == null) return;
        if(mSprite == null) {
			// The sprite is looked up in the atlas by name once and then cached in mSprite.
			mSprite = atlas.GetSprite(spriteName);
		}
        if (mSprite == null) return;
		
        bool extend = true;
        if (extend)
        {
            // Outer is inset by half a pixel on each side. With sprite x = 0, width = 100 and
            // borderLeft = borderRight = 10, outer spans x from 0.5 to 99.5.
            Rect outer = new Rect(mSprite.x + 0.5f, mSprite.y + 0.5f, mSprite.width - 1f, mSprite.height - 1f);
            // Middle is the area inside the borders, grown by one pixel on each side: in the same
            // example it starts at x = 9 with width 82.
            Rect middle = new Rect(mSprite.x + mSprite.borderLeft - 1f, 
                mSprite.y + mSprite.borderTop - 1f, 
                mSprite.width - mSprite.borderLeft - mSprite.borderRight + 2f, 
                mSprite.height - mSprite.borderBottom - mSprite.borderTop + 2f);
            float e = 3.3f;
            // Inner pushes each border in 3.3 times as far: in the same example it starts at x =
            // 33 with width 100 - 33 - 33 = 34.
            Rect inner = new Rect(mSprite.x + mSprite.borderLeft * e, 
                mSprite.y + mSprite.borderTop * e, 
                mSprite.width - mSprite.borderLeft * e - mSprite.borderRight * e, 
                mSprite.height - mSprite.borderBottom * e - mSprite.borderTop * e);

            // Converts the pixel rects into texture UVs using the texture's width and height.
            outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
            inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
            middle = NGUIMath.ConvertToTexCoords(middle, tex.width, tex.height);
            // Records where this widget's vertices begin, so onPostFill callbacks can find them.
            int start = verts.Count;
            Fill2(verts, uvs, cols, outer, inner, middle);

            if (onPostFill != null) onPostFill(this, start, verts, uvs, cols);
        }
        else
        {
            // Convert the sprite's rect into texture space
            Rect outer = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
            Rect inner = new Rect(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
        		mSprite.width - mSprite.borderLeft - mSprite.borderRight,
        		mSprite.height - mSprite.borderBottom - mSprite.borderTop);
        
        	outer = NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height);
        	inner = NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height);
        	
        	int start = verts.Count;
        	Fill(verts, uvs, cols, outer, inner);
        	
        	if (onPostFill != null) onPostFill(this, start, verts, uvs, cols);
        }
	}
	#endregion
	
	/// <summary>
	/// Stores the rects for the three-band SlicedFill; mMiddleUV keeps whatever value it had
	/// before.
	/// </summary>
	protected void Fill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner)
	{
		mOuterUV = outer;
		mInnerUV = inner;
		
		SlicedFill(verts, uvs, cols);
	}

    /// <summary>
    /// The UV fields must be set before SlicedFill2 runs, because it reads them rather than taking
    /// parameters.
    /// </summary>
    protected void Fill2(List<Vector3> verts, List<Vector2> uvs, List<Color> cols, Rect outer, Rect inner, Rect middle)
    {
        mOuterUV = outer;
        mInnerUV = inner;
        mMiddleUV = middle;

        SlicedFill2(verts, uvs, cols);
    }

	/// <summary>
	/// Draws one quad over the full drawing dimensions, with corners ordered bottom-left, top-left,
	/// top-right, bottom-right to match the UV order below.
	/// </summary>
	void SimpleFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
		Vector4 dr = drawingDimensions;
		Vector4 du = drawingUVs;
		Color c = drawingColor;
		
		verts.Add(new Vector3(dr.x, dr.y));
		verts.Add(new Vector3(dr.x, dr.w));
		verts.Add(new Vector3(dr.z, dr.w));
		verts.Add(new Vector3(dr.z, dr.y));

		uvs.Add(new Vector2(du.x, du.y));
		uvs.Add(new Vector2(du.x, du.w));
		uvs.Add(new Vector2(du.z, du.w));
		uvs.Add(new Vector2(du.z, du.y));
		
		if (!mApplyGradient) {
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
			cols.Add(c);
		} else {
			AddVertexColours(cols, ref c, 1, 1);
			AddVertexColours(cols, ref c, 1, 2);
			AddVertexColours(cols, ref c, 2, 2);
			AddVertexColours(cols, ref c, 2, 1);
		}
	}
	void SlicedFill (List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
	{
        // The border is scaled by pixelSize, and only when all four sides are zero does the fill
        // fall back to a plain quad.
        Vector4 br = (border) * pixelSize;
        if (br.x == 0f && br.y == 0f && br.z == 0f && br.w == 0f)
        {
            SimpleFill(verts, uvs, cols);
            return;
        }

		Color c = drawingColor;
		Vector4 dr = drawingDimensions;

		// Uses three bands per axis: widget edge, opening edges at plus and minus half of
		// centerSize, then the far widget edge. Outer UVs map to the widget edges and inner UVs to
		// the opening edges.
		mTempPos[0].x = dr.x;
		mTempPos[0].y = dr.y;
		mTempPos[3].x = dr.z;
		mTempPos[3].y = dr.w;

        mTempPos[1].x = -centerSize.x / 2f;
        mTempPos[2].x = centerSize.x / 2f;

		mTempUVs[0].x = mOuterUV.xMin;
		mTempUVs[1].x = mInnerUV.xMin;
		mTempUVs[2].x = mInnerUV.xMax;
		mTempUVs[3].x = mOuterUV.xMax;

        mTempPos[1].y = -centerSize.y / 2f;
        mTempPos[2].y = centerSize.y / 2f;

		mTempUVs[0].y = mOuterUV.yMin;
		mTempUVs[1].y = mInnerUV.yMin;
		mTempUVs[2].y = mInnerUV.yMax;
		mTempUVs[3].y = mOuterUV.yMax;
		
		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;
			
			for (int y = 0; y < 3; ++y)
			{
				// Skipping cell (1,1) leaves the opening empty, so this path draws eight quads.
				if ((x == 1) && (y == 1)) continue; // Don't watch center

				int y2 = y + 1;

				// Add vertecies
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y].y));
				verts.Add(new Vector3(mTempPos[x].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y2].y));
				verts.Add(new Vector3(mTempPos[x2].x, mTempPos[y].y));
				
				// Add UVs - clockwise from bottom-left
				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y].y));
				uvs.Add(new Vector2(mTempUVs[x].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y2].y));
				uvs.Add(new Vector2(mTempUVs[x2].x, mTempUVs[y].y));

				// Add vertex colours - clockwise from bottom-left
				if (!mApplyGradient) {			
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
					cols.Add(c);
				} else {				
					AddVertexColours(cols, ref c, x, y);
					AddVertexColours(cols, ref c, x, y2);
					AddVertexColours(cols, ref c, x2, y2);
					AddVertexColours(cols, ref c, x2, y);				
				}
            }
		}
	}

    void SlicedFill2(List<Vector3> verts, List<Vector2> uvs, List<Color> cols)
    {
        Vector4 br =(border) * pixelSize;
        if (br.x == 0f && br.y == 0f && br.z == 0f && br.w == 0f)
        {
            SimpleFill(verts, uvs, cols);
            return;
        }

        Color c = drawingColor;
        Vector4 dr = drawingDimensions;

        // Uses six stops per axis: widget edge, opening edge, opening edge moved inward by the
        // sprite border, the matching stop on the far side, far opening edge, far widget edge.
        // With centerSize.x = 10 and side borders of 2, the x stops are dr.x, -5, -3, 3, 5, dr.z.
        mTempPos2[0].x = dr.x;
        mTempPos2[0].y = dr.y;

        mTempPos2[1].x = -centerSize.x / 2f;
        mTempPos2[1].y = -centerSize.y / 2f;

        // Sprite borders are added here in raw sprite pixels, without the pixelSize scaling used
        // in the zero-border check.
        mTempPos2[2].x = -centerSize.x / 2f + mSprite.borderLeft;
        mTempPos2[2].y = -centerSize.y / 2f + mSprite.borderBottom;

        mTempPos2[3].x = centerSize.x / 2f - mSprite.borderRight;
        mTempPos2[3].y = centerSize.y / 2f - mSprite.borderTop;
        
        mTempPos2[4].x = centerSize.x / 2f;
        mTempPos2[4].y = centerSize.y / 2f;

        mTempPos2[5].x = dr.z;
        mTempPos2[5].y = dr.w;

        // UV stops pair with the position stops: outer with the widget edges, middle with the
        // opening edges, and inner with the inset stops.
        mTempUVs2[0].x = mOuterUV.xMin;
        mTempUVs2[0].y = mOuterUV.yMin;

        mTempUVs2[1].x = mMiddleUV.xMin;
        mTempUVs2[1].y = mMiddleUV.yMin;

        mTempUVs2[2].x = mInnerUV.xMin;
        mTempUVs2[2].y = mInnerUV.yMin;

        mTempUVs2[3].x = mInnerUV.xMax;
        mTempUVs2[3].y = mInnerUV.yMax;

        mTempUVs2[4].x = mMiddleUV.xMax;
        mTempUVs2[4].y = mMiddleUV.yMax;

        mTempUVs2[5].x = mOuterUV.xMax;
        mTempUVs2[5].y = mOuterUV.yMax;

        // Five cells per axis minus the skipped center give 24 quads, each adding four vertices
        // and four UVs.
        for (int x = 0; x < 5; ++x)
        {
            int x2 = x + 1;

            for (int y = 0; y < 5; ++y)
            {
                // Cell (2,2) lies between the inset stops, so skipping it leaves the hole.
                if ((x == 2) && (y == 2)) continue; // Don't watch center

                int y2 = y + 1;

                // Add vertecies
                verts.Add(new Vector3(mTempPos2[x].x, mTempPos2[y].y));
                verts.Add(new Vector3(mTempPos2[x].x, mTempPos2[y2].y));
                verts.Add(new Vector3(mTempPos2[x2].x, mTempPos2[y2].y));
                verts.Add(new Vector3(mTempPos2[x2].x, mTempPos2[y].y));

                // Add UVs - clockwise from bottom-left
                uvs.Add(new Vector2(mTempUVs2[x].x, mTempUVs2[y].y));
                uvs.Add(new Vector2(mTempUVs2[x].x, mTempUVs2[y2].y));
                uvs.Add(new Vector2(mTempUVs2[x2].x, mTempUVs2[y2].y));
                uvs.Add(new Vector2(mTempUVs2[x2].x, mTempUVs2[y].y));

                // Add vertex colours - clockwise from bottom-left
                if (!mApplyGradient)
                {
                    cols.Add(c);
                    cols.Add(c);
                    cols.Add(c);
                    cols.Add(c);
                }
                else
                {
                    AddVertexColours(cols, ref c, x, y);
                    AddVertexColours(cols, ref c, x, y2);
                    AddVertexColours(cols, ref c, x2, y2);
                    AddVertexColours(cols, ref c, x2, y);
                }
            }
        }
    }

	void AddVertexColours (List<Color> colours, ref Color c, int x, int y)
	{
	}

    /// <summary>
    /// Static scratch arrays shared by all instances; they are filled and read within a single
    /// SlicedFill2 call.
    /// </summary>
    protected static Vector2[] mTempPos2 = new Vector2[6];
    protected static Vector2[] mTempUVs2 = new Vector2[6];
	#endregion
}
