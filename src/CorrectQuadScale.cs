/*
 * Scales this quad once at start so that, under the main orthographic camera, one texture pixel
 * covers one screen pixel. With no texture the quad covers the whole screen instead.
 */
using UnityEngine;

public class CorrectQuadScale : MonoBehaviour {

	void Start () {
		float pixels_per_unit = Screen.height/2.0f/Camera.main.orthographicSize;
        Texture mainTex = renderer.material.mainTexture;
        Vector3 theScale = transform.localScale;
        if( mainTex == null ) {
            theScale.x = Screen.width/pixels_per_unit;
            theScale.y = Screen.height/pixels_per_unit;
        }
        else {
            theScale.x = mainTex.width / pixels_per_unit;
            theScale.y = mainTex.height / pixels_per_unit;
        }
	    transform.localScale = theScale;
	}
}
