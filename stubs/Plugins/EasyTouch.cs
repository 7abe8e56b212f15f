// Stand-in for the EasyTouch plug-in, written from the scripts' calls. The component, placed in the
// level, turns the host's touches (or the held mouse, as one finger) into the gesture events the
// scripts subscribe to: drag start/drag/drag end, two-finger start, twist, twist end, pinch in/out/
// end, two-finger cancel and double tap. pickObject is the object hit under the first finger.
using UnityEngine;

/// <summary>
/// Gesture carries only the fields listed here. The plug-in's Gesture has more, such as the finger
/// index and swipe data.
/// </summary>
public class Gesture
{
    public int touchCount;
    public Vector2 position;
    public Vector2 startPosition;
    public Vector2 deltaPosition;
    public float actionTime;
    public GameObject pickObject;
    public float twistAngle;
    public float deltaPinch;

    /// <summary>The world point under the finger at z units from the main camera.</summary>
    public Vector3 GetTouchToWordlPoint(float z)
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
    }
}

public class EasyTouch : MonoBehaviour
{
    public delegate void GestureHandler(Gesture gesture);
    /// <summary>
    /// Only these eleven events are declared. The plug-in also has others, such as simple tap, long
    /// tap and swipe events, and none of them exist here.
    /// </summary>
    public static event GestureHandler On_DragStart, On_Drag, On_DragEnd, On_TouchStart2Fingers, On_Twist, On_TwistEnd,
        On_Cancel2Fingers, On_PinchIn, On_PinchOut, On_PinchEnd, On_DoubleTap;

    static bool enablePinch = true, enableTwist = true;
    public static void SetEnablePinch(bool enable) { enablePinch = enable; }
    public static void SetEnableTwist(bool enable) { enableTwist = enable; }

    public float dragThreshold = 5f;
    public float doubleTapTime = 0.3f;

    int fingers;
    bool dragging, twisting, pinching;
    Vector2 start, last, lastVector;
    GameObject picked;
    float startTime, lastTapTime = -10f;

    static GameObject Pick(Vector2 position)
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        return cam != null && Physics.Raycast(cam.ScreenPointToRay(position), out hit) ? hit.collider.gameObject : null;
    }

    Gesture Make(Vector2 position, Vector2 delta, int count)
    {
        return new Gesture { position = position, startPosition = start, deltaPosition = delta, pickObject = picked, touchCount = count, actionTime = Time.time - startTime };
    }

    void Update()
    {
        Touch[] touches = Input.touches;
        if (touches.Length == 0 && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            Vector2 m = Input.mousePosition;
            TouchPhase phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began : Input.GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Moved;
            touches = new[] { new Touch { position = m, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : m - last, phase = phase } };
        }
        int down = 0;
        foreach (Touch t in touches) if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) down++;

        if (fingers >= 2 && down < 2) EndTwoFingers(touches, down);
        if (touches.Length == 1 && fingers <= 1) OneFinger(touches[0]);
        else if (touches.Length >= 2 && down >= 2) TwoFingers(touches[0], touches[1]);
        fingers = down;
    }

    void OneFinger(Touch t)
    {
        if (t.phase == TouchPhase.Began)
        {
            start = last = t.position;
            startTime = Time.time;
            picked = Pick(t.position);
            dragging = false;
            return;
        }
        if (t.phase == TouchPhase.Moved && (dragging || (t.position - start).magnitude > dragThreshold))
        {
            if (!dragging)
            {
                dragging = true;
                On_DragStart?.Invoke(Make(start, Vector2.zero, 1));
            }
            On_Drag?.Invoke(Make(t.position, t.position - last, 1));
        }
        else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
        {
            if (dragging) On_DragEnd?.Invoke(Make(t.position, Vector2.zero, 1));
            else if (Time.time - lastTapTime <= doubleTapTime)
            {
                lastTapTime = -10f;
                On_DoubleTap?.Invoke(Make(t.position, Vector2.zero, 1));
            }
            else lastTapTime = Time.time;
            dragging = false;
        }
        last = t.position;
    }

    void TwoFingers(Touch a, Touch b)
    {
        Vector2 v = b.position - a.position;
        if (fingers < 2)
        {
            if (dragging) { On_DragEnd?.Invoke(Make(last, Vector2.zero, 1)); dragging = false; }
            start = a.position;
            startTime = Time.time;
            picked = Pick(a.position);
            lastVector = v;
            On_TouchStart2Fingers?.Invoke(Make(a.position, Vector2.zero, 2));
            return;
        }
        float angle = Vector2.SignedAngle(lastVector, v);
        float pinch = v.magnitude - lastVector.magnitude;
        if (enableTwist && Mathf.Abs(angle) > 0.01f)
        {
            twisting = true;
            Gesture g = Make(a.position, a.deltaPosition, 2);
            g.twistAngle = angle;
            On_Twist?.Invoke(g);
        }
        if (enablePinch && Mathf.Abs(pinch) > 0.01f)
        {
            pinching = true;
            Gesture g = Make(a.position, a.deltaPosition, 2);
            g.deltaPinch = Mathf.Abs(pinch);
            if (pinch > 0) On_PinchOut?.Invoke(g); else On_PinchIn?.Invoke(g);
        }
        lastVector = v;
    }

    void EndTwoFingers(Touch[] touches, int down)
    {
        Vector2 p = touches.Length > 0 ? touches[0].position : last;
        if (twisting) On_TwistEnd?.Invoke(Make(p, Vector2.zero, 2));
        if (pinching) On_PinchEnd?.Invoke(Make(p, Vector2.zero, 2));
        if (down == 1) On_Cancel2Fingers?.Invoke(Make(p, Vector2.zero, 2));
        twisting = pinching = false;
        dragging = false;
        fingers = 0;
    }
}
