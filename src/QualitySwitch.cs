/*
 * At startup, logs device memory and OS, moves the quality level one step by RAM, and raises the
 * target frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualitySwitch : MonoBehaviour {
    // Use this for initialization
    void Start() {
        Debug.Log("CHECK MEMORY " + SystemInfo.systemMemorySize.ToString() + "\nSystemInfo.operatingSystem: "+ SystemInfo.operatingSystem);
        // This stays 19 unless the OS string has "API-"; then the next two characters are parsed,
        // so "API-23" gives 23, and a failed parse gives 0.
        int APILevel = 19;

        if (SystemInfo.operatingSystem.Contains("API-")) {
            int levelStart = SystemInfo.operatingSystem.IndexOf("API-") + "API-".Length;
            Debug.Log("Substring: " + SystemInfo.operatingSystem.Substring(levelStart, 2));
            int.TryParse(SystemInfo.operatingSystem.Substring(levelStart, 2), out APILevel);
        }

        // systemMemorySize is in megabytes: 800 or less drops one level, 1600 or more raises one
        // level, and anything between is unchanged.
        if (SystemInfo.systemMemorySize <= 800) {
            Debug.Log("LOW MEMORY WARNING :" + SystemInfo.systemMemorySize.ToString() + " DECREASE LEVEL");
            QualitySettings.DecreaseLevel();
        }

        if (SystemInfo.systemMemorySize >= 1600) {
            Debug.Log("HIGH MEMORY WARNING :" + SystemInfo.systemMemorySize.ToString() + " INCRESE LEVEL");
            QualitySettings.IncreaseLevel();
        }


        Debug.Log("Quality name: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Application.targetFrameRate = 300;
    }
}
