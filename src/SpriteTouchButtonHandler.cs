/*
 * A touch button whose GUITexture swaps between an on and an off texture through SetOn.
 */
using UnityEngine;

public class SpriteTouchButtonHandler : TouchButtonHandler
{
	public Texture2D onTexture;
	public Texture2D offTexture;
	
	
	public void SetOn(bool activated)
	{
		guiTexture.texture = activated ? onTexture : offTexture;
	}
}
