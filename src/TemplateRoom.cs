/*
 * Serializable room template: an active flag, a name, five float bounds defaulting to plus or
 * minus 0.5, the room's position and rotation, the camera rotation, and the createPosition and
 * createRotation vectors.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TemplateRoom
{
    public bool _active = false;
    public string _name = "TemplateName";

    public float altezzaSoffitto = 0.5f;
    public float distanzaFondo = -0.5f;
    public float altezzaPavimento = -0.5f;
    public float pareteSinistra = -0.5f;
    public float pareteDestra = 0.5f;

    public Vector3 roomPosition = Vector3.zero;
    public Vector3 roomRotation = Vector3.zero;

    public Vector3 cameraRotation = Vector3.zero;
    public Vector3 createPosition = Vector3.zero;
    public Vector3 createRotation = Vector3.zero;
}
