/*
 * Callback interfaces for named touch-button presses and for per-finger touch events; only
 * TouchBegan returns a bool.
 */
using UnityEngine;

public interface TouchButtonDelegate {
	void TouchButtonPressed(string name);
	void TouchButtonReleased(string name);
}

public interface TouchTargetedDelegate {
	bool TouchBegan(Vector2 position, int fingerId);
	void TouchMoved(Vector2 position, int fingerId);
	void TouchEnded(Vector2 position, int fingerId);
	void TouchCanceled(Vector2 position, int fingerId);
}
