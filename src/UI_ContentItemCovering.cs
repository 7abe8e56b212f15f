/*
 * On click, makes its CoveringOBJ the target of ObjectModify, then rebuilds the covering list from
 * that covering's material name, accessories flag, materials and renderers.
 */
using UnityEngine;

public class UI_ContentItemCovering : UI_ContentItem 
{
    public CoveringOBJ coverings;


    public void DoClick()
    {
        Debug.Log("SetToCovering: " + coverings.material_name);

        ObjectModify.Instance.toCover = coverings;
        CoveringManagement.Instance.CreateCoveringList(coverings.material_name, string.Empty, coverings.isAccessories, coverings.availableMaterials, coverings.allRenderer, coverings.usableMaterials);

    }
}
