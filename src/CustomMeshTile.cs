/*
 * Builds one flat mesh of grid-aligned quads textured from a UIAtlas. Each AddBackgroundMesh call
 * appends four vertices and six triangle indices to the shared lists, plus four colors and four
 * UVs when the sprite exists. DrawMesh then copies the lists into the MeshFilter's mesh and sets
 * the render queue. Clear empties the lists before a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CustomMeshTile : MonoBehaviour
{
	public UIAtlas atlas;

	/// <summary>
	/// Grid size in cells; half of each times the cell size is subtracted so the grid is centered
	/// on the local origin.
	/// </summary>
	public float maxCols;
	public float maxRows;

	public float width = 70f;
	public float height = 70f;

	public List<Vector3> vertexList = new List<Vector3>();
	public List<int> triangleList = new List<int>();
	public List<Vector2> uvList = new List<Vector2>();
	public List<Color> meshColorList = new List<Color>();
	public List<Vector2> uvList2 = new List<Vector2>();
	public List<Color> meshColorList2 = new List<Color>();
	
	/// <summary>
	/// Number of quads added since the last Clear, counted even when the sprite was not found.
	/// </summary>
	public int count;

	public int renderQueue;

	/// <summary>
	/// Write-only. Accessing Renderer.material gives this renderer its own material instance, so
	/// other objects sharing the material keep their queue.
	/// </summary>
	public int RenderQueue
	{
		set
		{
			renderQueue = value;
			gameObject.GetComponent<Renderer>().material.renderQueue = value;
		}
	}

	/// <summary>
	/// Pushes every quad edge outward by this many units, so neighboring quads overlap by twice the
	/// value.
	/// </summary>
	public float vertexMagicNumber;
	public float uvMagicNumber = 0.75f;

	/// <summary>
	/// Extra offset added above the parent panel's starting render queue in DrawMesh.
	/// </summary>
	[SerializeField]
	private int addNumber;
	
	/// <summary>
	/// Call before rebuilding the grid so old quads are not drawn again.
	/// </summary>
	public void Clear()
	{
		vertexList.Clear();
		uvList.Clear();
		uvList2.Clear();
		triangleList.Clear();
		meshColorList.Clear();
		meshColorList2.Clear();
		
		count = 0;
	}
	
	// add background mesh
	public void AddBackgroundMesh(float cols, float rows, string spriteName, Color meshColor)
	{
		// Example: width 70 and maxCols 10 give reverseX 350, so with vertexMagicNumber 0, column
		// 0 spans x -350 to -280 and column 9 spans 280 to 350.
		float reverseX = width * maxCols * 0.5f;
		float reverseY = height * maxRows * 0.5f;
		
		float magic = vertexMagicNumber;
		
		float x1 = (width * (cols)) - reverseX - magic;
		float x2 = width * (cols + 1) - reverseX + magic;
		
		float y1 = (height * (rows)) - reverseY - magic;
		float y2 = height * (rows + 1) - reverseY + magic;
		
		// Vertex order (x1,y1), (x2,y1), (x1,y2), (x2,y2); the triangle indices below depend on
		// it.
		vertexList.Add(new Vector3(x1, y1, 0));
		vertexList.Add(new Vector3(x2, y1, 0));
		vertexList.Add(new Vector3(x1, y2, 0));
		vertexList.Add(new Vector3(x2, y2, 0));
		
		int vertexCount = vertexList.Count;
		
		// Indices point at the four vertices just added: for the first quad, with a count of 4,
		// the triangles are 0,2,1 and 2,3,1, sharing the edge between vertices 1 and 2.
		triangleList.Add(vertexCount - 4);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 3);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 1);
		triangleList.Add(vertexCount - 3);
		
		UISpriteData sprite = atlas.GetSprite(spriteName);
		
		// A name missing from the atlas still adds vertices and triangles, but no colors or UVs.
		if (sprite != null)
		{
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			
			// Flips the sprite's y, measured from the texture top, to UV space, measured from the
			// bottom: a 512-high texture with sprite y 10 and height 70 gives a rect starting at
			// 432.
			Rect updatedTextureRect = new Rect(sprite.x, 
			                                   atlas.texture.height - sprite.height - sprite.y,
			                                   sprite.width, 
			                                   sprite.height);
			float x = atlas.texture.width;
			float y = atlas.texture.height;
			
			magic = uvMagicNumber;
			
			// Trims uvMagicNumber pixels from every side before dividing by the texture size, so
			// sampling stays off neighboring atlas pixels. For example, sprite x 0, width 70,
			// texture width 512 and 0.75 give u from about 0.0015 to 0.1353.
			x1 = (updatedTextureRect.x + magic) / x;
			y1 = (updatedTextureRect.y + magic) / y;
			
			x2 = (updatedTextureRect.x + updatedTextureRect.width - magic)  / x;
			y2 = (updatedTextureRect.y + updatedTextureRect.height - magic)  / y;
			
			uvList.Add(new Vector2(x1, y1));
			uvList.Add(new Vector2(x2, y1));
			uvList.Add(new Vector2(x1, y2));
			uvList.Add(new Vector2(x2, y2));
		}
		
		count += 1;
	}

	/// <summary>
	/// Builds the same quad, colors and UVs as the four-argument overload.
	/// </summary>
	public void AddBackgroundMesh(float cols, float rows, string spriteName, Color meshColor, int tileNum)
	{
		float reverseX = width * maxCols * 0.5f;
		float reverseY = height * maxRows * 0.5f;

		float magic = vertexMagicNumber;

		float x1 = (width * (cols)) - reverseX - magic;
		float x2 = width * (cols + 1) - reverseX + magic;

		float y1 = (height * (rows)) - reverseY - magic;
		float y2 = height * (rows + 1) - reverseY + magic;

		vertexList.Add(new Vector3(x1, y1, 0));
		vertexList.Add(new Vector3(x2, y1, 0));
		vertexList.Add(new Vector3(x1, y2, 0));
		vertexList.Add(new Vector3(x2, y2, 0));

		int vertexCount = vertexList.Count;

		triangleList.Add(vertexCount - 4);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 3);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 1);
		triangleList.Add(vertexCount - 3);

		UISpriteData sprite = atlas.GetSprite(spriteName);

		if (sprite != null)
		{
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);

			Rect updatedTextureRect = new Rect(sprite.x, 
			                                   atlas.texture.height - sprite.height - sprite.y,
			                                   sprite.width, 
			                                   sprite.height);
			float x = atlas.texture.width;
			float y = atlas.texture.height;

			magic = uvMagicNumber;

			x1 = (updatedTextureRect.x + magic) / x;
			y1 = (updatedTextureRect.y + magic) / y;

			x2 = (updatedTextureRect.x + updatedTextureRect.width - magic)  / x;
			y2 = (updatedTextureRect.y + updatedTextureRect.height - magic)  / y;

			uvList.Add(new Vector2(x1, y1));
			uvList.Add(new Vector2(x2, y1));
			uvList.Add(new Vector2(x1, y2));
			uvList.Add(new Vector2(x2, y2));
		}

		count += 1;
	}

	// add background mesh
	public void AddBackgroundMesh(float cols, float rows, string spriteName, string spriteName2, Color meshColor)
	{
		float reverseX = width * maxCols * 0.5f;
		float reverseY = height * maxRows * 0.5f;
		
		float magic = vertexMagicNumber;
		
		float x1 = (width * (cols)) - reverseX - magic;
		float x2 = width * (cols + 1) - reverseX + magic;
		
		float y1 = (height * (rows)) - reverseY - magic;
		float y2 = height * (rows + 1) - reverseY + magic;
		
		vertexList.Add(new Vector3(x1, y1, 0));
		vertexList.Add(new Vector3(x2, y1, 0));
		vertexList.Add(new Vector3(x1, y2, 0));
		vertexList.Add(new Vector3(x2, y2, 0));
		
		int vertexCount = vertexList.Count;
		
		triangleList.Add(vertexCount - 4);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 3);
		triangleList.Add(vertexCount - 2);
		triangleList.Add(vertexCount - 1);
		triangleList.Add(vertexCount - 3);
		
		UISpriteData sprite = atlas.GetSprite(spriteName);
		
		if (sprite != null)
		{
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			meshColorList.Add(meshColor);
			
			Rect updatedTextureRect = new Rect(sprite.x, 
			                                   atlas.texture.height - sprite.height - sprite.y,
			                                   sprite.width, 
			                                   sprite.height);
			float x = atlas.texture.width;
			float y = atlas.texture.height;
			
			magic = uvMagicNumber;
			
			x1 = (updatedTextureRect.x + magic) / x;
			y1 = (updatedTextureRect.y + magic) / y;
			
			x2 = (updatedTextureRect.x + updatedTextureRect.width - magic)  / x;
			y2 = (updatedTextureRect.y + updatedTextureRect.height - magic)  / y;
			
			uvList.Add(new Vector2(x1, y1));
			uvList.Add(new Vector2(x2, y1));
			uvList.Add(new Vector2(x1, y2));
			uvList.Add(new Vector2(x2, y2));
		}
		
		// Looked up independently of the first sprite, so its white colors and UVs in the second
		// lists can be present even when the first sprite is missing.
		UISpriteData sprite2 = atlas.GetSprite(spriteName2);
		
		if (sprite2 != null)
		{
			meshColorList2.Add(Color.white);
			meshColorList2.Add(Color.white);
			meshColorList2.Add(Color.white);
			meshColorList2.Add(Color.white);
			
			Rect updatedTextureRect = new Rect(sprite2.x, 
			                                   atlas.texture.height - sprite2.height - sprite2.y,
			                                   sprite2.width, 
			                                   sprite2.height);
			float x = atlas.texture.width;
			float y = atlas.texture.height;
			
			magic = uvMagicNumber;
			
			x1 = (updatedTextureRect.x + magic) / x;
			y1 = (updatedTextureRect.y + magic) / y;
			
			x2 = (updatedTextureRect.x + updatedTextureRect.width - magic)  / x;
			y2 = (updatedTextureRect.y + updatedTextureRect.height - magic)  / y;
			
			uvList2.Add(new Vector2(x1, y1));
			uvList2.Add(new Vector2(x2, y1));
			uvList2.Add(new Vector2(x1, y2));
			uvList2.Add(new Vector2(x2, y2));
		}
		
		count += 1;
	}

	public void DrawMesh()
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		// Clearing first drops the old triangles, so assigning a shorter vertex array leaves no
		// index past its end; vertices are also set before triangles for that reason.
		mesh.Clear(false);
		
		Vector3[] vertices = vertexList.ToArray();
		int[]     triangles = triangleList.ToArray();
		Vector2[] uvs = uvList.ToArray();
		Color[] meshColors = meshColorList.ToArray();

		// All normals point along -Z, facing a camera that looks down +Z at the flat quads.
		Vector3[] normals = new Vector3[vertexList.Count];
		for (int i = 0; i < normals.Length; i++)
		{
			normals[i] = -Vector3.forward;
		}

		mesh.vertices  = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv        = uvs;
		mesh.colors    = meshColors;

		// Places this mesh just above the parent UIPanel's starting queue plus addNumber; if the
		// parent has no UIPanel, the queue stays unchanged.
		UIPanel panel = transform.parent.GetComponent<UIPanel>();
		if (panel != null)
		{
			RenderQueue = panel.startingRenderQueue + 1 + addNumber;
		}
	}
}
