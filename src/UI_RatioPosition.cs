/*
 * Chooses the layout group's padding at start: padding4 when CameraAspect.cameraAspect is 1,
 * padding16 otherwise, and nothing when no layout group is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RatioPosition : MonoBehaviour
{
	public VerticalLayoutGroup vlg;
	public RectOffset padding4;
	public RectOffset padding16;

	private void Start()
	{
		if (this.vlg != null)
		{
			if (CameraAspect.cameraAspect == 1)
			{
				this.vlg.padding = this.padding4;
			}
			else
			{
				this.vlg.padding = this.padding16;
			}
		}
	}
}
