/*
 * Maps the main camera's aspect ratio to an index: 0 when it is at least 1.7, otherwise 1.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{
	public static int cameraAspect
	{
		get
		{			
			int aspectRatio=-1;
			if (Camera.main.aspect >= 1.7f)
			{
				aspectRatio = 0;	//16:9 	
			}			
			else if(Camera.main.aspect >= 1.5f)
			{
				aspectRatio = 1;
			}
			else
			{
				aspectRatio = 1;	// 4:3 
			}
			return aspectRatio;
		}
	}
}
