/*
 * Serializable pairing of a mesh renderer with a lightmap texture and a default color.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MeshAndLight
{
    public MeshRenderer singleMesh;
    public Texture2D lightMap;
    public Color defaultColor; 

    public MeshAndLight(){}
}
