using HighlightingSystem;
using UnityEngine;

/// <summary>
/// Base of the highlighting controllers: Start gets this object's Highlighter, or adds one.
/// </summary>
public class HighlighterController : MonoBehaviour
{
    protected Highlighter h;

    protected virtual void Start()
    {
        h = GetComponent<Highlighter>();
        if (h == null)
        {
            h = gameObject.AddComponent<Highlighter>();
        }
    }
}
