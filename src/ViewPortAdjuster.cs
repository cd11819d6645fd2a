using UnityEngine;

public class ViewPortAdjuster : MonoBehaviour {
	public float	tOrtho;
	public int		cameco;
	public float	offx;
	public float	offy;
	public bool		bannerArea;

	/// <summary>
	/// Fits a 640x960 reference layout (2:3, ortho size 480, half of 960) to the screen.
	/// </summary>
	void Awake () {
		float	sizex, sizey, getw;

		bannerArea = false;

		float	refresol    = 2.0f / 3.0f;						/* Main Camera Setting Guideline Aspect Resolution[w/h]: 640.0f / 960.0f */
		float	deviresol   = (float)Screen.width / (float)Screen.height;	/* Device Aspect Resolution[w/h] */

		if( refresol == deviresol ) {								/* SESimu is ok. */
			GetComponent <Camera>().aspect = deviresol;
			GetComponent <Camera>().rect = new Rect(0, 0, 1, 1);
			tOrtho = 480;
		}
		else if( refresol < deviresol ) {							/* need unnecessary  width of screen. Set adjustable areaas RECT. */
			// Wider screens keep a 2:3 camera centred between side bars: 1536x2048 (0.75) gives a
			// rect starting at x 0.056 with width 0.889.
			sizex  = 0.6666667f;										/* Main Camera Setting Guideline Aspect Resolution[w/h]: 640.0f / 960.0f */
			if(sizex < deviresol) {										/* Adjustable Screen W, H Size */
				GetComponent <Camera>().aspect = sizex;						/* SESimu ok */
				getw = 1.0f - GetComponent <Camera>().aspect / deviresol;		/* Not Use W */
				GetComponent <Camera>().rect = new Rect(getw/2.0f, 0, 1-getw, 1);	/* G Area */
				tOrtho = 480;
				offx = 0;
			}
			else {														/* SESimu Error */
			GetComponent <Camera>().aspect = deviresol;
			GetComponent <Camera>().rect = new Rect(0, 0, 1, 1);
			tOrtho = 480;
			offx = ((960.0f * ( deviresol - refresol ) ) / 2.0f);
			
			}
		}
		else {														/* need unnecessary height of screen. Set adjustable areaas RECT */
			sizey       = 0.4532578f;									/* backup scn size y 430/949 */
			getw        = 0.15625f * deviresol;							/* banner height ratio: 240.0f/1536 * device resol(w/h) */
			float gethw = 1.0f - deviresol / refresol;					/* Not Use H */
			if(sizey < deviresol){										/* AD Banner Non Show. */
				// Banner space is flagged when spare height is at least three quarters of the
				// banner ratio: 1080x1920 gives 0.156 against 0.066.
				if( gethw >= getw*0.75f ) {
					bannerArea = true;
				}
				offy = 640.0f * ((float)Screen.height / (float)Screen.width - 1.5f) / 2.0f;
				GetComponent <Camera>().aspect = deviresol;
				GetComponent <Camera>().rect = new Rect(0, 0, 1, 1);
				// Taller screens keep the 640 width and grow the view height: 1080x1920 gives
				// ortho 569, and offy 88.9 is half the extra height.
				tOrtho = ( 480 * refresol / deviresol );
			}
			else {														/* AD Banner Show , Device H Size Down */
				bannerArea = true;
				// Below sizey the camera is held at that aspect and letterboxed vertically.
				GetComponent <Camera>().aspect = sizey;					/* backup scn, sizey 430/949 */
				gethw = 1.0f - deviresol / GetComponent <Camera>().aspect;	/* Not Use H */
				GetComponent <Camera>().rect = new Rect(0, gethw/2.0f, 1, 1-gethw);
				tOrtho = ( 480 * refresol / sizey );					/* T Area */
				offy = 226;												/* mainC Area */
			}
		}
		GetComponent <Camera>().orthographicSize = tOrtho;
	}

	/* シーン毎の独自仕様 */
	public void setClip(float bb, float clx, float cly, float clw, float clh) {
		float gethw, getw, clxU, clyU;
		float	refresol    = 2.0f / 3.0f;						/* Main Camera Setting Guideline Aspect Resolution[w/h]: 640.0f / 960.0f */
		float	deviresol   = (float)Screen.width / (float)Screen.height;	/* Device Aspect Resolution[w/h] */

		if( refresol < deviresol ) {							/* need unnecessary  width of screen. Set adjustable areaas RECT. */
			getw = 1.0f - refresol / deviresol;					/* Not Use W */
			gethw = 0;											/* Not Use H */
			clxU = 640.0f * Screen.height / 960.0f / Screen.width;
			clyU = 1.0f;
		}
		else {														/* need unnecessary height of screen. Set adjustable areaas RECT */
			getw = 0;											/* Not Use W */
			gethw = 1.0f - deviresol / refresol;				/* Not Use H */
			clxU = 1.0f;
			clyU = 960.0f * Screen.width / 640.0f / Screen.height;
		}
		GetComponent <Camera>().rect = new Rect(clx/640.0f*clxU+getw/2.0f, (1.0f-(cly+clh)/960.0f)*clyU+gethw/2.0f, clw/640.0f*clxU, clh/960.0f*clyU);
		GetComponent <Camera>().aspect = clw / clh;
		GetComponent <Camera>().orthographicSize = clh * 480.0f / 960.0f;
		transform.position = new Vector3(bb+clx-(640.0f-clw)/2.0f, (960.0f-clh)/2.0f-cly, 0);
	}

	void OnPostRender () {
		cameco++;
	}
}
