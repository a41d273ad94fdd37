using UnityEngine;

/// <summary>
/// String index data struct
/// </summary>
public struct StIndexObject
{
	public char c;
	public int index;

	public StIndexObject(char _c, int _index)
	{
		c		= _c;
		index	= _index;
	}
}
