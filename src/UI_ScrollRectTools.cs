/*
 * Each time the object is enabled, snaps the assigned ScrollRect to its start: the left end if it
 * scrolls horizontally, otherwise the top.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_ScrollRectTools : MonoBehaviour {

	public ScrollRect scrollRect;
	// Use this for initialization
	void OnEnable () {
		if (scrollRect != null) {
			if (scrollRect.horizontal) {
				scrollRect.normalizedPosition = Vector2.zero;
				scrollRect.horizontalNormalizedPosition = 0;
				Debug.Log ("RESET H SCROLL");
			} else {
				scrollRect.normalizedPosition = Vector2.one;
				scrollRect.verticalNormalizedPosition = 1;
				Debug.Log ("RESET SCROLL");
			}
		}

	}
}
