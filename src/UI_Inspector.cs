using UnityEngine;

/// <summary>
/// The scene list: one row for each piece placed, under GUIManager.mainGUISelection.
/// </summary>
public class UI_Inspector : MonoBehaviour
{
    public static UI_Inspector instance;

    // The row template, a child of the list; its button calls SendObjectTo, which sends
    // SelectFromList with the piece to this object.
    public UI_ContentItemSelectable rowTemplate;

    void Awake()
    {
        instance = this;
    }

    public void AddNewItem(SelectableObject so)
    {
        UI_ContentItemSelectable row = Instantiate(rowTemplate);
        row.transform.SetParent(GUIManager.Instance.mainGUISelection.transform);
        row.transform.localScale = Vector3.one;
        row.name = "ROW_" + so.furniture.myVersione._name;
        row.sceneObject = so.gameObject;
        row.receiver = gameObject;
        row.functionName = "SelectFromList";
        row.content_text.text = so.furniture.myVersione._name.ToUpper();
        row.content_detail.text = so.furniture.myVersione.descrizioneAlto;
        row.key = so.assetPath;
        row.gameObject.SetActive(true);
    }

    /// <summary>
    /// A row's button selects its piece, as a tap on the piece does, unless it is selected already.
    /// </summary>
    void SelectFromList(GameObject piece)
    {
        if (ObjectModify.Instance.selected == piece)
        {
            return;
        }
        ObjectModify.Instance.DisableSelection();
        ObjectModify.Instance.selected = piece;
        ObjectModify.Instance.ReplaceWithSelectShader();
        ObjectModify.Instance.buttonInfo.gameObject.SetActive(true);
    }
}
