/*
 * Drives one covering choice in the info bar's list. A toggle callback selects this button, hands
 * its covering data to GUIManager and ObjectModify, and deselects every other button that InfoBar
 * has registered. Selection is shown by swapping the button's normal color and switching the
 * listed objects on or off. The button's original color is captured at Start so it can be
 * restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoveringButton : MonoBehaviour
{
    internal bool isActive;
    internal bool isClicked;
    internal Color normalColor = Color.white;
    public Text coveringName;
    public CoveringOBJ myCoveringOBJ;
    public Button myButton;

    public Color selectedColor = Color.white;
    public GameObject[] toActiveOnSelected; 

    void Start()
    {
        // Cached so that Selected(false) can restore the color the button had in the editor.
        normalColor = myButton.colors.normalColor;
    }

    public void SetToCovering(bool isOn)
    {
        // Ignores the toggle turning off, and repeat clicks on a button that is already selected.
        if (!isOn || isClicked)
        { 
            return;
        }

        GUIManager.Instance.SetLastMaterial(myCoveringOBJ.material_name, 
                                            myCoveringOBJ.isAccessories, 
                                            myCoveringOBJ.availableMaterials, 
                                            myCoveringOBJ.allRenderer, 
                                            myCoveringOBJ.usableMaterials);

        GUIManager.Instance.ToggleFloorWall(coveringName.text);

        if (!isActive){
            Selected(true);
            ObjectModify.Instance.toCover = myCoveringOBJ;

            // InfoBar.CreateCoveringList rebuilds this list, so it holds only the buttons
            // currently shown.
            foreach (CoveringButton b in GUIManager.Instance.myInfoBar.allCoveringButton) {
                if (b != this)
                    b.Selected(false);    
            }
        }
        else{
            Selected(false);
        }
    }

    public void Selected(bool status) {
        isClicked = status;
        isActive = status;

        ColorBlock _cb = new ColorBlock();
        _cb.colorMultiplier = myButton.colors.colorMultiplier;
        _cb.disabledColor = myButton.colors.disabledColor;
        _cb.fadeDuration = myButton.colors.fadeDuration;
        _cb.highlightedColor = myButton.colors.highlightedColor;
        _cb.pressedColor = myButton.colors.pressedColor;
        if (status){
            _cb.normalColor = selectedColor;
            myButton.colors = _cb;
        }
        else{
            _cb.normalColor = normalColor;
            myButton.colors = _cb;
        }

        foreach (GameObject g in toActiveOnSelected) {
            g.SetActive(status);
        }
    }
}
