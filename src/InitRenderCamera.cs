/*
 * Caps the frame rate at 60 and renders this camera into a screen-sized texture with a 16-bit
 * depth buffer, handing that texture to the overlay controller on the object named Quad.
 */
using UnityEngine;

public class InitRenderCamera : MonoBehaviour {

	private void Awake() 
    {
        Application.targetFrameRate = 60;
        
        Camera renderingCamera =  GetComponent<Camera>();
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 16);
        renderingCamera.targetTexture = renderTexture;

        ColorOverlayShaderController cosController = GameObject.Find("Quad").GetComponent<ColorOverlayShaderController>();
        cosController.renderTexture = renderTexture;
	}

}
