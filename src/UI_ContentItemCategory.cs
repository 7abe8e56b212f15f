/*
 * On click, asks CoveringManagement to build the covering list from ldIndexString and ldIndex.
 */
using UnityEngine;

public class UI_ContentItemCategory : UI_ContentItem {

    public string ldIndex = "0";
    public string ldIndexString = string.Empty;

    public void DoClick()
    {
        CoveringManagement.Instance.CreateCoveringList(ldIndexString, ldIndex);
    }
}
