/*
 * Entry for an object placed in the scene: clicking selects it in ObjectModify and passes it to
 * receiver, and the delete buttons open a confirmation dialog whose answer OnDialogConfirm
 * handles.
 */
using UnityEngine;

public class UI_ContentItemSelectable : UI_ContentItem 
{
    public GameObject sceneObject;
    public GameObject receiver;
    public string functionName;

    public void SendObjectTo()
    {
        ObjectModify.Instance.lastSelected = sceneObject.GetComponent<SelectableObject>();
        if (receiver != null)
        {
            receiver.SendMessage(functionName, sceneObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DeleteCurrent()
    {
        // GetComponentInParent checks this object first, so it returns this entry when it carries
        // the component.
        UI_ContentItemSelectable myItem = GetComponentInParent<UI_ContentItemSelectable>();
        UI_Dialog.Open("REMOVE PRODUCT", "Do you want to remove " + myItem.content_text.text + " - " + myItem.content_detail.text + " from scene?", "CONTINUE", gameObject, true, "CANCEL", "OK");
    }
    public void DeleteCurrentAndCreate()
    {
        UI_ContentItemSelectable myItem = GetComponentInParent<UI_ContentItemSelectable>();
        UI_Dialog.Open("REMOVE PRODUCT", "Do you want to remove " + myItem.content_text.text + " - " + myItem.content_detail.text + " from scene?", "CONTINUEANDCREATE", gameObject, true, "CANCEL", "OK");
    }

    public void OnDialogConfirm(string answer)
    {
        Debug.Log("DeleteCurrent ANSWER: " + answer);
        // Any answer other than CONTINUEANDCREATE deletes the object, destroys this entry after
        // 0.01 s and shows the multi-plane view; CONTINUEANDCREATE deletes it and starts
        // CameraSetup's cube-creation coroutine instead. Both set lastSelected before calling
        // Delete.
        if (answer != "CONTINUEANDCREATE")
        {
            ObjectModify.Instance.lastSelected = sceneObject.GetComponent<SelectableObject>();
            ObjectModify.Instance.Delete();
            Destroy(gameObject, 0.01f);

            CameraSetup.Instance.ShowMultyPlane();
        }
        else if (answer == "CONTINUEANDCREATE")
        {
            Debug.Log("CONTINUEANDCREATE!");
            ObjectModify.Instance.lastSelected = sceneObject.GetComponent<SelectableObject>();
            ObjectModify.Instance.Delete();

            StartCoroutine(CameraSetup.Instance.CreateSimpleCubeWithSizeViaTEMP());
            Destroy(gameObject,0.01f);
        }
    }
}
