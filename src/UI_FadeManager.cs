using UnityEngine;

/// <summary>
/// Scene marker for the covering fade; it has no behaviour of its own.
/// </summary>
public class UI_FadeManager : MonoBehaviour
{
}
