/*
 * Holds the same fields as TemplateRoom, each as a string. The numbers default to text such as
 * "0.5f", _active defaults to "false", and the vector fields default to empty strings.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TemplateRoomJson
{
    public string _name = "TemplateName";

    public string altezzaSoffitto = "0.5f";
    public string distanzaFondo = "-0.5f";
    public string altezzaPavimento = "-0.5f";
    public string pareteSinistra = "-0.5f";
    public string pareteDestra = "0.5f";

    public string roomPosition = string.Empty;
    public string roomRotation = string.Empty;

    public string cameraRotation = string.Empty;
    public string createPosition = string.Empty;
    public string createRotation = string.Empty;

    public string _active = "false";
}
