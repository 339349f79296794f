/*
 * Converts colours between Unity RGB and two cylindrical models, each held in a small struct.
 * ColorRGBFromHSV turns an HSV value with its hue in degrees into an opaque Color. ColorRGBToHSL
 * turns a Color into HSL with its hue as a fraction of a full turn. The two methods share no state
 * and can be called in any order.
 */
using UnityEngine;

///
/// A nifty utility class for converting between RBG to HSV and HSL color spacecs. 
/// 

public class ColorUtils {
    ///
    /// An HSV color
    /// 
    public struct ColorHSV {
        public ColorHSV( float h, float s, float v ) {
            this.h = h;
            this.s = s;
            this.v = v;
        }
        
        public float h;
        public float s;
        public float v;
    };
    
    
    /// 
    /// An HSL color
    ///     
    public struct ColorHSL {
        public ColorHSL( float h, float s, float l ) {
            this.h = h;
            this.s = s;
            this.l = l;
        }
        
        /// <summary>
        /// ColorRGBToHSL fills h with a fraction of a turn in 0..1, and fills s and l with values
        /// in 0..1 when the channels are in 0..1.
        /// </summary>
        [Range( 0.0f, 360.0f )] public float h;
        [Range( 0.0f, 360.0f )] public float s;
        [Range( 0.0f, 360.0f )] public float l;
    };


    ///
    /// Convert an HSV color to an RGB color
    /// 
    
    public static Color ColorRGBFromHSV( ColorHSV colorHSV ) {
		float hueSegment;
		float C1;
		float C2;
		float CX;
		float tempHue;
		long hueDomain;
		Color rgb;
		
		// Alpha is always fully opaque, because the HSV struct carries none.
		rgb.a = 1.0f;
		
		// A negative saturation gives grey for an undefined hue and black otherwise
		if( colorHSV.s < 0.0f ) {
			if( float.IsNaN( colorHSV.h ) ) {
				rgb.r = colorHSV.v;
				rgb.g = colorHSV.v;
				rgb.b = colorHSV.v;
			}
			else {
				rgb.r = 0.0f;
				rgb.g = 0.0f;
				rgb.b = 0.0f;
			}
			
			return rgb;
		}
		
		// The angle
		tempHue = colorHSV.h;
		// Any hue at or above 360 becomes 0 rather than wrapping, so 400 lands in red's sector.
		if( tempHue >= 360.0f ) {
			tempHue = 0.0f;
		}
		
		tempHue /= 60.0f;
		// Truncation splits the hue into a 60-degree sector and the fraction within it. For h=90,
		// s=1, v=1, tempHue is 1.5, the sector is 1 and the fraction 0.5, so C1=0, C2=0.5 and
		// CX=0.5, and case 1 gives (0.5, 1, 0).
		hueDomain = (long)tempHue;
		hueSegment = tempHue - hueDomain;
		
		C1 = colorHSV.v * ( 1.0f - colorHSV.s );
		C2 = colorHSV.v * ( 1.0f - colorHSV.s * hueSegment );
		CX = colorHSV.v * ( 1.0f - colorHSV.s * ( 1.0f - hueSegment ) );
		
		switch( hueDomain ) {
			case 5: {
				rgb.r = colorHSV.v;
				rgb.g = C1;
				rgb.b = C2;
				break;
			}
			case 0: {
				rgb.r = colorHSV.v;
				rgb.g = CX;
				rgb.b = C1;
				break;
			}
			case 1: {	
				rgb.r = C2;
				rgb.g = colorHSV.v;
				rgb.b = C1;
				break;
			}
			case 2: {	
				rgb.r = C1;
				rgb.g = colorHSV.v;
				rgb.b = CX;
				break;
			}
			case 3: {	
				rgb.r = C1;
				rgb.g = C2;
				rgb.b = colorHSV.v;
				break;
			}
			case 4: {	
				rgb.r = CX;
				rgb.g = C1;
				rgb.b = colorHSV.v;
				break;
			}
			// A sector outside 0..5, such as -1 from a hue of -90, uses the same channels as
			// sector 5.
			default: {	
				rgb.r = colorHSV.v;
				rgb.g = C1;
				rgb.b = C2;
				break;
			}	
		}
		
		return rgb;
    }
	
	///
    /// Convert an RBG color to an HSL color
    /// 
    
    public static ColorHSL ColorRGBToHSL( Color color ) {
		float min = Mathf.Min( Mathf.Min( color.r, color.g ), color.b );
		float max = Mathf.Max( Mathf.Max( color.r, color.g ), color.b );
		float delta;
		float hue = 0.0f;
		float lightness = ( max + min ) / 2.0f;
		float saturation;
		
		// Equal channels mean a grey with no hue, so hue and saturation are both 0.
		if( max == min ) {
			hue = saturation = 0.0f;
		}
		else {
			delta = max - min;
			saturation = lightness > 0.5 ? delta / ( 2.0f - max - min ) : delta / ( max + min );
			
			if( color.r == max ) {
				// Red as the maximum wins ties with green or blue. Adding 6 when green is below
				// blue keeps the hue non-negative. For (1, 0.5, 0), lightness is 0.5, saturation 1
				// and hue 0.5, which is about 0.083 after dividing by 6.
				hue = ( color.g - color.b ) / delta + ( color.g < color.b ? 6 : 0 );
			}
			
			else if( color.g == max ) {
				hue = ( color.b - color.r ) / delta + 2;
			}
			
			else if( color.b == max ) {
				hue = ( color.r - color.g ) / delta + 4;
			}

			hue /= 6.0f;
		}
		
		// return the color as an HSL tuple
		return new ColorHSL( hue, saturation, lightness );
    }
}
