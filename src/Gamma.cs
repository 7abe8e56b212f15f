/*
 * Serializable catalogue tree: a list holds types, types hold models, and models hold versions,
 * with a thumbnail at type and model level. Models load their own thumbnail from a ModelloThumb
 * resource named by thumbName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class GammaListino
{
    public string _name = "ListName";
    public int isActive = 1;
    public Dictionary<string, GammaType> types = new Dictionary<string, GammaType>();
}

[Serializable]
public class GammaType
{
    public string _name = "ListName";
    public Texture2D thumb = null;
    public string thumbName;
    public Dictionary<string, GammaModello> models = new Dictionary<string, GammaModello>();
}

[Serializable]
public class GammaModello
{
    public string _name = "Nome Modelli";
    public string thumbName = "thumbName";
    public Sprite thumb;
    public List<GammaVersione> versions = new List<GammaVersione>();

    public void LoadThumb()
    {
        // thumb stays null when no sprite with that name exists.
        thumb = Resources.Load("ModelloThumb/" + thumbName, typeof(Sprite)) as Sprite;
    }
}
