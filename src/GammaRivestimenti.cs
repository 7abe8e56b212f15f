/*
 * Serializable catalogue of coverings: a category maps names to subcategories, each listing
 * coverings that name a thumbnail file and a material resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GammaRivestimenti {
    public string _name = string.Empty;
    public string thumbName = string.Empty;
    public Sprite thumb;
    public string resourcesName = string.Empty;

    public Material myMaterial
    {
        get
        {
            // Loads from Resources on every access and returns null when no material of that name
            // exists.
            return Resources.Load("Materials/" + resourcesName, typeof(Material)) as Material;
        }
    }

    public void LoadThumb()
    {
        // LoadImage resizes the texture to match the PNG, so 128x128 is only a starting size;
        // ReadAllBytes throws if the file is missing.
        Texture2D tex = new Texture2D(128, 128);
        tex.LoadImage(File.ReadAllBytes(StaticData.dataPATH + "thumb/" + thumbName + ".png"));
        Rect r = new Rect(0, 0, tex.width, tex.height);
        // Pivot is the rect centre, normalized.
        thumb = Sprite.Create(tex, r, new Vector2(0.5f, 0.5f));
    }
}

[Serializable]
public class GammaSottocategoriaRivestimenti
{
    public string _name;
    public string thumbName;
    public Sprite thumb;
    public List<GammaRivestimenti> allRivestimenti = new List<GammaRivestimenti>();
}

[Serializable]
public class GammaTipologiaRivestimenti
{
    public string _name;
    public Dictionary<string, GammaSottocategoriaRivestimenti> sottoCategoriaRivestimenti = new Dictionary<string, GammaSottocategoriaRivestimenti>();
}
