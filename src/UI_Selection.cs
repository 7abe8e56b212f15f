/*
 * Marks one button among all child buttons. The chosen button gets the selected color and dark
 * text, and the others turn white with default text. Passing null, as both reset methods do,
 * clears the selection and makes every text dark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Selection : MonoBehaviour
{
	internal Color defaultColor = new Color(0.25f, 0.25f, 0.25f);
	internal Color darkColor = new Color(0.02f, 0.02f, 0.02f);

	public void SelectButton(Button button)
	{
		this.SelectButton(button, this.defaultColor);
	}

	public void SelectButton(Button button, Color colorText)
	{
		Debug.Log("SelectButton");
		if (button != null)
		{
			Debug.Log("SELECTED: " + button.gameObject.name);
		}
		else
		{
			Debug.Log("SELECTED IS NULL");
		}
		// Child buttons are looked up again on each call, so buttons added later are included.
		foreach (Button child in this.getButtons)
		{
			if (child == button)
			{
				ColorBlock colors = child.colors;
				colors.normalColor = GUIManager.selectedCOLOR;
				colors.highlightedColor = colors.normalColor;
				child.colors = colors;
				colorText = this.darkColor;
			}
			else if (child.gameObject.name != "DeleteButton")
			{
				Debug.Log("TO WHITE! " + child.gameObject.name);
				ColorBlock colors = child.colors;
				colors.normalColor = Color.white;
				colors.highlightedColor = colors.normalColor;
				child.colors = colors;
				if (button != null)
				{
					colorText = this.defaultColor;
				}
			}
			// colorText carries over between iterations, so a DeleteButton's texts take whatever
			// the button before it set. With a null button, every text keeps the color that was
			// passed in.
			foreach (Text text in this.getTexts(child))
			{
				text.color = colorText;
			}
		}
	}

	public void ResetButtonsStatus()
	{
		Debug.Log("ResetButtonsStatus");
		this.SelectButton(null, this.darkColor);
	}

	public void ResetButtonsStatusButton()
	{
		Debug.Log("ResetButtonsStatusButton");
		this.SelectButton(null, this.darkColor);
	}

	private Button[] getButtons
	{
		get
		{
			return base.GetComponentsInChildren<Button>();
		}
	}

	private Text[] getTexts(Button button)
	{
		return button.GetComponentsInChildren<Text>();
	}
}
