/*
 * Configures the engine's shared state from one Settings object and then loads level 0. It stores
 * the settings, resets the host, creates the data and app folders and points the application paths
 * at them, then sets the screen size, the image paths and the log switch. It clears the live lines
 * and registers builders for levels 0 and 1.
 */
using System.IO;
using UnityEngine;

namespace RoomHost
{
    /// <summary>
    /// Sets the engine up from the settings and loads level 0, as the device does at start.
    /// </summary>
    public static class App
    {
        public static Settings Current { get; private set; }

        public static void Start(Settings settings)
        {
            Current = settings;
            Host.Reset();
            Debug.printLogs = !settings.Quiet;
            Directory.CreateDirectory(settings.DataPath);
            Directory.CreateDirectory(settings.AppPath);
            Application.persistentDataPath = settings.DataPath;
            Application.dataPath = settings.AppPath;
            Screen.SetResolution(settings.Width, settings.Height, true);
            EtceteraAndroid.cameraImagePath = settings.CameraImage;
            EtceteraAndroid.albumImagePath = settings.AlbumImage;
            Vectrosity.VectorLine.liveLines.Clear();
            // The lambdas capture settings, so a level is built from these settings only when the
            // host invokes its entry, not here.
            Host.Levels[0] = () => Level0.Build(settings);
            Host.Levels[1] = () => Level1.Build(settings);
            Host.LoadLevel(0);
        }
    }
}
