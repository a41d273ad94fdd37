/*
 * Draws items at random by weight. AddItem adds each ratio to the running total max, so each entry
 * owns the range from the old total up to the new one. GetItem picks a float between 0 and max and
 * returns the first entry whose range holds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TicketMachine<T>
{
	public float max = 0;

	public List<TicketMachineData<T>> dataList = new List<TicketMachineData<T>>();

	public TicketMachine ()
	{
	}

	public void AddItem(float ratio, T item)
	{
		float oldMax = max;
		max += ratio;
		// Example: ratios 1 then 3 give ranges [0,1) and [1,4), so the second item is drawn about
		// three times as often as the first.
		TicketMachineData<T> data = new TicketMachineData<T>(oldMax, max, item);
		dataList.Add(data);
	}

	public T GetItem()
	{
		float randValue = UnityEngine.Random.Range (0, max);
		for (int i=0; i<dataList.Count; i++) {
			TicketMachineData<T> data = dataList [i];
			if (randValue >= data.min	&& randValue < data.max) {

				return data.item;
			}
		}

		// Reached on an empty list, where max is 0, and for any draw that no range holds; an entry
		// with ratio 0 has an empty range and is never returned.
		return default(T);
	}

	public bool HasItem
	{
		get
		{
			if (dataList.Count > 0) {
				return true;
			} else {
				return false;
			}
		}
	}

	public int Count
	{
		get
		{
			return dataList.Count;
		}
	}

}

[Serializable]
public class TicketMachineData<T>
{
	public float min = 0;
	public float max = 0;
	public T item = default(T);

	public TicketMachineData(float min, float max, T item)
	{
		this.min = min;
		this.max = max;
		this.item = item;
	}

}

[Serializable]
public class TicketMachineSourceData<T>
{
	public float ratio = 0;
	public T item = default(T);

	public TicketMachineSourceData(float ratio, T item)
	{
		this.ratio = ratio;
		this.item = item;
	}

}
