/*
 * A grid button whose handlers ignore a false status, mark this item selected and deselect every
 * other item of the same level. The levels are read from GestioneListiniModelloVersione's button
 * arrays or CoveringManagement's list. Selection shows as a tint of this object's Image and the
 * active state of toActiveOnSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GridOBJ : MonoBehaviour {
    [Header("Brand Text")]
    public Text textLabelMain;
    [Header("Brand Thumb")]
    public RawImage mainThumb;
    [Header("SelectorToggle")]
    public Toggle mainToggle;
    internal int ldIndexMain;
    [Header("Object Informations")]
    public GammaVersione myV;
    public Button myButton;
    [Header("Object To show if selected")]
    public GameObject[] toActiveOnSelected;
    [Header("Names")]
    //Sostituisce nome utile x risorse
    internal string resourcesName = string.Empty;
    public string[] availables;
    internal string ldIndex = "0";
    internal string ldIndexString = string.Empty;
    [Header("Color")]
    public Color normalColor = Color.white;
    public Color selectedColor = Color.white;

    /// <summary>
    /// Builds the covering list from ldIndexString and ldIndex before selecting, so the list
    /// reflects this item.
    /// </summary>
    public void CreateMainRivestimenti(bool status) {
        Debug.Log("CreateMainRivestimenti: ");
        if (!status) return;
        CoveringManagement.Instance.CreateCoveringList(ldIndexString, ldIndex);
        Selected(true);
        foreach (GridOBJ item in CoveringManagement.Instance.allSecondCatCreated) {
            if (item != this) {
                item.Selected(false);
            }
        }
    }

    /// <summary>
    /// Throws if allListiniButton is still null, which is the case before CreateListFromJSON has
    /// finished.
    /// </summary>
    public void LoadModelli(bool status) {
        if (!status) return;
        Selected(true);
        foreach (GridOBJ item in GestioneListiniModelloVersione.Instance.allListiniButton) {
            if (item != this) {
                item.Selected(false);
            }
        }

    }

    public void CreateModelliOnGrid(bool status) {
        if (!status) return;
        Selected(true);
        foreach (GridOBJ item in GestioneListiniModelloVersione.Instance.allTipologieButton) {
            if (item != this) {
                item.Selected(false);
            }
        }
    }

    public void LoadVersioni(bool status) {
        if (!status) return;
        Selected(true);
        foreach (GridOBJ item in GestioneListiniModelloVersione.Instance.allModelliButton) {
            if (item != this) {
                item.Selected(false);
            }
        }
    }

    /// <summary>
    /// Skipped while CameraSetup is already building; resourcesName is passed as the resource path.
    /// </summary>
    public void InstantiateFurniture() {
        if (CameraSetup.Instance.inCreation) return;
        
        StartCoroutine(CameraSetup.Instance.CreateSimpleCubeWithSize(resourcesName, myV));
    }
    /// <summary>
    /// Only the Image color and the toActiveOnSelected objects change; the ColorBlock built here
    /// isn't assigned back to myButton.
    /// </summary>
    public void Selected(bool status) {
        ColorBlock cb = new ColorBlock();

        cb.colorMultiplier = myButton.colors.colorMultiplier;
        cb.disabledColor = myButton.colors.disabledColor;
        cb.fadeDuration = myButton.colors.fadeDuration;
        cb.highlightedColor = myButton.colors.highlightedColor;
        cb.pressedColor = myButton.colors.pressedColor;
        Image mySprite = GetComponent<Image>();
        if (status) {
            mySprite.color = selectedColor;
        } else {
            mySprite.color = normalColor;
        }
        foreach (GameObject item in toActiveOnSelected) {
            item.SetActive(status);
        }
    }
}
