/*
 * Keeps a running server clock in seconds on the DateTime tick scale. Either setter stores the
 * server time and marks it set; Update then adds unscaled frame time each frame. Until a setter
 * has run, serverTime falls back to the local clock on the same scale. FromUnixTime and ToUnixTime
 * convert between UTC DateTime and whole seconds since the Unix epoch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CogooJSON;

public class ServerTimeManager : Singleton<ServerTimeManager>
{
	private double serverdt;
	private bool isServerTimeSet;
	public const double lifeRecoverTime = 1800.0;
	public double receivedServerTime;
	public long receivedServerTimeLong;
	public string receivedServerTimeStr;
	public string clientTimeStr;
		
	public	DateTime serverDateTime;
	public ServerTimeManager()
	{
	}

	public void SetServerTime( DateTime serverTime )
	{
		serverDateTime = serverTime;
		receivedServerTimeStr = serverDateTime.ToString();
		clientTimeStr = DateTime.Now.ToString();
		
		// Ticks are turned into seconds; for example, 15,000,000 ticks give 1.5.
		TimeSpan serverTimeSpan = new TimeSpan( serverDateTime.Ticks );
		
		serverdt = serverTimeSpan.TotalMilliseconds / 1000.0;
		isServerTimeSet = true;
	}
	
	public void setServerTime(Dictionary<string, object> paramsFromServer) {
		object obj = null;
		// "time" wins when both keys are present; with neither key, nothing changes.
		if (paramsFromServer.ContainsKey ("time")) {
			obj = paramsFromServer["time"];
		}else if (paramsFromServer.ContainsKey ("servertime")) {
			obj = paramsFromServer["servertime"];
		}

		// The value is read as milliseconds since the Unix epoch: serverDateTime drops the
		// fraction through integer division, while serverdt keeps it. For example, 1500 gives a
		// serverDateTime one second past the epoch and a serverdt of the epoch's seconds plus 1.5.
		if (obj != null) {
			receivedServerTime = Convert.ToDouble (obj);
			receivedServerTimeLong = Convert.ToInt64(obj);
			serverDateTime = FromUnixTime( receivedServerTimeLong / 1000);
			receivedServerTimeStr = serverDateTime.ToString();
			clientTimeStr = DateTime.Now.ToString();

			serverdt = new TimeSpan(FromUnixTime(0).Ticks).TotalSeconds + receivedServerTime / 1000.0;
			isServerTimeSet = true;
		}
	}

	public double serverTime
	{
		get
		{
			if(isServerTimeSet)
				return serverdt;

			//서버타임이 로딩이 덜 되어진 상태에서는 클라이언트의 타임을 따르게끔 한다.
			
			TimeSpan ts = new TimeSpan(System.DateTime.Now.Ticks);
			double totalMilliseconds = ts.TotalMilliseconds;
			
			return totalMilliseconds / 1000d; // Floating Point

		}
	}
	
	void Awake()
	{
		isServerTimeSet = false;
		serverdt = 0.0;
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if( isServerTimeSet )
		{
			serverdt += Time.unscaledDeltaTime;
		}
	}
	
		public static DateTime FromUnixTime(long unixTime)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime); 
		}

		public static long ToUnixTime(DateTime date)  
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Convert.ToInt64 rounds the fractional seconds to the nearest whole second.
			return Convert.ToInt64((date - epoch).TotalSeconds);
		}

	public long TimeGapFromParseServer()
	{
		return 0;
	}
}
