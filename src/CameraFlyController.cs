using UnityEngine;

public class CameraFlyController : MonoBehaviour
{
	private Transform tr;
	private Vector3 mpStart;
	private Vector3 originalRotation;
	private float t;
	private float speed = 4f;

	private void Awake()
	{
		this.tr = base.GetComponent<Transform>();
		// The camera moves by real elapsed time, not deltaTime, so it keeps flying while
		// Time.timeScale is 0.
		this.t = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float num = 0f;
		// Pressing opposite keys together cancels them out, giving 0 on that axis.
		if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
		{
			num += 1f;
		}
		if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
		{
			num -= 1f;
		}
		float num2 = 0f;
		if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
		{
			num2 += 1f;
		}
		if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
		{
			num2 -= 1f;
		}
		float num3 = 0f;
		if (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space))
		{
			num3 += 1f;
		}
		if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.C))
		{
			num3 -= 1f;
		}
		float num4 = Time.realtimeSinceStartup - this.t;
		this.t = Time.realtimeSinceStartup;
		// Movement is along the camera's own axes at 4 units per second, or 8 while LeftShift is
		// held.
		this.tr.position += this.tr.TransformDirection(new Vector3(num2, num3, num) * this.speed * ((!Input.GetKey(KeyCode.LeftShift)) ? 1f : 2f) * num4);
		Vector3 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(1))
		{
			// The rotation is taken from the angles at the moment of the right-button press, not
			// added to each frame, so a drag never drifts.
			this.originalRotation = this.tr.localEulerAngles;
			this.mpStart = mousePosition;
		}
		if (Input.GetMouseButton(1))
		{
			// Dragging the full screen width turns the camera 360°. Half the width to the right
			// gives +180° of yaw, and dragging upward pitches the camera up.
			Vector2 vector = new Vector2((mousePosition.x - this.mpStart.x) / (float)Screen.width, (this.mpStart.y - mousePosition.y) / (float)Screen.height);
			this.tr.localEulerAngles = this.originalRotation + new Vector3(vector.y * 360f, vector.x * 360f, 0f);
		}
	}
}
