/*
 * Runs a single progress dialog through static members. Awake copies its texts and panel into
 * static fields. Open shows the dialog with a title, message and answer and clears isdone. Callers
 * then report progress through SetStep and the step text through SetProgressStep. When progress
 * reaches 1, Done sends OnProgressDialogDone to the receiver and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ProgressDialog : MonoBehaviour
{
	public Text title;
	public Text message;
	public Text message_progress;
	public GameObject mainObject;
	public static GameObject dialog_object;
	public Scrollbar progressBar;
	public static GameObject receiver;
	public static string answer;
	public static Text dialog_title;
	public static Text dialog_message;
	public static Text dialog_message_progress;
	public static bool isopen;
	public static bool isdone;
	public static float progress;
	public static UI_ProgressDialog Dialog;

	private void Awake()
	{
		UI_ProgressDialog.Dialog = this;
		// Open, Close and SetProgressStep use these static copies, so they work only after Awake
		// has run on an instance.
		UI_ProgressDialog.dialog_object = this.mainObject;
		UI_ProgressDialog.dialog_message = this.message;
		UI_ProgressDialog.dialog_title = this.title;
		UI_ProgressDialog.dialog_message_progress = this.message_progress;
		UI_ProgressDialog.isopen = false;
	}

	public void Close()
	{
		UI_ProgressDialog.dialog_object.SetActive(false);
		UI_ProgressDialog.isopen = false;
	}

	public static void Open(string title, string message, string dialog_answer, GameObject receiver_object)
	{
		UI_ProgressDialog.dialog_title.text = title;
		UI_ProgressDialog.dialog_message.text = message;
		UI_ProgressDialog.receiver = receiver_object;
		UI_ProgressDialog.answer = dialog_answer;
		UI_ProgressDialog.dialog_object.SetActive(true);
		UI_ProgressDialog.isopen = true;
		// Clearing isdone lets SetStep act again after an earlier run has finished.
		UI_ProgressDialog.isdone = false;
	}

	/// <summary>
	/// With no receiver no message is sent; the dialog still closes.
	/// </summary>
	public static void Done()
	{
		if (UI_ProgressDialog.receiver != null)
		{
			UI_ProgressDialog.receiver.SendMessage("OnProgressDialogDone", UI_ProgressDialog.answer, SendMessageOptions.DontRequireReceiver);
		}
		UI_ProgressDialog.isdone = true;
		UI_ProgressDialog.Dialog.Close();
	}

	public static void SetProgressStep(string messageText)
	{
		UI_ProgressDialog.dialog_message_progress.text = messageText;
	}

	/// <summary>
	/// Progress is expected from 0 to 1, the range of Scrollbar.size. Reaching 1 triggers Done.
	/// Once Done has run, later calls are ignored until the next Open.
	/// </summary>
	public static void SetStep(float step)
	{
		if (!UI_ProgressDialog.isdone)
		{
			UI_ProgressDialog.progress = step;
			// For example, a step of 0.4 sets the scrollbar handle to 40 percent of the bar.
			UI_ProgressDialog.Dialog.progressBar.size = step;
			if (UI_ProgressDialog.progress >= 1f)
			{
				UI_ProgressDialog.Done();
			}
		}
	}
}
