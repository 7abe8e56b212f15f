/*
 * Acts as one step in a chain of UI screens: moving on hides this step's object and activates the
 * next, previous or alternative one. On start, a step can open the confirm dialog or the progress
 * dialog with dialogObject as receiver. The message handlers act only when the answer is "next":
 * confirming or finishing goes to the next step, and cancelling goes to the alternative one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Step : MonoBehaviour
{
	public UI_Step previousStep;
	public UI_Step nextStep;
	public UI_Step alternativeStep;
	public bool opendialog;
	public bool openprogress;
	public string dialogTitle;
	public string dialogMessage;
	public GameObject dialogObject;
	public string dialogAnswer;
	public bool nextOnClick;

	private void Start()
	{
		if (this.opendialog)
		{
			UI_Dialog.Open(this.dialogTitle, this.dialogMessage, this.dialogAnswer, this.dialogObject);
		}
		if (this.openprogress)
		{
			UI_ProgressDialog.Open(this.dialogTitle, this.dialogMessage, this.dialogAnswer, this.dialogObject);
		}
	}

	public void OnDialogConfirm()
	{
		if (this.dialogAnswer == "next")
		{
			this.Next();
		}
	}

	public void OnProgressDialogDone()
	{
		if (this.dialogAnswer == "next")
		{
			this.Next();
		}
	}

	public void OnDialogCancel()
	{
		if (this.dialogAnswer == "next")
		{
			this.Alternative();
		}
	}

	public void Alternative()
	{
		base.gameObject.SetActive(false);
		this.alternativeStep.gameObject.SetActive(true);
	}

	public void Next()
	{
		base.gameObject.SetActive(false);
		this.nextStep.gameObject.SetActive(true);
	}

	public void Previous()
	{
		base.gameObject.SetActive(false);
		this.previousStep.gameObject.SetActive(true);
	}

	private void Update()
	{
		// With nextOnClick set, releasing the left mouse button anywhere moves to the next step.
		if (this.nextOnClick && Input.GetMouseButtonUp(0))
		{
			this.Next();
		}
	}
}
