/*
 * Orbits the camera around a target point using EasyTouch gestures: drags change the yaw x and
 * pitch y, pinches set a per-frame zoom rate in pinch, and double taps tween distance through
 * iTween. LateUpdate turns these values into the camera's rotation and position each frame, but
 * only while target is set. Follow creates or clears that target and switches lights, background
 * camera and clear flags between a close-up view and the normal scene. Handlers are added in
 * OnEnable and removed in OnDisable and OnDestroy.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
    public Transform target;
    Rigidbody rigidbody;
    private bool mouseButtonPressed;
    public GameObject fillLight;
    public GameObject sunLight;
    public GameObject backgroundCamera;
    public Camera orbitCamera;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float distanceMin = .5f;
    public float distanceMax = 15f;
    public int mouseButton = 1;
    /// <summary>
    /// Yaw and pitch in degrees; Start seeds them from the current rotation so the first LateUpdate
    /// does not snap the camera, and pitch stays within yMinLimit to yMaxLimit.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;

    /// <summary>
    /// Zoom amount per frame, positive while pinching out and negative while pinching in;
    /// LateUpdate subtracts pinch * 5 from distance every frame until On_PinchEnd sets it to 0.
    /// </summary>
    public float pinch;
    public GameObject closeButton;
    string pickName = string.Empty;
    public static MouseOrbitImproved instance;
    public bool enableDrag = true;
    // Use this for initialization
    void Start()
    {
        instance = this;
        var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        rigidbody = GetComponent<Rigidbody>();

        // Make the rigid body not change rotation
        if (rigidbody != null)
        {
            rigidbody.freezeRotation = true;
        }
    }


    void OnEnable()
    {
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_PinchEnd += On_PinchEnd;

        EasyTouch.On_DoubleTap += On_DoubleTap;
    }

    void On_Drag(Gesture gesture)
    {
        // While the close button is visible, a gesture at or below its transform y turns
        // enableDrag off and is ignored; both pinch handlers open with the same check.
        if (closeButton != null && closeButton.activeSelf) {


            if (gesture.position.y <= closeButton.transform.position.y) {
                enableDrag = false;
            }
            else {
                enableDrag = true;
            }

        }
        else {
            enableDrag = true;
        }
         
        if (enableDrag)
        {
            if (gesture.pickObject != null && pickName == string.Empty && gesture.pickObject.name != "#ROOM")
            {
                pickName = gesture.pickObject.name;
            }

            // The effective factor is 0.575 degrees per unit of delta, so a horizontal delta of 10
            // adds 5.75 to x.
            float speedDevisor = 0.115f;
            speedDevisor = speedDevisor * 5;
            
            // Deltas between -2 and 2 are skipped, so small jitter does not rotate; each axis is
            // tested on its own.
            if (gesture.deltaPosition.x > 2f || gesture.deltaPosition.x < -2f)
            {
                
                x += gesture.deltaPosition.x * speedDevisor;
            }
            if (gesture.deltaPosition.y > 2f || gesture.deltaPosition.y < -2f)
            {
                // The sign is flipped, so a positive vertical delta lowers the pitch.
                y += gesture.deltaPosition.y * (-speedDevisor);
                y = ClampAngle(y, yMinLimit, yMaxLimit);
            }
        }
    }

    void On_DragEnd(Gesture gesture)
    {
        pickName = string.Empty;
    }

    void On_PinchEnd(Gesture gesture)
    {
        pinch = 0;
    }

    void On_PinchOut(Gesture gesture)
    {
        if (closeButton != null && closeButton.activeSelf) {


            if (gesture.position.y <= closeButton.transform.position.y) {
                enableDrag = false;
            }
            else {
                enableDrag = true;
            }

        }
        else {
            enableDrag = true;
        }

     
        if (enableDrag)
        {
            Debug.Log("HandleOn_PinchOut: " + gesture.deltaPinch);
            if (gesture.deltaPinch > 0)
            {
                // Example: deltaPinch 20 at deltaTime 0.016 gives pinch 0.032, and LateUpdate then
                // shortens distance by 0.16 per frame, moving the camera closer.
                pinch = gesture.deltaPinch * 0.1f * Time.deltaTime;
            }
        }
    }

    void On_PinchIn(Gesture gesture)
    {
        if (closeButton != null && closeButton.activeSelf) {
        if (gesture.position.y <= closeButton.transform.position.y) {
            enableDrag = false;
        }
        else {
            enableDrag = true;
        }
        
        }
        else {
            enableDrag = true;
        }
        
        if (enableDrag)
        {
            Debug.Log("HandleOn_PinchIn: " + gesture.deltaPinch);
            if (gesture.deltaPinch > 0)
            {
                pinch = - gesture.deltaPinch * 0.1f * Time.deltaTime;
            }
        }
    
    }


    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        // Removing a handler that is not subscribed does nothing, so calling UnsubscribeEvent from
        // both OnDisable and OnDestroy is harmless.
        UnsubscribeEvent();
    }

    public void UnsubscribeEvent()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_PinchEnd -= On_PinchEnd;
        EasyTouch.On_DoubleTap -= On_DoubleTap;

    }

    public void Follow(bool status, Transform newTarget)
    {
        if (status)
        {
            if (target != null)
            {
                Debug.Log("FOLLOW " + target.name);
            }

            // This loop only logs the scene object names of the selectable UI items.
            UI_ContentItemSelectable[] listToDelete = GameObject.FindObjectsOfType<UI_ContentItemSelectable>();
            foreach (var item in listToDelete)
            {
                Debug.Log("DELETE " + item.sceneObject.transform.name);
            }

            if (newTarget != null)
            {
                // Each call makes a new child under newTarget's root at local y -0.5; LateUpdate
                // adds 0.5 up, so for an unrotated, unscaled root the camera centres on the root's
                // origin.
                GameObject targetTmp = new GameObject("CAMERA_TARGET");
                targetTmp.transform.parent = newTarget.root.gameObject.transform;
                targetTmp.transform.localPosition = new Vector3(0, -0.5f, 0);
                target = targetTmp.transform;
            }


            fillLight.SetActive(true);
            sunLight.SetActive(false);
            backgroundCamera.SetActive(false);
            orbitCamera.clearFlags = CameraClearFlags.SolidColor;
            orbitCamera.backgroundColor = new Color(0.95f, 0.95f, 0.95f, 1);
        }
        else
        {
            // Without a target, LateUpdate stops moving the camera, and Depth clearing lets the
            // background camera's image show through.
            target = null;
            fillLight.SetActive(false);
            backgroundCamera.SetActive(true);
            sunLight.SetActive(true);
            orbitCamera.clearFlags = CameraClearFlags.Depth;
        }
    }

    private void SmoothZoom(float v)
    {
        distance = v;
    }

    public void MoveTargetToZero()
    {
        if (target != null)
        {
            // Tweens the target's local y to 0 over 0.3 seconds; MoveTargetToUp tweens the same
            // value to -0.6.
            iTween.MoveTo(target.gameObject, iTween.Hash("y", 0, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        }
    }

    public void MoveTargetToUp()
    {
        if (target != null)
        {
            iTween.MoveTo(target.gameObject, iTween.Hash("y", -0.6f, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
        }
    }

    void On_DoubleTap(Gesture gesture)
    {
        // Toggles between close-up at 1.5 and full distanceMax, also on empty space (no pickObject).
        if (gesture.pickObject == null || gesture.pickObject.name != "#ROOM")
        {
            // Example with the defaults: at distance 5 it tweens to 1.5, and at 1.5 or less it
            // tweens out to distanceMax, 15.
            if (distance > 1.5)
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", distance, "to", 1.5f, "time", 0.3f, "onupdate", "SmoothZoom", "easetype", iTween.EaseType.easeInOutSine));
            }
            else
            {
                iTween.ValueTo(gameObject, iTween.Hash("from", distance, "to", distanceMax, "time", 0.3f, "onupdate", "SmoothZoom", "easetype", iTween.EaseType.easeInOutSine));
            }
        }
        else
        {
            Debug.Log("TapON: " + gesture.pickObject.name);
        }

    }

    void LateUpdate()
    {
        if (target != null)
        {
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // This clamp bounds both pinch zoom and the values SmoothZoom receives from iTween.
            distance = Mathf.Clamp(distance - pinch * 5f, distanceMin, distanceMax);
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // The camera sits distance units behind the point 0.5 above the target, looking along
            // the rotation's forward axis.
            Vector3 position = rotation * negDistance + target.position + (Vector3.up * 0.5f);
            transform.rotation = rotation;
            transform.position = position;
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Each check wraps by one turn only, so 370 becomes 10 and -365 becomes -5; with the
        // default limits, 100 then clamps to 80.
        if (angle < -360)
        {
            angle += 360;
        }

        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }

}
