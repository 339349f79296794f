/*
 * Sizes this object to fill the main orthographic camera's view and draws a render texture on it
 * with either an overlay color material or a gray material. Start builds both materials, and
 * UseColorShader and UseGrayShader swap between them. UpdateColorOverlay blends the overlay color
 * over a countdown, and Update sends that color to the shader each frame.
 */
using UnityEngine;
using System;

public class ColorOverlayShaderController : MonoBehaviour 
{
	public Shader simpleColorShader;
	public Shader colorShader;
	public Shader grayShader;
	public Texture renderTexture;
	public Material overlayMaterial;
	public Material grayMaterial;
	
	public bool invertColors = false;
	
	public Color sceneOverlayRGBA;
	public ColorUtils.ColorHSL sceneOverlayHSL;
	public ColorUtils.ColorHSV sceneOverlayStartColor;
	public ColorUtils.ColorHSV sceneOverlayEndColor;
	
	public float colorUpdateElapsed = 0.0f;
	public float colorUpdateDuration = 0.0f;
	public bool canUpdateOverlayColor = false;

	/// <summary>
	/// Only UseColorShader and UseGrayShader set this, and it starts false, so Update sends no
	/// shader values until UseColorShader has been called.
	/// </summary>
	private bool useShaderInRenderer;
	public bool useSimpleColorShader = false;

	void Awake()
	{
		// Pixels per world unit. For example, a height of 1080 and an orthographicSize of 5 give
		// 108, so the scale becomes 1920/108 ≈ 17.8 by 10 world units.
		float pixelsPerUnit = Screen.height/2.0f/Camera.main.orthographicSize;
		var updatedTransformScale = transform.localScale;
		updatedTransformScale.x = Screen.width/pixelsPerUnit;
		updatedTransformScale.y = Screen.height/pixelsPerUnit;
		transform.localScale = updatedTransformScale;	
	}

	// Use this for initialization
	void Start () 
	{
		Material colorOverlayMaterial = useSimpleColorShader ? new Material(simpleColorShader) : new Material(colorShader);
		colorOverlayMaterial.mainTexture = renderTexture;
		overlayMaterial = colorOverlayMaterial;
		
		// Both materials sample the same render texture, so swapping them changes only the
		// shading, not the image.
		Material grayOverlayMaterial = new Material(grayShader);
		grayOverlayMaterial.mainTexture = renderTexture;
		grayMaterial = grayOverlayMaterial;
		
		renderer.material = overlayMaterial;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(useShaderInRenderer)
		{
			// The simple shader takes the overlay as RGB, while the other takes HSL packed into x,
			// y and z; Convert.ToSingle turns the invert flag into 1 or 0.
			if(useSimpleColorShader)
			{
				overlayMaterial.SetVector("_OverlayColor", new Vector4(sceneOverlayRGBA.r,
			                                                            sceneOverlayRGBA.g,
			                                                            sceneOverlayRGBA.b,
			                                                            1));
			   	overlayMaterial.SetFloat("_InvertColor", Convert.ToSingle(invertColors));
			}
			else
			{
				overlayMaterial.SetVector("_OverlayColor", new Vector4(sceneOverlayHSL.h,	
			                                                            sceneOverlayHSL.s,
			                                                            sceneOverlayHSL.l,
			                                                            1));
			   	overlayMaterial.SetFloat("_InvertColor", Convert.ToSingle(invertColors));
			}
		}
	}

	public void UseColorShader()
	{
		useShaderInRenderer = true;
		renderer.material = overlayMaterial;
	}
	
	public void UseGrayShader()
	{
		useShaderInRenderer = false;
		renderer.material = grayMaterial;
	}
	
	public void InvertColorOverlay(bool invert)
	{
		invertColors = invert;
	}
	
	public void UpdateColorOverlay()
	{
		// Counts down by the frame time and stops at zero, which also clears
		// canUpdateOverlayColor.
		colorUpdateElapsed -= Time.deltaTime;
		
		if(colorUpdateElapsed <= 0.0f)
		{
			colorUpdateElapsed = 0.0f;
			canUpdateOverlayColor = false;
		}
		
		
		// Percent falls from 1 to 0 as time runs out, so the color moves from the start color to
		// the end color. With 0.5 s left of 2 s, percent is 0.25 and the hue is three quarters of
		// the way to the end hue. Only hue and saturation are blended; the other fields come from
		// the start color.
		float percent = colorUpdateElapsed/colorUpdateDuration;
		var targetColor = sceneOverlayStartColor;
		targetColor.h = sceneOverlayEndColor.h + (sceneOverlayStartColor.h - sceneOverlayEndColor.h) * percent;
		targetColor.s = sceneOverlayEndColor.s + (sceneOverlayStartColor.s - sceneOverlayEndColor.s) * percent;
		sceneOverlayRGBA = ColorUtils.ColorRGBFromHSV(targetColor);
		if(useSimpleColorShader)
		{
			sceneOverlayRGBA.r *= 0.85f;
			sceneOverlayRGBA.g *= 0.85f;
			sceneOverlayRGBA.b *= 0.85f;
		}
		else
		{
			// Both branches dim the color to 85%, but only this one also converts it to HSL for
			// the HSL shader.
			sceneOverlayRGBA.r *= 0.85f;
			sceneOverlayRGBA.g *= 0.85f;
			sceneOverlayRGBA.b *= 0.85f;
			sceneOverlayHSL = ColorUtils.ColorRGBToHSL(sceneOverlayRGBA);
		}

	}
}
