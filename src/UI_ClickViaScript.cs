using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets code press this object's button as a user would.
/// </summary>
public class UI_ClickViaScript : MonoBehaviour
{
    public void ClickViaScript()
    {
        GetComponent<Button>().onClick.Invoke();
    }
}
