using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the frame's touches to the targeted delegates, lower priority first (equal priorities in
/// registration order). A delegate that accepts a touch in TouchBegan holds that finger and gets its
/// moves and its end; if it swallows touches, the delegates after it never see that touch.
/// </summary>
public class TouchDispatcher : MonoBehaviour
{
	List<TouchTargetedDelegate> targetedDelegates = new List<TouchTargetedDelegate>();
	List<TouchInfo> targetedInfos = new List<TouchInfo>();
	
	public void addTargetedDelegate(TouchTargetedDelegate target, int priority, bool swallowsTouches)
	{
		if (target == null || targetedDelegates.Contains(target))
		{
			return;
		}
		
		TouchInfo info = new TouchInfo();
		info.touchPriority = priority;
		info.swallowsTouches = swallowsTouches;
		
		// After every delegate of the same or a lower priority.
		int index = 0;
		while (index < targetedInfos.Count && targetedInfos[index].touchPriority <= priority)
		{
			index++;
		}
		targetedDelegates.Insert(index, target);
		targetedInfos.Insert(index, info);
	}
	
	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			// A copy, so that a delegate may register another one while a touch is handled.
			TouchTargetedDelegate[] targets = targetedDelegates.ToArray();
			TouchInfo[] infos = targetedInfos.ToArray();
			
			for (int i = 0; i < targets.Length; i++)
			{
				TouchTargetedDelegate target = targets[i];
				TouchInfo info = infos[i];
				
				if (touch.phase == TouchPhase.Began)
				{
					if (target.TouchBegan(touch.position, touch.fingerId))
					{
						Hold(info, touch.fingerId);
						if (info.swallowsTouches)
						{
							break;
						}
					}
				}
				else if (Holds(info, touch.fingerId))
				{
					if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						target.TouchMoved(touch.position, touch.fingerId);
					}
					else
					{
						Release(info, touch.fingerId);
						if (touch.phase == TouchPhase.Ended)
						{
							target.TouchEnded(touch.position, touch.fingerId);
						}
						else
						{
							target.TouchCanceled(touch.position, touch.fingerId);
						}
					}
				}
			}
		}
	}
	
	static bool Holds(TouchInfo info, int fingerId)
	{
		for (int i = 0; i < info.curTouchNumber; i++)
		{
			if (info.fingerId[i] == fingerId)
			{
				return true;
			}
		}
		return false;
	}
	
	static void Hold(TouchInfo info, int fingerId)
	{
		if (!Holds(info, fingerId) && info.curTouchNumber < info.fingerId.Length)
		{
			info.fingerId[info.curTouchNumber] = fingerId;
			info.curTouchNumber++;
		}
	}
	
	static void Release(TouchInfo info, int fingerId)
	{
		for (int i = 0; i < info.curTouchNumber; i++)
		{
			if (info.fingerId[i] == fingerId)
			{
				// The last held id takes its place.
				info.curTouchNumber--;
				info.fingerId[i] = info.fingerId[info.curTouchNumber];
				return;
			}
		}
	}
}
