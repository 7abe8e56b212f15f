/*
 * Makes this object occlude the highlights of others, finding or adding a Highlighter in Awake.
 * The public seeThrough flag is mirrored into a private copy. The flag is applied on each enable,
 * and after that Update checks it every frame and switches the see-through mode only when it
 * changes.
 */
using HighlightingSystem;
using UnityEngine;

public class HighlighterOccluder : MonoBehaviour
{
	public bool seeThrough;
	private bool _seeThrough;
	private Highlighter h;

	private void Awake()
	{
		this.h = base.GetComponent<Highlighter>();
		if (this.h == null)
		{
			this.h = base.gameObject.AddComponent<Highlighter>();
		}
	}

	private void OnEnable()
	{
		this._seeThrough = this.seeThrough;
		this.h.OccluderOn();
		if (this._seeThrough)
		{
			this.h.SeeThroughOn();
		}
		else
		{
			this.h.SeeThroughOff();
		}
	}

	private void Update()
	{
		if (this._seeThrough != this.seeThrough)
		{
			this._seeThrough = this.seeThrough;
			if (this._seeThrough)
			{
				this.h.SeeThroughOn();
			}
			else
			{
				this.h.SeeThroughOff();
			}
		}
	}
}
