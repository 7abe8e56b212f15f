/*
 * Runs a single confirm/cancel dialog through static members. Awake stores the instance in Dialog.
 * Open fills in the texts, remembers a receiver object and an answer string, and shows the panel
 * and the optional backdrop. Confirm and Cancel send OnDialogConfirm or OnDialogCancel with that
 * answer to the receiver, and then Close hides everything. Open works only after Awake has run on
 * an instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Dialog : MonoBehaviour
{
	private const string defaultOK = "OK";
	private const string defaultNO = "CANCEL";
	public Text title;
	public Text message;
	public Text okText;
	public Text cancelText;
	public GameObject mainObject;
	public GameObject okButton;
	public GameObject cancelButton;
	public GameObject transparency;
	/// <summary>
	/// These fields are static, so only one request is pending at a time; a second Open before
	/// Confirm or Cancel replaces the first one's receiver and answer.
	/// </summary>
	protected static GameObject receiver;
	protected static string answer;
	public static bool isopen;
	public static UI_Dialog Dialog;

	private void Awake()
	{
		UI_Dialog.Dialog = this;
		UI_Dialog.isopen = false;
	}

	public void Close()
	{
		UI_Dialog.Dialog.mainObject.SetActive(false);
		UI_Dialog.isopen = false;
		if (UI_Dialog.Dialog.transparency != null)
		{
			UI_Dialog.Dialog.transparency.SetActive(false);
		}
	}

	public static void Open(string title, string message, string dialog_answer, GameObject receiver_object)
	{
		UI_Dialog.Dialog.cancelText.text = "CANCEL";
		UI_Dialog.Dialog.okText.text = "OK";
		UI_Dialog.Dialog.title.text = title;
		UI_Dialog.Dialog.message.text = message;
		UI_Dialog.receiver = receiver_object;
		UI_Dialog.answer = dialog_answer;
		UI_Dialog.Dialog.mainObject.SetActive(true);
		if (UI_Dialog.Dialog.transparency != null)
		{
			UI_Dialog.Dialog.transparency.SetActive(true);
		}
		UI_Dialog.isopen = true;
	}

	/// <summary>
	/// Works like the first overload but also shows or hides the cancel button; the four-argument
	/// form leaves that button as the last call set it.
	/// </summary>
	public static void Open(string title, string message, string dialog_answer, GameObject receiver_object, bool cancelbutton)
	{
		UI_Dialog.Dialog.cancelText.text = "CANCEL";
		UI_Dialog.Dialog.okText.text = "OK";
		UI_Dialog.Dialog.title.text = title;
		UI_Dialog.Dialog.message.text = message;
		UI_Dialog.receiver = receiver_object;
		UI_Dialog.answer = dialog_answer;
		UI_Dialog.Dialog.mainObject.SetActive(true);
		UI_Dialog.Dialog.cancelButton.SetActive(cancelbutton);
		if (UI_Dialog.Dialog.transparency != null)
		{
			UI_Dialog.Dialog.transparency.SetActive(true);
		}
		UI_Dialog.isopen = true;
	}

	/// <summary>
	/// Like the overload above, but the button captions come from the caller instead of the OK and
	/// CANCEL defaults.
	/// </summary>
	public static void Open(string title, string message, string dialog_answer, GameObject receiver_object, bool cancelbutton, string cancelButton, string okButton)
	{
		UI_Dialog.Dialog.cancelText.text = cancelButton;
		UI_Dialog.Dialog.okText.text = okButton;
		UI_Dialog.Dialog.title.text = title;
		UI_Dialog.Dialog.message.text = message;
		UI_Dialog.receiver = receiver_object;
		UI_Dialog.answer = dialog_answer;
		UI_Dialog.Dialog.mainObject.SetActive(true);
		UI_Dialog.Dialog.cancelButton.SetActive(cancelbutton);
		if (UI_Dialog.Dialog.transparency != null)
		{
			UI_Dialog.Dialog.transparency.SetActive(true);
		}
		UI_Dialog.isopen = true;
	}

	public void Confirm()
	{
		if (UI_Dialog.receiver != null)
		{
			// DontRequireReceiver means nothing fails if no component on the receiver has the
			// method; the answer string is passed as its argument.
			UI_Dialog.receiver.SendMessage("OnDialogConfirm", UI_Dialog.answer, SendMessageOptions.DontRequireReceiver);
		}
		this.Close();
	}

	public void Cancel()
	{
		if (UI_Dialog.receiver != null)
		{
			UI_Dialog.receiver.SendMessage("OnDialogCancel", UI_Dialog.answer, SendMessageOptions.DontRequireReceiver);
		}
		this.Close();
	}
}
