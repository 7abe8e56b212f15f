/*
 * Applies a floor, wall or sofa material picked by objName when this button is toggled on, and
 * restyles the button when it is selected. SetFunction is the entry point: it uses SendMessage
 * with the name in funtionName, so the private loaders are reached only by that string. The floor
 * and wall loaders look objName up in CustomizableRoomLogic's lists, while the sofa loader looks
 * it up in CoveringManagement. Selected is separate: it swaps the button's normal color and shows
 * or hides the linked objects.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonBehaviorOnClick : MonoBehaviour {

	public string objName;
	/// <summary>
	/// Must hold the name of a method on this GameObject, such as LoadFloorTexture; with
	/// DontRequireReceiver, an empty or unmatched name quietly does nothing.
	/// </summary>
	public string funtionName=string.Empty;

	public bool isActive = false;

	public Button myButton;
	public GameObject[] toActiveOnSelected;
	public Image mySprite;

	public GameObject parent;

	/// <summary>
	/// These two keys choose the CoveringManagement category and subcategory searched by
	/// LoadSofaTexture; the floor and wall loaders ignore them.
	/// </summary>
	public string mainCategory="0";
	public string secondCategory="0";

	internal Color normalColor = Color.white;
	public Color selectedColor = Color.white;

	public void CreateTemplate(){

		CustomizableRoomLogic.Instance.CreateTemplate (objName);
	}

	public void SetFunction(bool _st){
		if (_st) {
			// SendMessage also reaches private methods and calls the named method on every
			// component of this GameObject.
			SendMessage (funtionName, SendMessageOptions.DontRequireReceiver);
		}
	}


	void LoadFloorTexture(){
		bool found = false;
		foreach (CustomizableRoomLogic.MaterialWithThumb element in CustomizableRoomLogic.Instance.floorMaterials) {
			if (element._name == objName) {
				CustomizableRoomLogic.Instance.myRoomTemplate.ApplyFloorMaterial(element.LoadMaterial());
				found = true;
				break;
			}
		}

		// fwcolors is searched only when objName is not in floorMaterials, so when both lists have
		// the name, the floorMaterials entry wins.
		if (!found) {
			foreach (CustomizableRoomLogic.MaterialWithThumb element in CustomizableRoomLogic.Instance.fwcolors) {
				if (element._name == objName) {
					CustomizableRoomLogic.Instance.myRoomTemplate.ApplyFloorMaterial(element.LoadMaterial());
					found = true;
					break;
				}
			}
		}
	}

	void LoadWallTexture(){
		bool found = false;
		foreach (CustomizableRoomLogic.MaterialWithThumb element in CustomizableRoomLogic.Instance.wallMaterials) {
			if (element._name == objName) {
				CustomizableRoomLogic.Instance.myRoomTemplate.ApplyWallMaterial(element.LoadMaterial());
				found = true;
				break;
			}
		}

		if (!found) {
			foreach (CustomizableRoomLogic.MaterialWithThumb element in CustomizableRoomLogic.Instance.fwcolors) {
				if (element._name == objName) {
					CustomizableRoomLogic.Instance.myRoomTemplate.ApplyWallMaterial(element.LoadMaterial());
					found = true;
					break;
				}
			}
		}
	}

	void LoadSofaTexture(){
		foreach (GammaRivestimenti element in CoveringManagement.Instance.rivestimentiMain [mainCategory].sottoCategoriaRivestimenti [secondCategory].allRivestimenti) 
		{
			if (element._name == objName) {
				ObjectModify.Instance.ApplyNewMaterial(element.myMaterial, null,objName);

				ChangedParts changed = new ChangedParts();
				changed.meshes = ObjectModify.Instance.toCover.allRenderer;
				changed.main_category = mainCategory;
				changed.second_name = secondCategory;
				changed.third_material = objName;

				// With secondCategory "0" and objName "Red" this becomes "0 Red".
				ObjectModify.Instance.toCover.material_name = secondCategory + " " + objName;

				// The record is keyed by the renderer collection, so reapplying a material to the
				// same meshes replaces the earlier record instead of adding a second one.
				if(CoveringManagement.Instance.allChangedParts.ContainsKey(changed.meshes))
				{
					CoveringManagement.Instance.allChangedParts[changed.meshes] = changed;
				} else {
					CoveringManagement.Instance.allChangedParts.Add(changed.meshes, changed);
				}

				break;
			}
		}
	}

	public void Selected(bool status){
		// Copies the button's current colors so that only normalColor differs between the two
		// states.
		ColorBlock cb = new ColorBlock ();
		cb.colorMultiplier = myButton.colors.colorMultiplier;
		cb.disabledColor = myButton.colors.disabledColor;
		cb.fadeDuration = myButton.colors.fadeDuration;
		cb.highlightedColor = myButton.colors.highlightedColor;
		cb.pressedColor = myButton.colors.pressedColor;

		if (status) {
			cb.normalColor = selectedColor;
			myButton.colors=cb;
			if(mySprite!=null){
				mySprite.color=selectedColor;
			}

		} else {
			cb.normalColor = normalColor;
			myButton.colors=cb;
			if(mySprite!=null){
				// Deselecting resets the sprite to white, not to normalColor.
				mySprite.color=Color.white;
			}
		}


		foreach (GameObject obj in toActiveOnSelected) {
			obj.SetActive(status);
		}
	}


}
