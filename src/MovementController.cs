/*
 * Moves the object back and forth on a sine wave around the position it had in Awake, on each axis
 * whose flag is set.
 */
using UnityEngine;

public class MovementController : MonoBehaviour
{
	public float speed = 1.2f;
	public bool moveX;
	public bool moveY;
	public bool moveZ;
	public Vector3 amplitude = Vector3.one;
	private Transform tr;
	private float counter;
	private Vector3 initialOffsets;

	private void Awake()
	{
		this.tr = base.GetComponent<Transform>();
		this.initialOffsets = this.tr.position;
		this.counter = 0f;
	}

	private void Update()
	{
		this.counter += Time.deltaTime * this.speed;
		// Each chosen axis is start + amplitude * sin(counter). With amplitude 1 and speed 1.2, it
		// swings 1 unit either way once every 2π/1.2 ≈ 5.2 seconds. Axes that are not chosen stay
		// at their start value.
		Vector3 position = new Vector3((!this.moveX) ? this.initialOffsets.x : (this.initialOffsets.x + this.amplitude.x * Mathf.Sin(this.counter)), (!this.moveY) ? this.initialOffsets.y : (this.initialOffsets.y + this.amplitude.y * Mathf.Sin(this.counter)), (!this.moveZ) ? this.initialOffsets.z : (this.initialOffsets.z + this.amplitude.z * Mathf.Sin(this.counter)));
		this.tr.position = position;
	}
}
