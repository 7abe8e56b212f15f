// Stand-in for the Etcetera plug-in's device services: the camera and the album are image files
// that settings name (cameraImagePath, albumImagePath); a prompt copies the image into
// persistentDataPath under the name given and raises the chooser event with its path; the
// progress dialog is a logged line; text-to-speech does nothing.
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
    public static string cameraImagePath;
    public static string albumImagePath;

    public static void initTTS() { }

    public static void promptToTakePhoto(string name) { Pick(cameraImagePath, name, true); }
    public static void promptForPictureFromAlbum(string name) { Pick(albumImagePath, name, false); }

    static void Pick(string source, string name, bool camera)
    {
        if (string.IsNullOrEmpty(source) || !File.Exists(source))
        {
            Debug.Log((camera ? "Camera" : "Album") + " prompt cancelled: no image");
            return;
        }
        string path = Path.Combine(Application.persistentDataPath, name);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.Copy(source, path, true);
        if (camera) EtceteraAndroidManager.RaisePhoto(path); else EtceteraAndroidManager.RaiseAlbum(path);
    }

    /// <summary>Scales the image file in place by the factor, keeping its format (JPEG or PNG).</summary>
    public static void scaleImageAtPath(string path, float scale)
    {
        Texture2D source = textureFromFileAtPath(path);
        if (source == null) return;
        int w = Mathf.Max(1, Mathf.RoundToInt(source.width * scale)), h = Mathf.Max(1, Mathf.RoundToInt(source.height * scale));
        var scaled = new Texture2D(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                scaled.SetPixel(x, y, source.GetPixel((int)(x / scale), (int)(y / scale)));
        bool png = path.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
        File.WriteAllBytes(path, png ? scaled.EncodeToPNG() : scaled.EncodeToJPG());
    }

    public static Texture2D textureFromFileAtPath(string path)
    {
        var tex = new Texture2D(2, 2);
        return File.Exists(path) && tex.LoadImage(File.ReadAllBytes(path)) ? tex : null;
    }

    public static void showProgressDialog(string title, string message) { Debug.Log("Progress dialog: " + title + " - " + message); }
    public static void hideProgressDialog() { Debug.Log("Progress dialog hidden"); }
}

public class EtceteraAndroidManager : MonoBehaviour
{
    public static event Action<string> albumChooserSucceededEvent;
    public static event Action<string> photoChooserSucceededEvent;

    internal static void RaiseAlbum(string path) { albumChooserSucceededEvent?.Invoke(path); }
    internal static void RaisePhoto(string path) { photoChooserSucceededEvent?.Invoke(path); }
}
