/*
 * Reloads the scene at 1080 by 1920 and checks that the rings, GUI sizes, background quad and mask
 * follow the HD scale. The finally block restores 720 by 1280 and reloads, so later tests see the
 * default screen.
 */
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
	[Fact]
	public void QhdScreenScalesGuiRingsQuadAndSprite()
	{
		try
		{
			Screen.SetResolution(1080, 1920, true);
			Load();
			Assert.Equal(1.65f, TextureQualityController.ANDROID_HD_SCALE);
			Assert.Equal(0.16f * 1.65f, GameController.ORBIT_STEP, 5);
			Assert.Equal(0.16f * 1.65f * 12, G.orbits[11], 4);
			Assert.Equal((int)(48 * 1.65f), G.scoresUIController.scoresLabel.fontSize);
			Assert.Equal(88 * 1.65f, ((GUITexture)Element("Settings Button")).pixelInset.width, 3);
			// The background keeps a fixed scale of 720 / 192 by 1280 / 192. The mask is scaled by
			// 720 / 1080 and 1280 / 1920, both about 0.667.
			Assert.Equal(new Vector3(720 / 192f, 1280 / 192f, 1), GameObject.Find("Background").transform.localScale);
			Assert.Equal(new Vector3(720 / 1080f, 1280 / 1920f, 1), GameObject.Find("Mask").transform.localScale);
			Tap(Centre);
			Assert.Equal((int)(28 * 1.65f), ((GUIText)Element("Tip 1")).fontSize);
			var tapColor = GameObject.Find("Tap To Play").GetComponent<GUITextColorWrapper>();
			Assert.Equal(Color.white, tapColor.guiTextObject.material.color);
			// An alpha of -0.5 reaches the material as 0.
			tapColor.textColor = new Color(1, 0, 0, -0.5f);
			Engine.Frame(Dt);
			Assert.Equal(new Color(1, 0, 0, 0), tapColor.guiTextObject.material.color);
		}
		finally
		{
			Screen.SetResolution(720, 1280, true);
			Load();
		}
		Assert.Equal(1.2f, TextureQualityController.ANDROID_HD_SCALE);
	}
}
