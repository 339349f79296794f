/*
 * Sets the GUIText font size to fontSize times TextureQualityController.ANDROID_HD_SCALE,
 * truncated to an int, at start and again every frame.
 */
using UnityEngine;

public class GUITextFontSizeWrapper : MonoBehaviour {

    public GUIText guiTextObject;
    public float fontSize;

	void Start () {
        guiTextObject.fontSize = (int)(fontSize * TextureQualityController.ANDROID_HD_SCALE);
	}
	
	void Update () {
        guiTextObject.fontSize = (int)(fontSize * TextureQualityController.ANDROID_HD_SCALE);
	}
}
