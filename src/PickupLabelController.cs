/*
 * Holds a pickup label's text and a flag that marks when it can be collected.
 */
using UnityEngine;

public class PickupLabelController : MonoBehaviour 
{
	public static float ScreenLiveTime = 1.7f;
	
	public bool canBeCollected = false;
	
	public void SetTextValue(string value)
	{
		guiText.text = value;
	}
	
	public void SetReadyToCollect()
	{
		canBeCollected = true;
	}
	
}
