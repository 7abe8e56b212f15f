/*
 * After the base setup in Start, waits for a delay in a coroutine and then starts flashing the
 * highlight between two colors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlashingController : HighlighterController
{
	public Color flashingStartColor = Color.blue;
	public Color flashingEndColor = Color.cyan;
	public float flashingDelay = 2.5f;
	public float flashingFrequency = 2f;

	protected override void Start()
	{
		base.Start();
		base.StartCoroutine(this.DelayFlashing());
	}

	protected IEnumerator DelayFlashing()
	{
		// WaitForSeconds uses scaled time, so a time scale of 0 holds the flashing back.
		yield return new WaitForSeconds(this.flashingDelay);
		this.h.FlashingOn(this.flashingStartColor, this.flashingEndColor, this.flashingFrequency);
	}
}
