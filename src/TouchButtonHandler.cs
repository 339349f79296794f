/*
 * A touch button backed by a GUITexture or GUIText on the same object. On Start it registers with
 * the scene's TouchDispatcher as a targeted delegate. A touch that begins inside the padded screen
 * rect highlights the button and reports a press to buttonDelegate. When that touch ends or is
 * cancelled, the button un-highlights, and it reports a release only if the touch ends inside the
 * rect. Subclasses can override the virtual hooks.
 */
using UnityEngine;

public class TouchButtonHandler : MonoBehaviour, TouchTargetedDelegate 
{
	public enum ButtonState
	{
		Highlighted,
		Normal
	}
	
	public ButtonState buttonState = ButtonState.Normal;
    /// <summary>
    /// Assigned by owners such as PauseMenuController; while it is null, presses, releases and the
    /// touch sound are all skipped.
    /// </summary>
    public TouchButtonDelegate buttonDelegate;

    public Color normalColor;
    public Color pressedColor;
	
	/// <summary>
	/// Pads every side of the hit rect; for example, rect (100, 200, 50, 40) with an adjust of 10
	/// becomes (90, 190, 70, 60).
	/// </summary>
	public float touchRectAdjust;
	GUIElement actualGui;
	
	public AudioClip touchSound;
	
	void Start () 
	{
		InitializeButton();
	}
	
	
	public virtual void InitializeButton()
	{
		// A GUITexture is preferred over a GUIText; if neither exists, actualGui stays null and
		// the button never registers, so it receives no touches.
		if (guiTexture != null)
		{
			actualGui = guiTexture;
		}
		else if (guiText != null)
		{
			actualGui = guiText;
		}
		
		if (actualGui != null)
		{
			TouchDispatcher dispatcher = FindObjectOfType(typeof(TouchDispatcher)) as TouchDispatcher;
			if (dispatcher)
			{
				dispatcher.addTargetedDelegate(this, 2, true);
			}
		}
	}
	
	public bool TouchBegan(Vector2 position, int fingerId)
	{
		// An inactive button declines the touch by returning false.
		if (gameObject.activeInHierarchy == false)
		{
			return false;
		}
		
		Rect rc = actualGui.GetScreenRect();
		Rect r = new Rect(rc.x - touchRectAdjust, rc.y - touchRectAdjust, rc.width + touchRectAdjust * 2, rc.height + touchRectAdjust * 2);
		if (r.Contains(position))
		{
			buttonState = ButtonState.Highlighted;
			Highlight();
			PrePerformAction();
			// Returning true tells the dispatcher that this button took the touch.
			return true;
		}
		return false;
	}
	
	public void TouchMoved(Vector2 position, int fingerId){}
	
	public void TouchEnded(Vector2 position, int fingerId)
	{
		UnHighlight();
		buttonState = ButtonState.Normal;
		
		Rect rc = actualGui.GetScreenRect();
		Rect r = new Rect(rc.x - touchRectAdjust, rc.y - touchRectAdjust, rc.width + touchRectAdjust * 2, rc.height + touchRectAdjust * 2);
		// If the touch is lifted outside the padded rect, the button only resets its highlight and
		// no action runs.
		if (r.Contains(position))
		{
			PerformAction();
		}
	}
	
	public void TouchCanceled(Vector2 position, int fingerId)
	{
		// A cancelled touch is treated as an ended one, so it still fires the action if it ends
		// inside the rect.
		TouchEnded(position, fingerId);
	}
	
    public virtual void Highlight()
    {
        if (guiTexture != null)
        {
            guiTexture.color = pressedColor;
        }
        else if (guiText != null)
        {
            guiText.color = pressedColor;
        }
    }

    public virtual void UnHighlight()
    {
        if (guiTexture != null)
        {
            guiTexture.color = normalColor;
        }
        else if (guiText != null)
        {
            guiText.color = normalColor;
        }
    }
		
	
	public virtual void PrePerformAction()
	{
		if (buttonDelegate != null)
		{
			// name is the GameObject's name, which delegates compare against.
			buttonDelegate.TouchButtonPressed(name);
		}
	}
	
	public virtual void PerformAction()
    {
  		if (buttonDelegate != null)
		{
			// The sound plays at the button's position before the delegate is called, and only if
			// sound is not muted.
			if (touchSound != null && DataManager.SharedDataManager().SoundMute() == false)
			{
				AudioSource.PlayClipAtPoint(touchSound, transform.position);
			}
			buttonDelegate.TouchButtonReleased(name);
		}
 	}
		
}
