/*
 * Hands out integer ids from min up to max, with max excluded. Ids come first in order, then ids
 * returned through Put, oldest first, and -1 when none are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GenerateSequence
{
	int min, max, max_count, next;
	Queue<int> collected = new Queue<int>();

	public GenerateSequence()
	{
	}


	// max = max - 1
	public void Init(int _min, int _max)
	{
		min = _min;
		max = _max;
		// For example, Init(0, 3) gives 0, 1, 2 and then -1. After Put(1), the next Get gives 1.
		// Put ignores out-of-range values and duplicates.
		max_count = max - min;
		next = min;
		collected.Clear();

		if (max_count <= 0)
		{
			Debug.LogError("min > max. Did you use it correctly?");
		}
	}

	public int Get()
	{
		if(min <= next && next < max)
		{
			return next++;
		}
		
		if(collected.Count == 0)
		{
			return -1;
		}
	
		return collected.Dequeue();
	}

	public void Put(int value)
	{
		if(min <= value && value < max)
		{
			if(collected.Contains(value) == false)
			{
				collected.Enqueue(value);
			}
		}
	}

}
