/*
 * Forwards the item's key to the method functionName on receiver through SendMessage; without a
 * receiver nothing happens, and a missing method is ignored.
 */
using UnityEngine;

public class UI_ContentItemBehaviour : UI_ContentItem 
{
    public GameObject receiver;
    public string functionName;

    public void SendMessageTo()
    {
        if(receiver != null)
        {
            Debug.Log("Send " + functionName + "(" + key + ") To " + receiver.name);
            receiver.SendMessage(functionName, key, SendMessageOptions.DontRequireReceiver);
        }
    }
}
