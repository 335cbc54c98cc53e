/*
 * Chooses once, at Start, whether the canvas scaler matches width or height by comparing the
 * screen's aspect ratio with a 1080 by 1920 layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuitForScreen : MonoBehaviour
{

		// Use this for initialization
		void Start ()
	    
        {
           
            
			float uiWidth=1080;
			float uiHeight=1920;
			float deviceWidth=0;
			float deviceHeight=0;
			float matchWidthOrHeight=0;


			deviceWidth=Screen.width;
			deviceHeight=Screen.height;


			float uiRatio = uiWidth / uiHeight;
			float deviceRatio = deviceWidth / deviceHeight;
			if (deviceRatio < uiRatio) {
					matchWidthOrHeight = uiRatio / deviceRatio;

			}

            CanvasScaler cs = transform.GetComponent<CanvasScaler>();
            // A screen narrower than 0.5625 (e.g. 720x1600, ratio 0.45) leaves a nonzero value, so
            // width is matched (0); otherwise height is matched (1).
            if (matchWidthOrHeight == 0)
            {
				cs.matchWidthOrHeight = 1;
            }
            else
            {
               cs.matchWidthOrHeight = 0;    
           }
     

	}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
    
}
