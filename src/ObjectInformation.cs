/*
 * Holds the object an information view shows: ShowINFO copies ObjectModify.Instance.lastSelected
 * once and sets _active, and later calls are ignored until Close clears both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectInformation : MonoBehaviour
{
    public static ObjectInformation Instance;
    internal SelectableObject selected;
    Rect rightStrip;
    internal bool _active = false;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Integer division: a width of 1000 gives a strip at x 834 that is 166 wide.
        rightStrip = new Rect(Screen.width - (Screen.width / 6), 0, Screen.width / 6, Screen.height);
    }

    public void ShowINFO()
    {
        if (_active)
        {
            return;
        }
        _active = true;
        selected = ObjectModify.Instance.lastSelected;      
    }

    public void Close()
    {
        _active = false;
        selected = null;
    }


}
