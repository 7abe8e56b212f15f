/*
 * Shows frames per second in the lower right corner, averaged over windows of about one second.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	private const float updateTime = 1f;
	private float frames;
	private float time;
	private string fps = string.Empty;

	private void Update()
	{
		this.time += Time.deltaTime;
		if (this.time >= updateTime)
		{
			// For example, 58 frames counted over 1.02 s shows "FPS: 56.86".
			this.fps = "FPS: " + (this.frames / this.time).ToString("f2");
			this.time = 0f;
			this.frames = 0f;
		}
		this.frames += 1f;
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(Screen.width - 100, Screen.height - 45, 100f, 20f), this.fps);
	}
}
