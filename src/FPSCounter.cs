using UnityEngine;

// Put this script on a GameObject.

public class FPSCounter : MonoBehaviour
{
	public	UILabel	labelObject;
	
	float	accum = 0; // FPS accumulated over the interval
	int		frames = 0; // Frames drawn over the interval
	float	timeleft; // Left time for current interval
	
	void Start()
	{
		// Unity's bool conversion is false for a null or destroyed label.
		if (labelObject == false)
		{
			Debug.Log("FPSCounter needs a UILabel!");
			enabled = false;
			return;
		}
		
		timeleft = 0.5f;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds the instantaneous rate per frame. Example: 30 frames at 0.0167 s with timeScale 1
		// average to about 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0f )
		{
			// display two fractional digits (f2 format)
			float fps = accum / frames;
			
			labelObject.text = string.Format("{0:F2} FPS", fps);

			// Red below 10, yellow below 30, green otherwise.
			if(fps < 10)
			{
				labelObject.color = Color.red;
			}
			else if(fps < 30)
			{
				labelObject.color = Color.yellow;
			}
			else
			{
				labelObject.color = Color.green;
			}
			
			timeleft = 0.5f;
			accum = 0.0f;
			frames = 0;
		}
		
	}
}
