/*
 * Plays and stops this scene's sound effects by enum key, using the PlaySFX and StopLoopSFX
 * methods inherited from SoundManager. Awake builds a lookup from the serialized clip list by
 * parsing each clip's name as an EGameSceneSound, so it must run before any play call. The play
 * methods return silently when the SFX option in OptionManager is off or when no clip is
 * registered for the key. The static Instance is found lazily in the scene and cleared when that
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneSound : SoundManager
{
	private static GameSceneSound __instance;
	public static GameSceneSound Instance
	{
		get
		{
			// The scene search runs only while the cache is empty, and it returns null if no
			// GameSceneSound exists.
			if(__instance == null)
			{
				__instance = FindObjectOfType<GameSceneSound>();
			}

			return __instance;
		}
	}

	private Dictionary<EGameSceneSound, SFXClip> sfxClipDict;
	public AudioClip[] bgmList;
	public List<SFXClip> clipList;

	private int sfxCount = 0;
	
	protected void Awake()
	{
		if(sfxClipDict == null)
		{
			sfxClipDict = new Dictionary<EGameSceneSound, SFXClip>();
			for ( int i = 0; i < clipList.Count; i++)
			{
				// Each clip's name must exactly match an EGameSceneSound member, or Enum.Parse
				// throws; two clips with the same name make Add throw on the duplicate key.
				EGameSceneSound enumVal = (EGameSceneSound)System.Enum.Parse( typeof( EGameSceneSound ), clipList[i].name );
				sfxClipDict.Add(enumVal,clipList[i]);
			}
		}
	}

	public virtual void OnDestroy()
	{
		// Stops looping playback of every registered clip before this object goes away.
		foreach (SFXClip sl in sfxClipDict.Values)
		{
			StopLoopSFX(sl.clip);
		}
		
		if(__instance != null && __instance == this)
		{
			Destroy(__instance);
			__instance = null;
		}
	}

	private bool IsAllowedMultipleSFX()
	{
		if(playingClipHashSet.Count < 2)
		{
			return true;
		}
		return true;
	}
	
	public void PlaySoundNSetVolume(EGameSceneSound sound, float _volume)
	{
		if(OptionManager.Instance.SFX == false)
		{
			return;
		}
		
		if(IsAllowedMultipleSFX() == false)
		{
			return;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			return;
		}
		
		// Uses the caller's volume instead of the clip's own volume setting.
		PlaySFX(sfxClipDict[sound].clip, _volume, false);
	}
	
	public void PlaySound(EGameSceneSound sound)
	{
		if(OptionManager.Instance.SFX == false)
		{
			return;
		}
		
		if(IsAllowedMultipleSFX() == false)
		{
			return;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			return;
		}
		
		PlaySFX(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}
	
	public void PlaySound(EGameSceneSound sound, float delay)
	{
		// The SFX option and key checks run after the wait, so a setting change during the delay
		// still takes effect.
		StartCoroutine(DelayPlaySoundCoroutine(sound, delay));
	}

	/// <summary>
	/// Unlike the other play overloads, this one does not call IsAllowedMultipleSFX.
	/// </summary>
	public void PlaySound(EGameSceneSound sound, bool loop)
	{
		if(OptionManager.Instance.SFX == false)
		{
			return;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			return;
		}
		
		PlaySFX(sfxClipDict[sound].clip, sfxClipDict[sound].volume, loop);
	}
	
	public void StopSound(EGameSceneSound sound)
	{
		if(OptionManager.Instance.SFX == false)
		{
			return;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			return;
		}
		
		StopLoopSFX(sfxClipDict[sound].clip);
	}
	
	private IEnumerator DelayPlaySoundCoroutine(object obj)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)obj;
		EGameSceneSound sound = (EGameSceneSound) dict["sound"];
		float delay = (float) dict["delay"];
		
		yield return new WaitForSeconds(delay);
		
		if(OptionManager.Instance.SFX == false)
		{
			yield break;
		}
		
		if(IsAllowedMultipleSFX() == false)
		{
			yield break;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			yield break;
		}
		
		PlaySFX(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}
	
	private IEnumerator DelayPlaySoundCoroutine(EGameSceneSound sound, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if(OptionManager.Instance.SFX == false)
		{
			yield break;
		}
		
		if(IsAllowedMultipleSFX() == false)
		{
			yield break;
		}
		
		if(sfxClipDict.ContainsKey(sound) == false)
		{
			yield break;
		}
		
		PlaySFX(sfxClipDict[sound].clip, sfxClipDict[sound].volume, false);
	}

}
