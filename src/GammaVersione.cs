/*
 * Serializable record for one version of a piece: display texts, asset and thumbnail names,
 * position and rotation arrays, and the blocks to cover. LoadThumb fills thumb from Resources
 * under VersioneThumb, and leaves it null when nothing there loads as a texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class GammaVersione
{

    public string _name = "Nome Versioni";
    public string assetName = "Nome Versioni"; // assetName

    public Texture thumb; // thumb
    public string thumbName = "thumbName";

    public string descrizioneAlto = string.Empty;
    public string descrizioneBasso = string.Empty;
    public string link = "www.google.it";

    public string nameRisource = "nameRSC";

    public float[] assetPosition;
    public float[] assetRotation;

    public List<GammaBloccoRivestimenti> partiDaRivestire = new List<GammaBloccoRivestimenti>();

    public void LoadThumb()
    {
        thumb = Resources.Load("VersioneThumb/" + thumbName, typeof(Texture2D)) as Texture;
    }
}
