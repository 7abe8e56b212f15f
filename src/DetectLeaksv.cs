/*
 * Counts every loaded UnityEngine.Object by its runtime type name and shows the counts as an
 * on-screen list, largest first. Awake asks Unity to destroy the host GameObject, which removes
 * this component along with it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class DetectLeaksv:MonoBehaviour
{
	
	public GUIStyle windowStyle;
	public GUIStyle labelStyle;
	private Vector2 scroll = Vector2.zero;

    void Awake()
    {
        Destroy(gameObject);
    }

	void OnGUI()
	{
		// The scan and count are redone on every OnGUI call, and OnGUI can run several times per
		// frame.
		UnityEngine.Object[] objs = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.Object));
        Dictionary<string, int> dict = new Dictionary<string, int>();
        foreach (var obj in objs)
		{
            string type = obj.GetType().ToString();
            if (dict.ContainsKey(type))
            {
                dict[type]++;
            }
            else
            {
                dict[type] = 1;
            }
		}
 
        List<KeyValuePair<string,int>> myList = new List<KeyValuePair<string, int>>(dict);
 
        myList.Sort(
            delegate( KeyValuePair<string,int> firstPair,
            KeyValuePair<string,int> nextPair )
            {
                // The arguments are swapped, so counts sort in descending order: 3 Transforms and
                // 1 Camera list "UnityEngine.Transform: 3" first.
                return nextPair.Value.CompareTo( firstPair.Value );
            }
        );
		
		// The list is 400 pixels wide and 50 pixels shorter than the screen; the scroll offset is
		// kept in a field across calls.
		scroll = GUILayout.BeginScrollView(scroll, GUILayout.Width(400), GUILayout.Height(Screen.height - 50));
        foreach (var item in myList)
		{
            GUILayout.Label(item.Key + ": " + item.Value, labelStyle);
		}
		GUILayout.EndScrollView();
	}
}
