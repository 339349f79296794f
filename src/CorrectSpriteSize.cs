/*
 * Sets the sprite's scale once at start to texture size over screen size. For example, a
 * 256-pixel-wide texture on a 1024-pixel-wide screen gets an x scale of 0.25.
 */
using UnityEngine;

public class CorrectSpriteSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
        SpriteRenderer thisSprite = renderer as SpriteRenderer;
        Texture2D tex = thisSprite.sprite.texture;
        Vector3 theScale = transform.localScale;
        theScale.x = (float)tex.width / Screen.width;
        theScale.y = (float)tex.height / Screen.height;
	    transform.localScale = theScale;
	}
}
