/*
 * After the base setup in Start, highlights the object constantly in the inspector color.
 */
using UnityEngine;

public class ConstantHighlighting : HighlighterController
{
	public Color color = Color.cyan;

	protected override void Start()
	{
		base.Start();
		this.h.ConstantOnImmediate(this.color);
	}
}
