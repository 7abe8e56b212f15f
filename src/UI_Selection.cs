using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highlights one button among all child buttons and recolors their labels.
/// </summary>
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
		// colorText carries over from one button to the next. After the selected button it holds
		// darkColor, so a following DeleteButton, whose colors are never touched, takes that text
		// color too.
		foreach (Button button2 in this.getButtons)
		{
			if (button2 == button)
			{
				ColorBlock colors = default(ColorBlock);
				colors = button2.colors;
				colors.normalColor = GUIManager.selectedCOLOR;
				colors.highlightedColor = colors.normalColor;
				button2.colors = colors;
				colorText = this.darkColor;
			}
			else if (button2.gameObject.name != "DeleteButton")
			{
				Debug.Log("TO WHITE! " + button2.gameObject.name);
				ColorBlock colors2 = default(ColorBlock);
				colors2 = button2.colors;
				colors2.normalColor = Color.white;
				colors2.highlightedColor = colors2.normalColor;
				button2.colors = colors2;
				// With a null button (the reset case), every label keeps the color passed in,
				// which the reset methods set to darkColor.
				if (button != null)
				{
					colorText = this.defaultColor;
				}
			}
			foreach (Text text in this.getTexts(button2))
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
			// Re-queried on every call, so buttons added or removed at runtime are included.
			return base.GetComponentsInChildren<Button>();
		}
	}

	private Text[] getTexts(Button button)
	{
		return button.GetComponentsInChildren<Text>();
	}
}
