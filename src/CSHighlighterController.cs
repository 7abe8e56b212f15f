/*
 * Makes this object's highlighter flash red when it starts, using the Highlighter already on the
 * object or adding one in Awake.
 */
using UnityEngine;

public class CSHighlighterController : MonoBehaviour
{
	protected HighlightingSystem.Highlighter h;

	private void Awake()
	{
		this.h = base.GetComponent<HighlightingSystem.Highlighter>();
		if (this.h == null)
		{
			this.h = base.gameObject.AddComponent<HighlightingSystem.Highlighter>();
		}
	}

	private void Start()
	{
		this.h.FlashingOn(new Color(1f, 0f, 0f, 0f), new Color(1f, 0f, 0f, 1f), 3f);
	}
}
