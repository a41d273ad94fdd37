/*
 * Paints cells of a UITexture's Texture2D in place. Update maps keys and the left mouse button to
 * actions. A button release casts a ray through mainCamera2 and turns the hit into a pixel
 * position, and FillCell fills the grid cell around that position with fillColor. Every edit reads
 * and writes the same mainTexture, skips fully transparent pixels so the picture's outline stays,
 * and ends with Apply. Save and load store each opaque pixel as a text line keyed by the texture's
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PixelColorChange : MonoBehaviour {

    public Camera mainCamera;
    public Camera mainCamera2;

    public UITexture texture;
    private Vector3 touchedPosition;
    public GameObject pixelTextureParent;
    /// <summary>
    /// Cell size in pixels. Both must be nonzero, because FillCell divides by them and DrawGrid
    /// takes remainders; zero throws DivideByZeroException.
    /// </summary>
    [SerializeField]
    private int cellWidth = 5;
    [SerializeField]
    private int cellHeight = 5;
    [SerializeField]
    private int pointX;
    [SerializeField]
    private int pointY;

    public Color fillColor;

    

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyUp(KeyCode.W))
        {
            ResetWhite();
        }

		if(Input.GetKeyUp(KeyCode.G))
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

        if(Input.GetKeyUp(KeyCode.L))
        {
            LoadCSVFile();
        }
    }

  

    

    

    void OnTouchEnded()
    {
        touchedPosition = Input.mousePosition;
        Ray ray = mainCamera2.ScreenPointToRay(touchedPosition);
        
        // RaycastAll returns every collider on the ray, in no guaranteed order.
        RaycastHit[] rayHits = Physics.RaycastAll(ray);

        if(rayHits.Length > 0)
        {
            for(int i = 0; i < rayHits.Length; i++)
            {
                var hit = rayHits[i];

                // With more than two hits, each hit is bounds-checked and every in-bounds hit
                // paints its cell. With one or two hits, only the first is painted, without a
                // bounds check, and the loop stops.
                if (rayHits.Length > 2)
                {
                    Vector3 pixelPoint = pixelTextureParent.transform.InverseTransformPoint(hit.point);
                    Vector3 initPos = texture.transform.localPosition + texture.transform.parent.transform.localPosition;
                    // Moves the hit from the parent's local space into texture pixels. Subtracting
                    // the texture's and its parent's offsets centres the point on the texture, and
                    // adding half the size moves the origin to the bottom-left corner. For
                    // example, a 200x100 texture and a centred point of (-50, 20) give (50, 70).
                    var relPosPoint = pixelPoint - (initPos) + new Vector3(texture.width / 2, texture.height / 2, 0) + pixelTextureParent.transform.transform.localPosition;

                    if(relPosPoint.x < 0 || relPosPoint.y < 0 || relPosPoint.x > texture.width || relPosPoint.y > texture.height)
                    {
                        continue;
                    }
                    
                    FillCell((int)relPosPoint.x, (int)relPosPoint.y);

                }
                else
                {
                    Vector3 pixelPoint = pixelTextureParent.transform.InverseTransformPoint(hit.point);
                    Vector3 initPos = texture.transform.localPosition + texture.transform.parent.transform.localPosition;
                    var relPosPoint = pixelPoint - (initPos) + new Vector3(texture.width / 2, texture.height / 2, 0) + pixelTextureParent.transform.transform.localPosition;

                    FillCell((int)relPosPoint.x, (int)relPosPoint.y);
                    break;

                }

            }


        }
    }

    /// <summary>
    /// Gives every opaque pixel its own random colour while keeping its alpha; transparent pixels
    /// stay untouched.
    /// </summary>
    void ViewPixelInfo()
    {
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;

        
        
        for (int x = 0; x < tex.width; x++)
        {
            for (int y = 0; y < tex.height; y++)
            {
                pixelColor = tex.GetPixel(x, y);
                var r = Random.Range(0, 1f);
                var g = Random.Range(0, 1f);
                var b = Random.Range(0, 1f);
                   

                if (pixelColor.a != 0)
                    tex.SetPixel(x, y, new Color(r, g, b, pixelColor.a));
            }
        }

        tex.Apply();
    }

    void FillCell(int x, int y)
    {
        // GetPixel and SetPixel need a readable Texture2D; if mainTexture is another texture type,
        // the as-cast yields null.
        Texture2D tex = texture.mainTexture as Texture2D;
        Color pixelColor;

        // Integer division snaps the pixel to its cell. With 5x5 cells, (12, 7) lands in cell (2,
        // 1), so the loops cover x 10..14 and y 5..9.
        int cellXPos = x / cellWidth;
        int cellYPos = y / cellHeight;

        
       
            for (int targetX = cellXPos * cellWidth; targetX < (cellXPos + 1) * cellWidth ; targetX++)
            {
                for (int targetY = cellYPos * cellHeight; targetY < (cellYPos + 1) * cellHeight; targetY++)
                {
                                       
                    pixelColor = tex.GetPixel(targetX, targetY);
                    // Only opaque pixels are filled, so transparent holes inside a cell stay
                    // transparent.
                    if (pixelColor.a != 0)
                        tex.SetPixel(targetX, targetY, fillColor);
                }
            }

        // Apply uploads the edited pixels to the GPU; without it the change would not show.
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

                // Every cellWidth-th column and cellHeight-th row turns black, but column and row
                // 0 are skipped. With 5-pixel cells, lines fall at 5, 10, 15 and so on, and the
                // left and bottom edges get none.
                if(x % cellWidth == 0 && (x >= cellWidth))
                {
                    tex.SetPixel(x, y, Color.black);
                }
                else if(y % cellHeight == 0 && (y >= cellHeight))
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
        Utility.SaveTexture(tex, "save.png");
    }

    void LoadPngFile()
    {
        // Reads save.png from persistentDataPath and replaces the displayed texture with it.
        Texture2D tex = Utility.LoadTexture(Application.persistentDataPath + "/save.png");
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
                    // Each line is x;y;RRGGBBAA, for example 12;7;FF0000FF.
                    savedPoints.Add(x + ";" + y + ";" + ColorUtility.ToHtmlStringRGBA(pixelColor));
                }
            }
        }

        // Keyed by the texture's name, so any texture with the same name reads this same list.
        Utility.saveList<string>(texture.mainTexture.name, savedPoints);
    }

    void LoadCSVFile()
    {
        Texture2D tex = texture.mainTexture as Texture2D;

        List<string> savedPoints = new List<string>();

        savedPoints = Utility.loadList<string>(texture.mainTexture.name);

        // Only the listed pixels change; all other pixels keep their current colour.
        for (int i = 0; i < savedPoints.Count; i++)
        {
            string[] point = savedPoints[i].Split(';');
            // int.Parse throws on a malformed coordinate, which stops the load before Apply.
            int newX = int.Parse(point[0]);

            int newY = int.Parse(point[1]);

            Color newColor;
            // The saved hex has no leading #, so the # is added before parsing; a line whose
            // colour fails to parse is skipped.
            if (ColorUtility.TryParseHtmlString("#" + point[2], out newColor))
            {
                tex.SetPixel(newX, newY, newColor);
            }

        }


        tex.Apply();
    }
}
