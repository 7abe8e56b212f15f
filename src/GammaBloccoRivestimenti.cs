/*
 * Serializable description of one coverable block: its mesh names, material choices and defaults;
 * LoadAssets copies it into a CoveringOBJ.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class GammaBloccoRivestimenti
{
    public bool isAccessories;   

    public string[] availableMaterials;

    public bool oneMaterial;     //SE TUTTI GLI OGGETTI HANNO LO STESSO MATERIALE (unione di mesh)

    public List<string> allBlockMesh = new List<string>();

    public string material_name = "null";

    public string default_mat_category = "null";    

    /// <summary>
    /// The text null marks no default, and LoadAssets skips thumbnail loading for it.
    /// </summary>
    public string default_mat_name = "null";

    public Dictionary<string, List<string>> usableMaterials = new Dictionary<string, List<string>>();

    public bool light = true;
}
