/*
 * Serializable data for one furniture item: labels, covering parts and the version it was built
 * from.
 */
using System;
using UnityEngine;

[Serializable]
public class Furniture
{
    public string id = "IDERE";
    public string name = "ObjectName";
    public string description = "Descriptio HERE!";
    public CoveringParts coveringParts;
    public GammaVersione myVersione;
}
