using UnityEngine;

public class GUITextColorWrapper : MonoBehaviour {

    public GUIText guiTextObject;
    public Color textColor;

	// Use this for initialization
	void Start () {
        // Negative alpha is clamped to 0 before it reaches the material; this is repeated every
        // frame so animated values stay valid.
        if( textColor.a < 0 ) {
            textColor.a = 0.0f;
        }

        guiTextObject.material.color = textColor;
	}
	
	// Update is called once per frame
	void Update () {
        if( textColor.a < 0 ) {
            textColor.a = 0.0f;
        }

        guiTextObject.material.color = textColor;
	}
}
