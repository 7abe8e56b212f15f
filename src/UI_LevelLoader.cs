using UnityEngine;

/// <summary>
/// Scene marker for the level loader screen; it has no behaviour of its own.
/// </summary>
public class UI_LevelLoader : MonoBehaviour
{
}
