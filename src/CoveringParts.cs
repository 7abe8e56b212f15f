/*
 * Component that only stores a serialized list of CoveringOBJ entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

[Serializable]
public class CoveringParts : MonoBehaviour 
{
public List<CoveringOBJ> allAvailablePart = new List<CoveringOBJ>();
}
