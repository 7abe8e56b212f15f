using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component with no behavior of its own.
/// </summary>
public class ButtonToggle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
