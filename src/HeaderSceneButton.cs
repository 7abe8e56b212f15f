/*
 * Fades header buttons with iTween: a value tweened linearly between 1 and 0 over fadeAnimation
 * seconds sets the alpha of each button's normal color. Hiding deactivates GO_buttons when the
 * tween completes; showing reactivates them as it starts. While a RoomTemplate with orbit set
 * exists, objects whose name contains "save" stay inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HeaderSceneButton : MonoBehaviour {
    public static HeaderSceneButton Instance;
    public GameObject[] GO_buttons;
    public Button[] UI_buttons;
    public float fadeAnimation = 0.7f;

    void Awake() {
        Instance = this;
    }

    public void HideButtons() {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", fadeAnimation, "easetype", iTween.EaseType.linear, "onupdate", "HideButtonsValue", "oncomplete", "SetButtonsDisable"));
    }
    public void ShowButtons() {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", fadeAnimation, "easetype", iTween.EaseType.linear, "onupdate", "HideButtonsValue", "onstart", "SetButtonsEnable"));
    }
    /// <summary>
    /// Called by name on each tween update; only normalColor's alpha changes, so the highlighted
    /// and pressed colors keep full alpha.
    /// </summary>
    private void HideButtonsValue(float f) {
        foreach (Button item in UI_buttons) {
            ColorBlock cb = item.colors;
            cb.normalColor = new Color(cb.normalColor.r, cb.normalColor.g, cb.normalColor.b, f);
            item.colors = cb;
        }
    }
    public void SetButtonsDisable() {
        foreach (GameObject item in GO_buttons) {
            item.SetActive(false);
        }
    }

    public void SetButtonsEnable() {
        bool canShowAll = true;
        RoomTemplate roomTemplate = FindObjectOfType(typeof(RoomTemplate)) as RoomTemplate;
        if (roomTemplate != null && roomTemplate.orbit) {
            canShowAll = false;
        }
        foreach (GameObject item in GO_buttons) {
            if (canShowAll) {
                item.SetActive(true);
            } else {
                if (!item.name.ToLower().Contains("save")) {
                    item.SetActive(true);
                }
            }
        }
    }
}
