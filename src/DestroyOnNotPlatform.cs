/*
 * At Start, destroys its GameObject depending on whether the screen aspect, rounded to two
 * decimals, is 4:3; each flag enables removal in one case.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DestroyOnNotPlatform : MonoBehaviour {

	public bool destroyOn_4_3 = true;
	public bool destroyOn_16_9_10 = true;

	// Use this for initialization
	void Start () {
		double w = ((float)Screen.width) / Screen.height;
		double f43 = 1.3333333730697632f;
		w = System.Math.Round(w, 2);
		f43 = System.Math.Round(f43, 2);

		if(destroyOn_4_3 && Mathf.Approximately((float)w,(float)f43)){
			Destroy(gameObject);
		}

		if(destroyOn_16_9_10 && !Mathf.Approximately((float)w,(float)f43)){
			Destroy(gameObject);
		}

	}
	

}
