/*
 * Spins the object in its own space at a set number of degrees per second about each axis, 20, 40
 * and 80 by default.
 */
using UnityEngine;

public class RotationController : MonoBehaviour
{
	private Transform tr;
	public float speedX = 20f;
	public float speedY = 40f;
	public float speedZ = 80f;

	private void Awake()
	{
		this.tr = base.GetComponent<Transform>();
	}

	private void Update()
	{
		this.tr.Rotate(this.speedX * Time.deltaTime, this.speedY * Time.deltaTime, this.speedZ * Time.deltaTime);
	}
}
