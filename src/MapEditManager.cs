/*
 * Edits a rectangular tile map: a grid of GuideTile objects keyed by (col,row) is built from a
 * RawMapData, clicks or held keys change tile states, and each change redraws the whole grid
 * through CustomMeshTile. Load reads a JSON text asset from Resources and then builds tileDict,
 * then the optional per-tile colours, then the mesh, in that order because colours are keyed by
 * the new GuideTile objects. Save walks the same grid top row first and writes tiles and colours
 * to a file under Assets/Resources/Json, so the map can be reloaded by the same name. Pointer
 * input runs through dStatus, which the scroll view's drag events also set, so a new touch is not
 * started while the view is being dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using CogooJSON;

public class MapEditManager : MonoBehaviour {
	public static Color guideColor = new Color( 1, 1, 1, 0.6f );

	public enum EDragStatus {
		Stopped = 0,		
		Pinched = 1,
		Touched = 2,
		DragEnded = 3,
		TouchEnded = 4,
		Scroll = 5,
	}

	[SerializeField]
	private string packagePrefix;

	[SerializeField]
	private Camera uiCamera;

	/// <summary>
	/// Touch state machine: Update moves any other state to Touched on mouse down, and OnTouchEnded
	/// sets TouchEnded. The scroll view's drag callbacks set Scroll and then Stopped. While the
	/// state is Touched, Pinched or Scroll, no new touch begins.
	/// </summary>
	private EDragStatus dStatus;	// Drag Status

	public int tileWidth = 16;
	public int tileHeight = 16;

	/// <summary>
	/// Screen position of the latest press, drag or release; OnTouchEnded casts its ray from here
	/// to pick the tile.
	/// </summary>
	private Vector3 touchedPosition;
	public string playerPrefsName = "last_map_edit_name";

	// Scroll View 가 화면상 차지하는 영역을 계산하기 위한 컴포넌트들
	private float prevCameraSize;
	/// <summary>
	/// Captured once in Start; UpdateScrollRect derives the width from it and the screen aspect, so
	/// it has to stay the unscaled base value.
	/// </summary>
	private float orignalScrollviewHeight;

	public UIScrollView scrollView;
	public UIPanel scrollviewPanel;

	// Map에 대한 정보를 담고 있는 객체
	private RawMapData rawMapData;

	// 타일 갯수
	[SerializeField]
	private int max_row;
	/// <summary>
	/// Grid size copied from rawMapData by CreateTiles and LoadTilesColor; ConvertPointToCoords
	/// uses it to centre the grid on cMesh's origin.
	/// </summary>
	[SerializeField]
	private int max_col;
	
	/// <summary>
	/// Tiles keyed by (col,row), with col 0 at the left and row 0 at the bottom in mesh space;
	/// CreateTiles fills it, and every edit path skips coordinates that are absent.
	/// </summary>
	[SerializeField]
	private Dictionary<Vector2, GuideTile> tileDict;

	[SerializeField]
	private UILabel labelMapFile;

	[SerializeField]
	private UILabel labelRows;

	[SerializeField]
	private UILabel labelCols;

	[SerializeField]
	private UILabel labelDifficulty;

	[SerializeField]
	private UILabel labelBgImageFile;	
	
	[SerializeField]
	private UITexture bgTexture;

	[SerializeField]
	private UILabel labelTiles;

	public CameraEffectController cameraEffectController;

	[SerializeField]
	private CustomMeshTile cMesh	;

	/// <summary>
	/// Tiles touched by the latest edit. SetTile refills it, and on colour maps CreateMeshTile
	/// paints these with uccColor and records that colour in currentTileColor, which Save then
	/// writes out.
	/// </summary>
	public List<GuideTile> nowSeleectTileDict = new List<GuideTile>();
	/// <summary>
	/// Per-tile colour for colour maps, filled from loaded colour data and by painting; tiles
	/// without an entry are drawn with guideColor and saved as an empty colour entry.
	/// </summary>
	public Dictionary<GuideTile,Color> currentTileColor = new Dictionary<GuideTile, Color>();
	public Color uccColor = new Color (1f,1f,1f,1f);

	/// <summary>
	/// Set by LoadTilesColor from whether the map has colour data; it switches both the mesh
	/// colouring and whether Save writes rawTileColorData.
	/// </summary>
	public bool isColorMap;

	// Use this for initialization
	void Start () {
		// Cache the starting zoom so LateUpdate reacts only to later changes, and the panel height
		// before UpdateScrollRect runs, since that base height is used for every later
		// recalculation.
		prevCameraSize = Camera.main.orthographicSize;
		orignalScrollviewHeight = scrollviewPanel.height;
		
		UpdateScrollRect();
		
		// These callbacks switch dStatus to Scroll and back, which blocks OnTouchBegan while the
		// view moves.
		scrollView.onDragStarted += OnDragStarted;
		scrollView.onDragFinished += OnDragFinished;

		// Last Loaded Map
		string lastLoadedMapFileName = PlayerPrefs.GetString( playerPrefsName, string.Empty );
		// Only the file label is prefilled; the map is not loaded until the Load button is
		// pressed.
		if( lastLoadedMapFileName != string.Empty ) {
			labelMapFile.text = lastLoadedMapFileName;
		}
	}
	
	// Call At Load Button
	private void Load() {
		Debug.Log( "Loading Start" );
		// A missing text asset returns null and leaves the current map untouched.
		RawMapData loadedRawMapData = this.LoadRawMapData( labelMapFile.text );
		if( loadedRawMapData == null ) {
			return;
		}
		rawMapData = loadedRawMapData;
		// Order matters: CreateTiles makes new GuideTile objects, LoadTilesColor keys colours by
		// them, and CreateMeshTile draws using both.
		this.CreateTiles();
		LoadTilesColor ();
		this.CreateMeshTile();
		
		labelCols.text = rawMapData.cols.ToString();
		labelRows.text = rawMapData.rows.ToString();
		labelDifficulty.text = rawMapData.difficulty.ToString();
		labelBgImageFile.text = rawMapData.bgImageName;
		
		// The background is looked up by name under Resources/PixelMap and hidden when no texture
		// of that name exists; its saved position is restored as local coordinates.
		Texture bgImg = Resources.Load<Texture>( "PixelMap/" + rawMapData.bgImageName );
		bgTexture.mainTexture = bgImg;
		bgTexture.MakePixelPerfect();
		bgTexture.transform.localPosition = new Vector3( rawMapData.bgPostionX, rawMapData.bgPostionY, 0 );
		
		bgTexture.gameObject.SetActive( bgTexture.mainTexture != null );
		
		// Stored only after a successful load, so Start can prefill this name next time.
		PlayerPrefs.SetString( playerPrefsName, labelMapFile.text );

		Debug.Log( "Load Completed" );
	}

	// Call At Save Button
	private void Save() {
		RawMapData newRawMapData = new RawMapData();
		
		// Grid size comes from the labels rather than rawMapData, so they must match the grid in
		// tileDict; Convert.ToInt32 throws FormatException on non-numeric text.
		newRawMapData.cols = Convert.ToInt32( labelCols.text );
		newRawMapData.rows = Convert.ToInt32( labelRows.text );
		newRawMapData.difficulty = Convert.ToInt32( labelDifficulty.text );
		newRawMapData.nation = this.labelMapFile.text;
	
		string rawTileData = string.Empty;
		List<string> rawTileColorData = new List<string>();

		// Fill Raw Data
		for( int row = newRawMapData.rows - 1; row >= 0; row-- ) {
			for( int col = 0; col < newRawMapData.cols; col++ ) {
				Vector2 c = new Vector2( col, row );
				GuideTile tile = tileDict[ c ];

				if( tile.State == EGuideTileState.NotExist ) {
					rawTileData += "x";
				}else if( tile.State == EGuideTileState.Tile ) {
					rawTileData += "o";
				}
				// Colours are six-digit RGB hex without '#', one entry per cell even when empty,
				// so the list stays aligned with the tile string.
				rawTileColorData.Add( currentTileColor.ContainsKey( tile ) ? ColorUtility.ToHtmlStringRGB( currentTileColor[ tile ] ) : string.Empty );
			}
		}
		
		newRawMapData.rawTileData = rawTileData;
		// Without colour data the field is left unset, and LoadTilesColor will treat the map as
		// plain.
		if( isColorMap ) {
			newRawMapData.rawTileColorData = string.Join( ";", rawTileColorData.ToArray() );
		}

		// With a loaded texture, its asset name and current local position are saved; otherwise
		// the label's name is kept with a zero position.
		if( bgTexture.mainTexture != null ) {
			newRawMapData.bgImageName = bgTexture.mainTexture.name;
			newRawMapData.bgPostionX = bgTexture.transform.localPosition.x;
			newRawMapData.bgPostionY = bgTexture.transform.localPosition.y;
		}else{
			newRawMapData.bgImageName = labelBgImageFile.text;
			newRawMapData.bgPostionX = 0;
			newRawMapData.bgPostionY = 0;			
		}
		
		// Written under Resources/Json with the same prefix folder, so LoadRawMapData, which
		// leaves out the .txt extension, can find it by the name in labelMapFile.
		string path = "Assets/Resources/Json/" + packagePrefix + "/" + newRawMapData.nation + ".txt";
		string rdString = Json.Serialize( newRawMapData );
		StreamWriter sw = File.CreateText( path );
		sw.Write( rdString );
		sw.Close();
		
		Debug.Log( "Save Completed " + newRawMapData.nation );
	}
	
	// Update is called once per frame
	void Update () {
		// While Z, X, A or S is held, every frame edits the tile under the mouse through
		// OnTouchEnded, so moving the mouse paints continuously; the click handling below runs
		// only when none of these keys is held.
		if(Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S))
		{
			OnTouchEnded();
		}
		else
		{

		// Keeps the scroll view enabled whenever no edit key is held.
		if( scrollView != null && scrollView.enabled == false ) {
			scrollView.enabled = true;
		}
		
		// A pinch stays active until all touches lift; then the state resets and this frame does
		// nothing more.
		if( dStatus == EDragStatus.Pinched ) {
			if( Input.touchCount == 0 ) {
				dStatus = EDragStatus.Stopped;
				return;
			}
		}		
		
		// UI 면 Return
		Ray uiRay = uiCamera.ScreenPointToRay( Input.mousePosition );
		RaycastHit uiHit;
		// Any collider hit by a ray from the UI camera means the pointer is over UI, so map input
		// is skipped for this frame.
		if( Physics.Raycast( uiRay, out uiHit ) ) {
			return;
		}
		
		// A press starts a touch only when no touch, pinch or scroll is in progress. A held button
		// then goes to OnDrag and a release to OnTouchEnded, so the edit happens on release.
		if( dStatus != EDragStatus.Touched &&
		    dStatus != EDragStatus.Pinched &&
		    dStatus != EDragStatus.Scroll &&
		    Input.GetMouseButtonDown(0) )
		{
			OnTouchBegan();
		}
		
		if( dStatus == EDragStatus.Touched &&
		    Input.GetMouseButton(0) )
		{
			OnDrag();
		}
		
		if( dStatus == EDragStatus.Touched &&
		    Input.GetMouseButtonUp(0) )
		{
			OnTouchEnded();
		}
	}
		
	}
	
	void LateUpdate() {
		float curCameraSize = Camera.main.orthographicSize;
		
		// A zoom changes the orthographic size; the scroll rect is then recomputed and the view
		// pulled back inside its bounds, once per change.
		if( prevCameraSize != curCameraSize ) {	// 카메라 사이즈가 변경되었으면,
			UpdateScrollRect();
			scrollView.RestrictWithinBounds( true );
			prevCameraSize = curCameraSize;
		}
	}

	// Call At Load Button
	public void OnLoadButtonClicked() {
		// An empty file name does nothing.
		if( !string.IsNullOrEmpty( labelMapFile.text ) ) {
			this.Load();
		}
	}

	// Call At Save Button
	public void OnSaveButtonClicked() {
		this.Save();
	}

	public void OnNewButtonClicked()
	{
		// Starts a blank map from the size, difficulty and background labels, with every cell 'x';
		// for example, 4 cols by 3 rows gives twelve 'x' characters.
		rawMapData = new RawMapData();
		
		rawMapData.cols = Convert.ToInt32( labelCols.text );
		rawMapData.rows = Convert.ToInt32( labelRows.text );
		rawMapData.difficulty = Convert.ToInt32( labelDifficulty.text );		
		rawMapData.bgImageName = labelBgImageFile.text;
		
		Texture bgImg = Resources.Load<Texture>( "PixelMap/" + rawMapData.bgImageName );
		bgTexture.mainTexture = bgImg;
		bgTexture.MakePixelPerfect();
	
		// The file label takes the texture's asset name when one is found, otherwise the typed
		// background name, so the next Save writes under that name.
		if( bgTexture.mainTexture != null ) {
			labelMapFile.text = bgTexture.mainTexture.name;
			bgTexture.gameObject.SetActive( true );
		}else{
			labelMapFile.text = labelBgImageFile.text;
			bgTexture.gameObject.SetActive( false );
		}
		
		int tiles = rawMapData.cols * rawMapData.rows;
		rawMapData.rawTileData = string.Empty;
		
		for( var i=0; i<tiles; i++ ) {
			rawMapData.rawTileData += "x";
		}
		
		CreateTiles();
		CreateMeshTile();
	}
		
	// 맵을 확대한다.
	public void OnMagnifyButtonClicked() {
		this.cameraEffectController.ZoomIn();
	}

	// 맵을 축소한다.
	public void OnReduceButtonClicked() {
		this.cameraEffectController.ZoomOut();
	}

	private void OnTouchBegan() {
		Debug.Log ("OnTouchBegan :: Touch Posistion  => " + touchedPosition);

		dStatus = EDragStatus.Touched;
		touchedPosition = Input.mousePosition;
	}
	
	private void OnDrag() {
		touchedPosition = Input.mousePosition;
	}

	private void OnTouchEnded() {
		// Picks the tile under the current pointer with a ray from the main camera; a hit outside
		// the grid maps to coordinates not in tileDict and is ignored.
		touchedPosition = Input.mousePosition;

		dStatus = EDragStatus.TouchEnded;
		
		Ray ray = Camera.main.ScreenPointToRay( touchedPosition );
		RaycastHit hit;
		if( Physics.Raycast( ray, out hit ) ) {
			Vector2 coords = this.ConvertPointToCoords( hit.point );						
			
			if( tileDict != null && tileDict.ContainsKey( coords ) ) {
				GuideTile tile = tileDict[ coords ];
				
				if( tile != null ) {
					this.SetTile( tile.Coords );
					
					// The whole mesh is rebuilt after every single edit.
					this.CreateMeshTile();
				}
			}
		}
	}

	// 포인트를 받아서 어떤 타일에 해당이 되는지 계산한 후,
	// 해당 타일의 corrds 를 리턴한다.
	private Vector2 ConvertPointToCoords( Vector2 point ) {
		// hit.point arrives as a Vector2, so z is dropped, and it is moved into cMesh's local
		// space, where the grid is centred on the origin. For example, tileWidth 16 and max_col 10
		// give halfWidth 80, so local x 5 becomes (5 + 80) / 16 = 5.3, which truncates to col 5.
		Vector3 convertedPos = cMesh.transform.InverseTransformPoint( point );

		float halfWidth = tileWidth * max_col / 2.0f;
		float halfHeight = tileHeight * max_row / 2.0f;

		int col = (int)((convertedPos.x + halfWidth) / tileWidth);
    	int row = (int)((convertedPos.y + halfHeight) / tileHeight);

		return new Vector2( col, row );
	}

	/// <summary>
	/// Parses the ';'-separated colour list in the same top-row-first order as the tile string;
	/// empty data puts the editor in plain mode.
	/// </summary>
	private void LoadTilesColor()
	{
		string coreData = this.rawMapData.rawTileColorData;
		if (string.IsNullOrEmpty (coreData))
			isColorMap = false;
		else {
			
			isColorMap = true;
				string[] colorList = coreData.Split(';');

				max_col = rawMapData.cols;
				max_row = rawMapData.rows;
				
				int colorIdx = 0;
				for (int row = max_row-1; row >= 0; row--) { 
					for (int col = 0; col < max_col; col++) {

						Vector2 c = new Vector2( col, row );

						if(!string.IsNullOrEmpty(colorList[colorIdx]) && tileDict.ContainsKey( c ) )
						{
							string colorValue = colorList[colorIdx];
							Color setColor = MapEditManager.guideColor;
							// Each entry gets '#' prepended for HTML parsing; if parsing fails,
							// the tile falls back to guideColor.
							if( !ColorUtility.TryParseHtmlString("#" + colorValue, out setColor) )
								setColor = MapEditManager.guideColor;
							this.currentTileColor.Add(tileDict[c],setColor);
						}
						// Advances for every cell, including skipped ones, so entries stay aligned
						// with cells.
						colorIdx++;
					}
				}
		}
	}

	/// <summary>
	/// Rebuilds tileDict from rawTileData, one character per cell, top row first. 'x' makes a
	/// NotExist tile, 'o' a Tile, and any other character leaves GuideTile's own default state.
	/// Cells past the end of the string get no GuideTile at all; for example, 2 rows by 2 cols with
	/// "xo" creates only row 1.
	/// </summary>
	private void CreateTiles() {
		if( tileDict == null ) {
			tileDict = new Dictionary<Vector2, GuideTile>();
		}
		
		tileDict.Clear();
		
		max_col = rawMapData.cols;
		max_row = rawMapData.rows;
		
		string coreData = rawMapData.rawTileData;
		int idx = 0;

		for( int row = max_row-1; row >= 0; row-- ) {
			for( int col = 0; col < max_col; col++ ) {
				Vector2 c = new Vector2( col, row );
				if( tileDict.ContainsKey( c ) ) { 
					idx++;
					continue;
				} 

				if( idx >= coreData.Length )
					continue;

				GuideTile t = new GuideTile();								
				t.Coords = c;
				tileDict.Add( c, t );								

				if( coreData[ idx ].Equals( 'x' ) ) {
					t.State = EGuideTileState.NotExist;
				} else if( coreData[ idx ].Equals( 'o' ) ) {					
					t.State = EGuideTileState.Tile;
				}							

				idx++;
			}
		}
	}

	/// <summary>
	/// Clears and redraws every tile in tileDict as one mesh, then sizes the BoxCollider and
	/// UIWidget to the whole grid so raycasts reach every cell; for example, 10 cols by 8 rows of
	/// 16-unit tiles give 160 by 128.
	/// </summary>
	private void CreateMeshTile() {
		if( cMesh != null) {
			cMesh.Clear();
			
			cMesh.RenderQueue = 2950;
			cMesh.width = tileWidth;
			cMesh.height = tileHeight;
			cMesh.maxCols = this.rawMapData.cols;
			cMesh.maxRows = this.rawMapData.rows;
			
			int cnts = 0;
						
			foreach( GuideTile t in this.tileDict.Values ) {				
				string spriteName = t.GetTileSpriteName();
				// On colour maps the locked sprite is swapped for its minimap variant and grid
				// cells keep guideColor; other cells use uccColor when just edited, else their
				// stored colour or guideColor.
				if(isColorMap && spriteName == "block_lock")
					spriteName = "block_lock_minimap";

				if(!isColorMap)
				{
					cMesh.AddBackgroundMesh( t.Coords.x, t.Coords.y, spriteName , guideColor);
				}
				else {
					if(spriteName == "block_grid")
						cMesh.AddBackgroundMesh( t.Coords.x, t.Coords.y, spriteName , guideColor);
					else
					{
						if(nowSeleectTileDict.Contains(t))
						{
							cMesh.AddBackgroundMesh( t.Coords.x, t.Coords.y, spriteName , uccColor);
							
							if(!currentTileColor.ContainsKey(t))
								currentTileColor.Add(t,uccColor);
							else
								currentTileColor[t] = uccColor;
						}
						else
						{
							Color getColor = MapEditManager.guideColor;
							if(currentTileColor.ContainsKey(t))
								getColor = currentTileColor[t];
							cMesh.AddBackgroundMesh( t.Coords.x, t.Coords.y, spriteName , getColor);
						}

					}
				}
				// Counts every tile that is not NotExist; the total is shown in labelTiles.
				if( t.State != EGuideTileState.NotExist ) {
					cnts++;
				}
			}
			
			cMesh.DrawMesh();
			
			// Sync Box Collider & UIWidget to cMesh
			BoxCollider col = cMesh.gameObject.GetComponent<BoxCollider>();
			
			if( col != null ) {
				col.size = new Vector2( tileWidth * this.rawMapData.cols, tileHeight * this.rawMapData.rows );
				
				UIWidget wdt = cMesh.gameObject.GetComponent<UIWidget>();
				
				if( wdt != null ) {
					wdt.width = (int)col.size.x;
					wdt.height = (int)col.size.y;
				}
			}
			
			labelTiles.text = string.Format( "{0}", cnts );
		}
	}
	
	/// <summary>
	/// Applies the held key to the tile at coord and records every affected tile in
	/// nowSeleectTileDict for CreateMeshTile to colour. Keys are checked in the order Z, A, S, X,
	/// so the first one held wins; with none held, the tile toggles between Tile and NotExist.
	/// </summary>
	private void SetTile( Vector2 coord ) {
		nowSeleectTileDict.Clear ();
		if( !tileDict.ContainsKey( coord ) )
			return;

		GuideTile tile = tileDict[ coord ];
		nowSeleectTileDict.Add (tile);
		
		if( Input.GetKey(KeyCode.Z) )
		{
			tile.State = EGuideTileState.Tile;
		}
		else if(Input.GetKey(KeyCode.A)){
			// A fills an 11 by 11 square centred on coord; for example, coord (2,3) covers cols
			// -3..7 and rows -2..8, and cells outside the map are skipped by ContainsKey.
			for(int row = (int)coord.y-5;row<=coord.y+5 ; row++)
			{
				for(int col = (int)coord.x-5;col<=coord.x+5 ;col++)
				{
					Vector2 findCoord = new Vector2(col,row);
					
					if(tileDict.ContainsKey(findCoord))
					{
						tileDict[findCoord].State = EGuideTileState.Tile;
						if(!nowSeleectTileDict.Contains(tileDict[findCoord]))
							nowSeleectTileDict.Add(tileDict[findCoord]);
					}
				}
			}
		}
		else if(Input.GetKey(KeyCode.S)){
			// S fills the 3 by 3 block around coord the same way.
			for(int row = (int)coord.y-1;row<=coord.y+1 ; row++)
			{
				for(int col = (int)coord.x-1;col<=coord.x+1 ;col++)
				{
					Vector2 findCoord = new Vector2(col,row);
					
					if(tileDict.ContainsKey(findCoord))
					{
						tileDict[findCoord].State = EGuideTileState.Tile;
						if(!nowSeleectTileDict.Contains(tileDict[findCoord]))
							nowSeleectTileDict.Add(tileDict[findCoord]);
					}
				}
			}
		}
		else if( Input.GetKey(KeyCode.X) )
		{
			tile.State = EGuideTileState.NotExist;
		}
		else
		{
			if( tile.State == EGuideTileState.NotExist ) {
				tile.State = EGuideTileState.Tile;
			} else if (tile.State == EGuideTileState.Tile) {
				tile.State = EGuideTileState.NotExist;
			}
		}
	}

	// 카메라의 크기가 변경되면 호출되어서 스크롤뷰의 영역을 갱신한다.
	private void UpdateScrollRect() {
		// Width is the base height scaled by the screen aspect, and 80 units are left on each
		// side, all multiplied by the camera size. For example, base height 720 on a 1280x720
		// screen at size 1 passes (80, 80, 1120, 560), and at size 2 every value doubles.
		float curCameraSize = Camera.main.orthographicSize;
		float scrollviewWidth = orignalScrollviewHeight * Screen.width / Screen.height; 
		
		scrollviewPanel.SetScreenRect( (int)(80f * curCameraSize),
		                              (int)(80f * curCameraSize),
		                              (int)((scrollviewWidth - 80f * 2) * curCameraSize),
		                              (int)((orignalScrollviewHeight -  80f * 2) * curCameraSize) );
	}

	public void OnDragStarted() {
		dStatus = EDragStatus.Scroll;
	}
	
	public void OnDragFinished() {
		dStatus = EDragStatus.Stopped;
	}

	/// <summary>
	/// Resources path without extension, under the same prefix folder Save writes to; returns null
	/// when the asset is missing.
	/// </summary>
	public RawMapData LoadRawMapData( string fileName ) {
		TextAsset txt = Resources.Load<TextAsset>( "Json/" + packagePrefix + "/" + fileName );		
		if( txt == null ) {
			return null;
		}
		return Json.Deserialize<RawMapData>( txt.text );	
	}
}
