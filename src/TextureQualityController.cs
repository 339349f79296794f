/*
 * Picks a quality tier from screen width on Awake, then rescales every GUITexture pixel inset and
 * GUIText font size in the scene by ANDROID_HD_SCALE. A width of 1080 or more gives qhd, 720 to
 * 1079 gives hd, and anything narrower gives sd. The scale statics are set before SetQuality reads
 * them. Because the tier starts at hd, a 720-to-1079-wide screen triggers no rescaling at all.
 */
using UnityEngine;

public class TextureQualityController : MonoBehaviour 
{
	public static float ANDROID_HD_SCALE = 0.5f;
	public static float ANDROID_ORBIT_STEP_SCALE = 0.5f;
	
	/// <summary>
	/// These statics are shared by all instances and keep their values across scene loads, so a
	/// later Awake with the same width returns early.
	/// </summary>
	private static Quality OLD_QUALITY = Quality.hd;
	private static Quality CURRENT_QUALITY = Quality.hd;
	
	public enum Quality
	{
		sd,
		hd,
		qhd
	}
	
	private void DetectQualityAndApply()
	{
		float width = Screen.width;
		if (width >= 1080)
		{
			ANDROID_ORBIT_STEP_SCALE = 1.65f;
			ANDROID_HD_SCALE = 1.65f;
			SetQuality(Quality.qhd);
		}
		else if (width < 1080 && width >= 720)
		{
			ANDROID_ORBIT_STEP_SCALE = 1.55f;
			ANDROID_HD_SCALE = 1.2f;
			SetQuality(Quality.hd);
		}
		else
		{
			ANDROID_ORBIT_STEP_SCALE = 1.45f;
			ANDROID_HD_SCALE = 0.85f;
			SetQuality(Quality.sd);
		}
	}
	
	void Awake()
	{
		Debug.Log(">>>> Screen size: " + Screen.width + " " + Screen.height);
		DetectQualityAndApply();
	}
	
	public static void SetQuality(Quality quality)
	{
		// Asking for the current tier returns at once, leaving every element unscaled.
		if (CURRENT_QUALITY == quality)
			return;
		
		OLD_QUALITY = CURRENT_QUALITY;
		CURRENT_QUALITY = quality;
		
		GUITexture[] textures = (GUITexture[])FindObjectsOfType(typeof(GUITexture));
		float floatScale = ANDROID_HD_SCALE;
		foreach (GUITexture curTexture in textures)
		{
			// Example: an inset of (-64, -64, 128, 128) at scale 1.65 becomes (-105.6, -105.6,
			// 211.2, 211.2).
			curTexture.pixelInset = new Rect(curTexture.pixelInset.x * floatScale,
											curTexture.pixelInset.y * floatScale,
											curTexture.pixelInset.width * floatScale,
											curTexture.pixelInset.height * floatScale);
		}
		
		GUIText[] texts = (GUIText[])FindObjectsOfType(typeof(GUIText));
		float fontScale    = FontSizeMultiplierByQuality(OLD_QUALITY, CURRENT_QUALITY);
		fontScale  = floatScale;
		foreach (GUIText curText in texts)
		{
			// At this point fontScale equals ANDROID_HD_SCALE, and the int cast truncates, so size
			// 30 at 0.85 becomes 25.
			curText.fontSize = (int)(curText.fontSize * fontScale);
			
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Maps a tier change to a ratio, for example sd to qhd gives 4 and qhd to hd gives 0.5; from
	/// hd, any target other than sd, including hd itself, gives 2.
	/// </summary>
	private static float FontSizeMultiplierByQuality(Quality oldQ, Quality newQ)
	{
		switch (oldQ)
		{
		case Quality.sd:
			return (newQ == Quality.hd) ? 2f : 4f;
			
		case Quality.hd:
			return (newQ == Quality.sd) ? 0.5f : 2f;
			
		case Quality.qhd:
			return (newQ == Quality.sd) ? 0.4f : 0.5f;
			
		default:
			return 1f;
		}
	}
}
