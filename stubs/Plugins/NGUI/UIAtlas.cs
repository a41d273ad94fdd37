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
	readonly List<T> items = new List<T>();

	public void Add(T item)
	{
		items.Add(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
