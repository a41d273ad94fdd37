/*
 * Paints cells of the selected nation's texture on the world map. A button release is acted on
 * only in paint mode, and only for a nation that has clear data in UserDataManager. The touch
 * position kept by WorldMapManager is shifted into pixel coordinates, and the cell around it is
 * filled with the last used palette colour. The reset, grid, save and load keys act on whichever
 * texture is current: the one set by the last paint, or the one from the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class PixelEditor : MonoBehaviour
{
    public Camera mainCamera;


    public UITexture texture;
    private Vector3 touchedPosition;
    public GameObject pixelTextureParent;
    [SerializeField]
    private int cellWidth = 5;
    [SerializeField]
    private int cellHeight = 5;

    public Color fillColor;



    private void Start()
    {
        // Replaces any camera set in the inspector with the world map's camera.
        mainCamera = SceneSingleton<WorldMapManager>.Instance.mainCamera;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.W))
        {
            ResetWhite();
        }

        if (Input.GetKeyUp(KeyCode.G))
        {
            DrawGrid();
        }

        if (Input.GetMouseButtonUp(0))
        {
            OnTouchEnded();
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            SaveCSVFile();
        }

        if (Input.GetKeyUp(KeyCode.L))
        {
            LoadCSVFile();
        }
    }


    void OnTouchEnded()
    {
        if (SceneSingleton<WorldMapManager>.Instance.worldmapMode != EWorldMapMode.NationPaintMode)
            return;

        if (SceneSingleton<WorldMapManager>.Instance.selectedNation != null)
        {
            if (SceneSingleton<UserDataManager>.Instance.GetClearNationData(SceneSingleton<WorldMapManager>.Instance.selectedNation.NationName) == null)
                return;

            // The selected nation's texture becomes the current one, so later resets, grids, saves
            // and loads act on it.
            texture = SceneSingleton<WorldMapManager>.Instance.selectedNation.NationTexture;


            Vector3 pixelPoint = SceneSingleton<WorldMapManager>.Instance.touchPosIntexture;


            // touchPosIntexture is taken as relative to the texture's centre, and adding half the
            // size moves the origin to the bottom-left. For example, (-50, 20) on a 200x100
            // texture becomes (50, 70).
            pixelPoint = pixelPoint + new Vector3(texture.width / 2, texture.height / 2, 0) + pixelTextureParent.transform.transform.localPosition;

            


            DoCellColorChange((int)pixelPoint.x, (int)pixelPoint.y);
        }
    }

    void DoCellColorChange(int x, int y)
    {
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;

        // Integer division snaps the pixel to its cell. With 5x5 cells, (12, 7) fills x 10..14 and
        // y 5..9, skipping transparent pixels.
        int cellXPos = x / cellWidth;
        int cellYPos = y / cellHeight;

        // Each fill reads the palette colour again, overwriting any fillColor set in the
        // inspector.
        fillColor = SceneSingleton<UserDataManager>.Instance.LastUsedPaletteColor;

        for (int targetX = cellXPos * cellWidth; targetX < (cellXPos + 1) * cellWidth; targetX++)
        {
            for (int targetY = cellYPos * cellHeight; targetY < (cellYPos + 1) * cellHeight; targetY++)
            {

                pixelColor = tex.GetPixel(targetX, targetY);
                if (pixelColor.a != 0)
                    tex.SetPixel(targetX, targetY, fillColor);
            }
        }

        tex.Apply();

    }

    void ResetWhite()
    {
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;

        for (int x = 0; x < tex.width; x++)
        {
            for (int y = 0; y < tex.height; y++)
            {
                pixelColor = tex.GetPixel(x, y);

                if (pixelColor.a != 0)
                    tex.SetPixel(x, y, Color.white);
            }
        }

        tex.Apply();
    }

    void DrawGrid()
    {
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;

        for (int x = 0; x < tex.width; x++)
        {
            for (int y = 0; y < tex.height; y++)
            {
                pixelColor = tex.GetPixel(x, y);

                if (pixelColor.a == 0)
                    continue;

                // Lines fall on every cellWidth-th column and cellHeight-th row, starting at the
                // first cell boundary and never at 0.
                if (x % cellWidth == 0 && (x >= cellWidth))
                {
                    tex.SetPixel(x, y, Color.black);
                }
                else if (y % cellHeight == 0 && (y >= cellHeight))
                {
                    tex.SetPixel(x, y, Color.black);
                }


            }
        }

        tex.Apply();

    }


    void SavePngFile()
    {
        Texture2D tex = texture.mainTexture as Texture2D;
        // Named after the texture, so each nation gets its own file.
        Utility.SaveTexture(tex, texture.mainTexture.name + ".png");
    }

    void LoadPngFile()
    {
        Texture2D tex = Utility.LoadTexture(Application.persistentDataPath + "/" + texture.mainTexture.name + ".png");
        texture.mainTexture = tex;
    }

    void SaveCSVFile()
    {
        List<string> savedPoints = new List<string>();
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;
        for (int x = 0; x < tex.width; x++)
        {
            for (int y = 0; y < tex.height; y++)
            {
                pixelColor = tex.GetPixel(x, y);

                if (pixelColor.a != 0)
                {
                    // Each line is x;y;RRGGBBAA, skipping transparent pixels.
                    savedPoints.Add(x + ";" + y + ";" + ColorUtility.ToHtmlStringRGBA(pixelColor));
                }
            }
        }

        Utility.saveList<string>(texture.mainTexture.name, savedPoints);
    }

    void LoadCSVFile()
    {
        Texture2D tex = texture.mainTexture as Texture2D;

        List<string> savedPoints = new List<string>();

        // Only the listed pixels change; all other pixels keep their current colour.
        savedPoints = Utility.loadList<string>(texture.mainTexture.name);

        for (int i = 0; i < savedPoints.Count; i++)
        {
            string[] point = savedPoints[i].Split(';');
            int newX = int.Parse(point[0]);

            int newY = int.Parse(point[1]);

            Color newColor;
            // The added prefix restores the # that ToHtmlStringRGBA leaves out; lines with
            // unparsable colours are skipped.
            if (ColorUtility.TryParseHtmlString("#" + point[2], out newColor))
            {
                tex.SetPixel(newX, newY, newColor);
            }

        }


        tex.Apply();
    }
}
