/*
 * Shows one shared dialog and routes its OK button to a chosen object. ShowModal fills the title,
 * text and button labels, stores a receiver object and a method name, and activates the panel;
 * OkProcedure sends that method name to the receiver and hides the panel. ResetGUI and SavePicture
 * are preset ShowModal calls, reached through the Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModalHandler : MonoBehaviour
{
    public static ModalHandler Instance;

    const string cameraRoll = "Gallery";
    public GameObject modal;
    public Text modalDescription;
    public Text modelTittle;
    public Text cancellButton;
    public Text okButton;

    public GameObject reciver;
    public string okFunction = string.Empty;


    private void Awake()
    {
        Instance = this;
    }


    public void ShowModal(string title, string description, string cancel, string ok, string _okFunction, GameObject _reciver)
    {
        modelTittle.text = title;
        modalDescription.text = description;
        cancellButton.text = cancel;
        okButton.text = ok;
        okFunction = _okFunction;
        reciver = _reciver;
        modal.SetActive(true);
    }

    public void HideModal()
    {
        modal.SetActive(false);
    }

    public void OkProcedure()
    {
        // SendMessage calls the named method on the receiver's components, and DontRequireReceiver
        // keeps a missing method from logging an error; ShowModal must have stored a receiver
        // before this runs.
        reciver.SendMessage(okFunction, SendMessageOptions.DontRequireReceiver);
        HideModal();
    }

    public void ResetGUI()
    {
        string description = "Return to the main page? You'll lose the scene made.";
        ShowModal("Warning", description, "CANCEL", "OK", "GoToHome", RoomCube.Instance.gameObject);
    }

    public void SavePicture()
    {
        string description = "Save picture to Gallery?";
        ShowModal("Save Picture", description, "CANCEL", "SAVE", "SaveCameraRoll", ShareLogic.Instance.gameObject);
    }
}
