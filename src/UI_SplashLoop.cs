/*
 * Shows a splash image at start the way UI_Splash does, then every changeTime seconds moves to the
 * next image and cross-fades to it. The new texture goes into splash at once, while splashTop
 * still holds the old one and iTween fades its alpha from 1 to 0 through Value. SetEnable then
 * gives splashTop the new texture at full alpha. The index is saved under the same PlayerPrefs
 * key, so each change is remembered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SplashLoop : MonoBehaviour
{
	public List<Texture> splashes;
	public List<Texture> splashesMobile;
	public RawImage splash;
	public RawImage splashTop;
	public bool changeSplash;
	protected int lastSplash;
	public float changeTime = 3.5f;
	public float fadeAnimation = 1f;

	private void Start()
	{
		float screenAspect = (float)Screen.width / Screen.height;
		float aspect43 = 1.33333337f;
		Debug.Log(screenAspect.ToString("#.##") + "  " + aspect43.ToString("#.##"));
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
				this.lastSplash++;
				if (this.lastSplash >= this.splashes.Count)
				{
					this.lastSplash = 0;
				}
			}
		}
		PlayerPrefs.SetInt("LASTSPLASH", this.lastSplash);
		this.splash.texture = this.splashes[this.lastSplash];
		this.splashTop.texture = this.splashes[this.lastSplash];
		// The first change comes after changeTime seconds and then repeats at that interval;
		// ChangeInLoop is looked up by name.
		base.InvokeRepeating("ChangeInLoop", this.changeTime, this.changeTime);
	}

	public void ChangeInLoop()
	{
		float screenAspect = (float)Screen.width / Screen.height;
		float aspect43 = 1.33333337f;
		Debug.Log(screenAspect.ToString("#.##") + "  " + aspect43.ToString("#.##"));
		if (screenAspect.ToString("#.##") != aspect43.ToString("#.##"))
		{
			this.splashes = this.splashesMobile;
		}
		this.lastSplash = 0;
		if (PlayerPrefs.HasKey("LASTSPLASH"))
		{
			this.lastSplash = PlayerPrefs.GetInt("LASTSPLASH");
			// Unlike Start, this always moves on, whatever changeSplash is; with 3 images the
			// index goes 2, 0, 1.
			this.lastSplash++;
			if (this.lastSplash >= this.splashes.Count)
			{
				this.lastSplash = 0;
			}
		}
		PlayerPrefs.SetInt("LASTSPLASH", this.lastSplash);
		this.splash.texture = this.splashes[this.lastSplash];
		iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			this.fadeAnimation,
			"easetype",
			iTween.EaseType.easeInOutSine,
			"onupdate",
			"Value",
			"oncomplete",
			"SetEnable"
		}));
		Debug.Log("ChangeInLoop! " + this.lastSplash);
	}

	private void Value(float f)
	{
		this.splashTop.color = new Color(this.splashTop.color.r, this.splashTop.color.g, this.splashTop.color.b, f);
	}

	/// <summary>
	/// Runs when the fade ends: copies the new image to splashTop and restores full alpha, ready
	/// for the next fade.
	/// </summary>
	private void SetEnable()
	{
		this.splashTop.texture = this.splashes[this.lastSplash];
		this.splashTop.color = new Color(this.splashTop.color.r, this.splashTop.color.g, this.splashTop.color.b, 1f);
	}
}
