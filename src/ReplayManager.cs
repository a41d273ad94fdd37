/*
 * Records a game's actions frame by frame together with the mine positions, stores them as one
 * text value through Utility, and parses such text back into a frame-indexed dictionary for
 * playback. Init must run before Add, SetMineList or Save, because it creates the recording lists.
 * The text holds the mines as "x:y;" pairs on its first line and each action's ReplayData text
 * followed by ';' on the second. Load reads it from storage and LoadFromData from a
 * NationReplayData, and both fill the same public collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CogooJSON;

public class ReplayManager: SceneSingleton<ReplayManager>
{
	public static double REPLAY_DELAY_SECOND = 3f; // 다시보기 시작 딜레이

	/// <summary>
	/// Used both as the Utility storage key and, in Init, as a file path for System.IO.
	/// </summary>
	private string replayDataJsonFilePath = "replay_json_file_name";

	private List<ReplayData> replayDataList; // 다시보기 데이타 저장
	private List<string> replayMineList; // 보드 mine 데이타 저장
	public Dictionary<ulong, ReplayData> loadedReplayDataDic; // 다시보기 파일 로드시 데이타 저장
	public List<Vector2> loadedReplayMineList; // 보드 mine 데이타 로드시 데이타 저장
	
	public bool IsReplaying;
	public ulong updateFrameNo;
	public double delayTimer;

	public NationReplayData currentNationReplayData;//history 데이터를 서버로부터 받고,그에 대한 파싱을하기전에 전체 데이터를 보여줄 때 사용.

	void Start ()
	{
	}
	
	void Update ()
	{
	}
	public void Init ()
	{
		replayDataList = new List<ReplayData>();
		// Any file at that path, relative to the working directory, is deleted before recording
		// starts.
		if(System.IO.File.Exists(replayDataJsonFilePath))
			System.IO.File.Delete(replayDataJsonFilePath);
		replayMineList = new List<string>();
		updateFrameNo = 0;
		delayTimer = 0f;
		IsReplaying = false;
	}
	
	// ReplayData에 추가하는 함수
	public void Add (ulong frameNo, double timestamp, Vector2 coords, ReplayDataActionType action)
	{
		Debug.Log (string.Format ("frame:{0} timer:{1} corrds[{2},{3}] action:{4}", frameNo, timestamp, coords.x, coords.y, action));
		
		ReplayData data = new ReplayData (frameNo, timestamp, coords, action);
		
		replayDataList.Add (data);
	}
	// 리플레이를 위해 보드 mine 데이타 저장
	public void SetMineList (List<Vector2> mineList)
	{
		replayMineList.Clear ();
		
		foreach (Vector2 v in mineList) {
			// Stored as "x:y" text so Save can write it directly; for example, (3,5) becomes
			// "3:5".
			replayMineList.Add (string.Format ("{0}:{1}", v.x, v.y));
		}
	}
	
	// Replay 파일 저장
	public void Save ()
	{
		string saveReplayContent = string.Empty;

		foreach (string m in replayMineList) {
			saveReplayContent += m.ToString () + ";";
		}
		saveReplayContent += "\n";
		
		foreach (ReplayData d in replayDataList) {
			saveReplayContent += d.ToString () + ";";
		}

		Utility.saveValue<string>(replayDataJsonFilePath, saveReplayContent);
	}
	
	// replay 파일 로드
	public void Load ()
	{
		if(this.loadedReplayMineList == null) 
			this.loadedReplayMineList = new List<Vector2>();
		
		this.loadedReplayMineList.Clear();

		if(this.loadedReplayDataDic == null )
			this.loadedReplayDataDic = new Dictionary<ulong, ReplayData> ();

		this.loadedReplayDataDic.Clear ();

		string rawReplayData = Utility.loadValue<string>(replayDataJsonFilePath);

		// Text without a newline splits into one part and returns early, leaving both collections
		// empty.
		string[] rawContent = rawReplayData.Split ('\n');
			if (rawContent.Length < 2) {
				return;
			}

		// Mine Info Loading
		List<string> rawMineList = new List<string>();
		// The trailing ';' leaves empty pieces, which are dropped before the x:y pairs are
		// converted back to integers.
		string[] mineDatas = rawContent [0].Split (';');
		foreach (string m in mineDatas) {
			if(!string.IsNullOrEmpty(m))
			{
				rawMineList.Add(m);
			}
		}
		foreach (string m in rawMineList) {
			string[] mineInfos = m.Split (':');
			this.loadedReplayMineList.Add (new Vector2 (Convert.ToInt32(mineInfos [0]), Convert.ToInt32(mineInfos [1])));
		}

		List<string> rawStrList = new List<string> ();
		
		string[] data = rawContent[1].Split (';');				
		foreach (string d in data) {
			if( !string.IsNullOrEmpty( d ) ) {
				rawStrList.Add (d);
			}
		}
		
		foreach (string r in rawStrList) {
			ReplayData replayData = new ReplayData (r);
			// Only the first action recorded for a frame number is kept; later ones with the same
			// frame number are dropped.
			if(!loadedReplayDataDic.ContainsKey (replayData._frameNo))
				loadedReplayDataDic.Add (replayData._frameNo, replayData);
		}			
	}

	/// <summary>
	/// Same parsing as Load, but from text supplied with the NationReplayData, which is kept
	/// afterwards; on text without a newline it returns before storing it, so
	/// currentNationReplayData keeps its previous value.
	/// </summary>
	public void LoadFromData(NationReplayData nationReplayData) {
		if(this.loadedReplayMineList == null) 
			this.loadedReplayMineList = new List<Vector2>();
		
		this.loadedReplayMineList.Clear();
		
		if(this.loadedReplayDataDic == null )
			this.loadedReplayDataDic = new Dictionary<ulong, ReplayData> ();
		
		this.loadedReplayDataDic.Clear ();
		
		string rawReplayData = nationReplayData._rawReplayData;
		
		string[] rawContent = rawReplayData.Split ('\n');
		if (rawContent.Length < 2) {
			return;
		}
		
		// Mine Info Loading
		List<string> rawMineList = new List<string>();
		string[] mineDatas = rawContent [0].Split (';');
		foreach (string m in mineDatas) {
			if(!string.IsNullOrEmpty(m))
			{
				rawMineList.Add(m);
			}
		}
		foreach (string m in rawMineList) {
			string[] mineInfos = m.Split (':');
			this.loadedReplayMineList.Add (new Vector2 (Convert.ToInt32(mineInfos [0]), Convert.ToInt32(mineInfos [1])));
		}
		
		List<string> rawStrList = new List<string> ();
		
		string[] data = rawContent[1].Split (';');				
		foreach (string d in data) {
			if( !string.IsNullOrEmpty( d ) ) {
				rawStrList.Add (d);
			}
		}
		
		foreach (string r in rawStrList) {
			ReplayData replayData = new ReplayData (r);

			if(!loadedReplayDataDic.ContainsKey (replayData._frameNo))
				loadedReplayDataDic.Add (replayData._frameNo, replayData);
		}	

		//리플레이 데이터를 설정해 놓은 객체.
		this.currentNationReplayData = nationReplayData;
	}

	public string GetReplayData ()
	{
		// Returns null when nothing has been saved yet, else the raw two-line text.
		if(!Utility.isValueStored(replayDataJsonFilePath))
			return null;

		string rawReplayData = Utility.loadValue<string>(replayDataJsonFilePath);
		return rawReplayData;
	}


}
