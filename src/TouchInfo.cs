/*
 * Per-delegate touch bookkeeping: a priority, a swallow flag, and up to ten tracked finger ids
 * with a count.
 */
using UnityEngine;

public class TouchInfo
{
	public int curTouchNumber;
	public int[] fingerId;
	public bool swallowsTouches;
	public int touchPriority;
	
	public TouchInfo()
	{
		touchPriority = 0;
		curTouchNumber = 0;
		fingerId = new int[10];
		swallowsTouches = false;
	}
}
