/*
 * Shows one splash image at start, switching to the mobile list unless the screen is 4:3. It can
 * step through the list across launches using an index kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Splash : MonoBehaviour
{
	public List<Texture> splashes;
	public List<Texture> splashesMobile;
	public RawImage splash;
	public bool changeSplash;
	protected int lastSplash;

	private void Start()
	{
		float screenAspect = (float)Screen.width / Screen.height;
		float aspect43 = 1.33333337f;
		Debug.Log(screenAspect.ToString("#.##") + "  " + aspect43.ToString("#.##"));
		// The ratios are compared as text with two decimals: 1024x768 gives "1.33" on both sides
		// and keeps the default list, while 1920x1080 gives "1.78" and switches.
		if (screenAspect.ToString("#.##") != aspect43.ToString("#.##"))
		{
			this.splashes = this.splashesMobile;
		}
		this.lastSplash = 0;
		if (PlayerPrefs.HasKey("LASTSPLASH"))
		{
			this.lastSplash = PlayerPrefs.GetInt("LASTSPLASH");
			if (this.changeSplash)
			{
				// Only with changeSplash does it move on to the next image, wrapping to 0 past the
				// end.
				this.lastSplash++;
				if (this.lastSplash >= this.splashes.Count)
				{
					this.lastSplash = 0;
				}
			}
		}
		PlayerPrefs.SetInt("LASTSPLASH", this.lastSplash);
		this.splash.texture = this.splashes[this.lastSplash];
	}
}
