using UnityEngine;

/// <summary>
/// Saves the picture on screen. The last Awake wins Instance.
/// </summary>
public class ShareLogic : MonoBehaviour
{
    public static ShareLogic Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sent by ModalHandler's SAVE: the screen is written where CameraSetup.ScreenShotName says.
    /// </summary>
    public void SaveCameraRoll()
    {
        Application.CaptureScreenshot(CameraSetup.ScreenShotName(Screen.width, Screen.height));
    }
}
