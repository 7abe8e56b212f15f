using UnityEngine;

/// <summary>
/// Values shared by every scene for the whole run.
/// </summary>
public static class StaticData
{
    // Empty until UpdateLogic stores the app version, so GUIManager.SetVersion uses its own label.
    public static string onlineTimestamp = string.Empty;

    public static bool helpMoveSHOWED;

    /// <summary>
    /// The folder where UpdateLogic writes the library: persistentDataPath with a trailing slash.
    /// </summary>
    public static string dataPATH
    {
        get { return Application.persistentDataPath + "/"; }
    }
}
