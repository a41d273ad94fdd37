/*
 * Describes one sound effect (clip, volume, loop, optional name and index) and keeps a shared
 * static queue of released values for reuse. The Init overloads take a pooled value or a default
 * one and then set their fields, while Release resets the fields and enqueues the value.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct SFXClip
{
	public string name;
	public int index;
	public AudioClip clip;
	public float volume;
	public bool loop;
	
	public SFXClip( AudioClip clip, float volume, bool loop )
	{
		index = -1;
		name = string.Empty;
		this.clip = clip;
		this.volume = volume;
		this.loop = loop;
	}
	
	public SFXClip( string name, AudioClip clip, float volume, bool loop )
	{
		index = -1;
		this.name = name;		
		this.clip = clip;
		this.volume = volume;
		this.loop = loop;
	}
	
	public SFXClip( int index, string name, AudioClip clip, float volume, bool loop )
	{
		this.index = index;		
		this.name = name;		
		this.clip = clip;
		this.volume = volume;
		this.loop = loop;
	}
	
	private static Queue<SFXClip> pool = new Queue<SFXClip>();
	
	/// <summary>
	/// The parameterless Init returns index 0, not the -1 the constructors set, whether the value
	/// comes from the pool or from default.
	/// </summary>
	public static SFXClip Init()
	{
		if (pool.Count > 0)
		{
			return pool.Dequeue();
		}
		return new SFXClip();
	}
	
	public static SFXClip Init( AudioClip clip, float volume, bool loop )
	{
		SFXClip sc = SFXClip.Init();
		sc.index = -1;
		sc.name = string.Empty;
		sc.clip = clip;
		sc.volume = volume;
		sc.loop = loop;
		return sc;
	}
	
	public static SFXClip Init( string name, AudioClip clip, float volume, bool loop )
	{
		SFXClip sc = SFXClip.Init();	

		sc.name = name;
		sc.index = -1;
		sc.clip = clip;
		sc.volume = volume;
		sc.loop = loop;
		return sc;
	}
	
	public static SFXClip Init( int index, string name, AudioClip clip, float volume, bool loop )
	{
		SFXClip sc = SFXClip.Init();
		
		sc.index = index;		
		sc.name = name;
		sc.clip = clip;
		sc.volume = volume;
		sc.loop = loop;
		return sc;
	}
	
	public void Release()
	{
		index = 0;
		name = string.Empty;
		clip = null;
		volume = 1.0f;
		loop = false;
		
		// Because this is a struct, the queue receives a copy; later changes to the caller's
		// variable do not reach the pooled value.
		SFXClip.pool.Enqueue(this);
	}
}
