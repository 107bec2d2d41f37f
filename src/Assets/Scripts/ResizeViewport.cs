/*
 * Letterboxes or pillarboxes the attached camera to a 16:9 viewport once at start; later window
 * resizes are not handled.
 */
using UnityEngine;

public class ResizeViewport : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowaspect / targetaspect;
		
		// Example: 4:3 gives 1.333 / 1.778 = 0.75, so height is 0.75 with y 0.125 (bars top and
		// bottom); 2560x1080 gives 1.333, so width is 0.75 with x 0.125 (bars at the sides).
		if (scaleheight < 1.0f)
		{
			Rect rect2 = this.GetComponent<Camera> ().rect;
			
			rect2.width = 1.0f;
			rect2.height = scaleheight;
			rect2.x = 0;
			rect2.y = (1.0f - scaleheight) / 2.0f;
			
			this.GetComponent<Camera> ().rect = rect2;
		}
		else
		{
			float scalewidth = 1.0f / scaleheight;
			
			Rect rect2 = this.GetComponent<Camera> ().rect;
			
			rect2.width = scalewidth;
			rect2.height = 1.0f;
			rect2.x = (1.0f - scalewidth) / 2.0f;
			rect2.y = 0;
			
			this.GetComponent<Camera> ().rect = rect2;
		}
	}
}
