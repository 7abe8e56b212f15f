/*
 * Flies the camera with keyboard and mouse: W/S, A/D and E/Q (or the arrows, Space and C) move it
 * along its own axes, and dragging with the right mouse button turns it. Movement is scaled by
 * real time between frames, so it keeps working when the time scale changes.
 */
using UnityEngine;

public class CameraFlyController : MonoBehaviour
{
	private Transform tr;
	private Vector3 mpStart;
	private Vector3 originalRotation;
	private float lastFrameTime;
	private float speed = 4f;

	private void Awake()
	{
		this.tr = base.GetComponent<Transform>();
		this.lastFrameTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float forward = 0f;
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
			forward += 1f;
		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
		{
			forward -= 1f;
		}
		float right = 0f;
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
			right += 1f;
		}
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
			right -= 1f;
		}
		float up = 0f;
		if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space))
		{
			up += 1f;
		}
		if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.C))
		{
			up -= 1f;
		}
		// Uses realtimeSinceStartup rather than deltaTime; the first frame measures from Awake.
		float elapsed = Time.realtimeSinceStartup - this.lastFrameTime;
		this.lastFrameTime = Time.realtimeSinceStartup;
		// Moves 4 units a second, or 8 while Left Shift is held. Opposite keys cancel to 0, and
		// TransformDirection turns the local input into world space, so W moves the way the camera
		// faces.
		this.tr.position += this.tr.TransformDirection(new Vector3(right, up, forward) * this.speed * ((!Input.GetKey(KeyCode.LeftShift)) ? 1f : 2f) * elapsed);
		Vector3 mousePosition = Input.mousePosition;
		// Pressing the right button stores the starting angles and mouse point, so the drag below
		// is measured from them.
		if (Input.GetMouseButtonDown(1))
		{
			this.originalRotation = this.tr.localEulerAngles;
			this.mpStart = mousePosition;
		}
		if (Input.GetMouseButton(1))
		{
			// Horizontal drag maps to yaw and vertical drag to pitch, each as a fraction of the
			// screen; a drag across half the width adds 180 degrees of yaw.
			Vector2 dragFraction = new Vector2((mousePosition.x - this.mpStart.x) / Screen.width, (this.mpStart.y - mousePosition.y) / Screen.height);
			this.tr.localEulerAngles = this.originalRotation + new Vector3(dragFraction.y * 360f, dragFraction.x * 360f, 0f);
		}
	}
}
