using UnityEngine;

public class SpectrumController : HighlighterController
{
	private float counter;
	public float speed = 200f;
	private readonly int period = 1530;
	private Color color = Color.yellow;

	private void Update()
	{
		// Steps the color along the cycle, red, green and blue a third of it apart, speed steps a
		// second.
		int x = (int)this.counter;
		this.color = new Color(this.GetColorValue(1020, x), this.GetColorValue(0, x), this.GetColorValue(510, x), 1f);
		this.h.ConstantOnImmediate(this.color);
		this.counter = (this.counter + this.speed * Time.deltaTime) % this.period;
	}

	/// <summary>
	/// Gives a 1530-step cycle: a rise over 0–254, 1 over 255–764, a fall over 765–1019, and 0 over
	/// the rest. For example, x = 900 gives 120/255.
	/// </summary>
	private float GetColorValue(int offset, int x)
	{
		int level = 0;
		x = (x - offset) % this.period;
		if (x < 0)
		{
			x += this.period;
		}
		if (x < 255)
		{
			level = x;
		}
		if (x >= 255 && x < 765)
		{
			level = 255;
		}
		if (x >= 765 && x < 1020)
		{
			level = 1020 - x;
		}
		return level / 255f;
	}
}
