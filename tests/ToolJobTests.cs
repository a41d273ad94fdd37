// The map editor and the pixel painter, by the clicks, keys and buttons of their scenes (the editor's zoom buttons: EngineJobTests.CameraZoomsAndShakesInShrinkingJolts).
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ToolJobTests : GameTest
{
	static void Do(params string[] command)
	{
		Program.Command(command);
	}

	static MapEditManager Editor()
	{
		return Object.FindObjectOfType<MapEditManager>();
	}

	static string Label(string name)
	{
		return Builder.Get<UILabel>(Editor(), name).text;
	}

	static Mesh MapMesh()
	{
		return Builder.Get<CustomMeshTile>(Editor(), "cMesh").GetComponent<MeshFilter>().mesh;
	}

	// A new map of cols×rows; the main camera shows it centred, a pixel a unit, 16-unit tiles.
	static void NewMap(int cols, int rows)
	{
		Host.Load("MapEdit");
		Do("type", "labelCols", cols.ToString());
		Do("type", "labelRows", rows.ToString());
		Do("tap", "MapEditManager", "OnNewButtonClicked");
	}

	// The screen point at the centre of a tile of a cols×rows map.
	static void Point(int cols, int rows, int col, int row)
	{
		Input.mousePosition = new Vector3(360 + 16 * col - 8 * cols + 8, 640 + 16 * row - 8 * rows + 8, 0);
	}

	// The bottom-left corners of the mesh's quads drawn as tiles (not the empty-tile sprite of the first quad of a new map).
	static string[] Tiles(Vector2 empty)
	{
		Mesh mesh = MapMesh();
		return Enumerable.Range(0, mesh.vertices.Length / 4).Where(q => !mesh.uv[q * 4].Equals(empty))
			.Select(q => mesh.vertices[q * 4].x + "," + mesh.vertices[q * 4].y).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void MapEditorClicksAndKeysSetTiles()
	{
		NewMap(4, 3);
		Assert.Equal("0", Label("labelTiles"));
		Mesh mesh = MapMesh();
		Assert.Equal(12 * 4, mesh.vertices.Length);
		Assert.All(mesh.colors, c => Assert.Equal(MapEditManager.guideColor, c));
		Vector2 empty = mesh.uv[0];

		Point(4, 3, 0, 0);
		Do("click", Input.mousePosition.x.ToString(), Input.mousePosition.y.ToString());
		Assert.Equal("1", Label("labelTiles"));
		Assert.Equal(new[] { "-32,-24" }, Tiles(empty));
		Do("click", Input.mousePosition.x.ToString(), Input.mousePosition.y.ToString());
		Assert.Equal("0", Label("labelTiles"));

		// Held keys act on the tile under the mouse without a click: S the 3×3 around it, A 11×11, X clears one, Z sets one.
		Point(4, 3, 3, 2);
		Do("key", "S");
		Assert.Equal("4", Label("labelTiles"));
		Assert.Equal(new[] { "0,-8", "0,8", "16,-8", "16,8" }, Tiles(empty));
		Do("key", "X");
		Assert.Equal("3", Label("labelTiles"));
		Do("key", "A");
		Assert.Equal("12", Label("labelTiles"));
		Do("key", "X");
		Do("key", "Z");
		Assert.Equal("12", Label("labelTiles"));
	}

	[Fact]
	public void MapEditorSavesLoadsAndRemembersTheName()
	{
		NewMap(3, 2);
		Point(3, 2, 2, 1);
		Do("key", "Z");
		Point(3, 2, 0, 0);
		Do("key", "Z");
		Do("type", "labelMapFile", "TestMap");
		string file = "Assets/Resources/Json/World/TestMap.txt";
		try
		{
			Do("tap", "MapEditManager", "OnSaveButtonClicked");
			RawMapData saved = CogooJSON.Json.Deserialize<RawMapData>(File.ReadAllText(file));
			Assert.Equal(("TestMap", 3, 2, "xxooxx"), (saved.nation, saved.cols, saved.rows, saved.rawTileData));

			NewMap(5, 5);
			Do("type", "labelMapFile", "TestMap");
			Do("tap", "MapEditManager", "OnLoadButtonClicked");
			Assert.Equal(("3", "2", "2"), (Label("labelCols"), Label("labelRows"), Label("labelTiles")));
			Assert.Equal(6 * 4, MapMesh().vertices.Length);
		}
		finally
		{
			File.Delete(file);
		}

		// A colour map: its tiles in their own colours, its background picture shown.
		Do("type", "labelMapFile", "Cuba");
		Do("tap", "MapEditManager", "OnLoadButtonClicked");
		Assert.Equal(("12", "6", "57"), (Label("labelCols"), Label("labelRows"), Label("labelTiles")));
		Color cell;
		ColorUtility.TryParseHtmlString("#FF847C", out cell);
		Assert.Equal(cell, MapMesh().colors[3 * 4]);
		Assert.Equal(MapEditManager.guideColor, MapMesh().colors[0]);
		Assert.Equal("Cuba", Builder.Get<UITexture>(Editor(), "bgTexture").mainTexture.name);

		// Saved under another name, the colour map keeps its tiles' colours, a recoloured tile its new one.
		Point(12, 6, 3, 5);
		Do("key", "Z");
		Do("type", "labelMapFile", "TestMap");
		try
		{
			Do("tap", "MapEditManager", "OnSaveButtonClicked");
			string[] colors = CogooJSON.Json.Deserialize<RawMapData>(File.ReadAllText("Assets/Resources/Json/World/Cuba.txt")).rawTileColorData.Split(';');
			colors[3] = "FFFFFF";
			Assert.Equal(string.Join(";", colors), CogooJSON.Json.Deserialize<RawMapData>(File.ReadAllText(file)).rawTileColorData);
		}
		finally
		{
			File.Delete(file);
		}

		// The next run starts with the last name loaded.
		Host.Reset(dataPath);
		Host.Load("MapEdit");
		Assert.Equal("Cuba", Label("labelMapFile"));
	}

	[Fact]
	public void PixelPainterFillsCellsAndSavesThem()
	{
		Host.Load("PixelColor");
		Texture2D tex = (Texture2D)Object.FindObjectOfType<PixelColorChange>().texture.mainTexture;
		Color grey = tex.GetPixel(0, 0), fill = Object.FindObjectOfType<PixelColorChange>().fillColor;
		// The texture's pixel (33, 32) is under this point: its 5×5 cell, 30..34 × 30..34, takes the fill colour.
		Do("click", "343", "622");
		Assert.Equal(fill, tex.GetPixel(30, 30));
		Assert.Equal(fill, tex.GetPixel(34, 34));
		Assert.Equal(grey, tex.GetPixel(35, 34));
		Assert.Equal(grey, tex.GetPixel(29, 30));

		// The grid: every fifth column and row but the first, over the fill too.
		Do("key", "G");
		Assert.Equal(Color.black, tex.GetPixel(30, 31));
		Assert.Equal(Color.black, tex.GetPixel(7, 95));
		Assert.Equal(grey, tex.GetPixel(0, 1));
		Assert.Equal(fill, tex.GetPixel(31, 31));

		Do("key", "S");
		Do("key", "W");
		Assert.Equal(Color.white, tex.GetPixel(31, 31));
		Assert.Equal(Color.white, tex.GetPixel(30, 31));

		// Loaded in a new run from the same saved data.
		Host.Reset(dataPath);
		Host.Load("PixelColor");
		tex = (Texture2D)Object.FindObjectOfType<PixelColorChange>().texture.mainTexture;
		Do("key", "L");
		Assert.Equal(fill, tex.GetPixel(31, 31));
		Assert.Equal(Color.black, tex.GetPixel(30, 31));
		Assert.Equal(grey, tex.GetPixel(1, 1));
	}
}
