// Stand-in for the NGUI kit: atlas (a texture and its named sprite rectangles), sprite data and BetterList.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	/// <summary>Rectangle in the atlas texture, in pixels from its top-left corner.</summary>
	public int x;
	public int y;
	public int width;
	public int height;
	public int borderLeft;
	public int borderRight;
	public int borderTop;
	public int borderBottom;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] protected Texture mTexture;
	[SerializeField] protected List<UISpriteData> mSprites = new List<UISpriteData>();

	public Texture texture { get { return mTexture; } set { mTexture = value; } }

	public List<UISpriteData> spriteList { get { return mSprites; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sp in mSprites)
		{
			if (sp.name == name) return sp;
		}
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData sp in mSprites) list.Add(sp.name);
		return list;
	}
}

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}
}
