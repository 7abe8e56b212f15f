/*
 * Turns EasyTouch gestures into moves and turns of the selected piece. A drag that starts on the
 * piece's rotable transform records the offset between the touch point and the piece. Each drag
 * step then places the piece at the touch point minus that offset, clamped inside the limits
 * fetched from lastSelected. A two-finger touch on the piece swaps pinch for twist so that
 * twisting spins it, and pinch returns when the twist ends or is cancelled. The properties and
 * GetAxis read Unity's touch input directly for other scripts.
 */
using System;
using UnityEngine;

public class InputLogic : MonoBehaviour
{
    public static InputLogic Instance;

    public Vector3 startPosition = Vector3.zero;
    public Vector3 direction = Vector3.zero;
    Vector3 deltaPosition;
    /// <summary>
    /// Dead zone in pixels for GetAxis: touch movement of this size or smaller returns 0.
    /// </summary>
    public float deltaMin = 5.0f;
    /// <summary>
    /// A drag step whose target is this far or farther from the piece's current position is not
    /// applied as a jump.
    /// </summary>
    public float maxValidStep = 10f;
    public Vector3 ZLimit;
    public Vector3 ZFLimit;
    public Vector3 XLLimit;
    public Vector3 XRLimit;
    public Vector3 YTLimit;
    public Vector3 YBLimit;

    public float FIXED_ZLimit;
    public float FIXED_XLLimit;
    public float FIXED_XRLimit;
    public float FIXED_YTLimit;
    public float FIXED_YBLimit;

    internal float currentdeltaPosition;

    void Awake()
    {
        Instance = this;
    }

    // Subscribe to events
    void OnEnable()
    {
        // Handlers are added on enable and removed on both disable and destroy. Removing a handler
        // that is no longer attached does nothing, so the second removal has no effect.
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
        EasyTouch.On_Twist += On_Twist;
        EasyTouch.On_TwistEnd += On_TwistEnd;
        EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    public void UnsubscribeEvent()
    {
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        EasyTouch.On_Twist -= On_Twist;
        EasyTouch.On_TwistEnd -= On_TwistEnd;
        EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;
    }

    void On_DragStart(Gesture gesture)
    {
        // No move is started while the room is orbiting or while nothing is selected.
        if (CustomizableRoomLogic.orbitRoom)
            return;

        if (ObjectModify.Instance.lastSelected == null)
            return;

        ObjectModify.Instance.lastSelected.UpdateEdges();
        Debug.Log("gesture.position: " + gesture.position.y);

        if (ObjectModify.Instance != null && ObjectModify.Instance.selected != null && gesture.pickObject == ObjectModify.Instance.lastSelected.rotableTransform.gameObject) {

            GUIManager.Instance.disableBar.SetActive(true);
            GUIManager.Instance.HelpMove();

            Vector3 position = gesture.GetTouchToWordlPoint(5.0f);
       
            // The point's y is used as world z and y is set to 0, so the piece moves on the floor
            // plane. deltaPosition keeps the grab offset so the piece does not snap to the finger.
            if (Input.touchCount == 1 || Input.GetMouseButton(0)) {
                
                position = new Vector3(position.x, 0, position.y);

                deltaPosition = position - ObjectModify.Instance.selected.transform.position;
                UpdateDistance();
            }
        }
    }

    void On_DragEnd(Gesture gesture){
        GUIManager.Instance.disableBar.SetActive(false);
    }

    void UpdateDistance() {
        // The limits are fetched again on every drag step from the selected piece's sides. Only
        // the x of the left and right limits and the z of the front and back limits are used for
        // clamping here.
        ZLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.Dietro);
        ZFLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.Frontale);
        XLLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.LatoSX);
        XRLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.LatoDX);

        YTLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.Soffitto);
        YBLimit = ObjectModify.Instance.lastSelected.XYZLimit(SideNames.Pavimento);
    }

    void On_Drag(Gesture gesture)
    {
        
        if (ObjectModify.Instance != null && ObjectModify.Instance.selected != null && gesture.pickObject == ObjectModify.Instance.lastSelected.rotableTransform.gameObject){

            if (Input.touchCount == 1 || Input.GetMouseButton(0)) {

                Vector3 position = gesture.GetTouchToWordlPoint(5.0f);
                position = new Vector3(position.x, 0, position.y);

                Vector3 targetPosition = position - deltaPosition;
                UpdateDistance();

                // Example: a target x of 3 with limits of -2 and 2 becomes 2. The target z is held
                // between ZFLimit.z and ZLimit.z in the same way.
                targetPosition = new Vector3(Mathf.Clamp(targetPosition.x, XLLimit.x, XRLimit.x), targetPosition.y,
                                  Mathf.Clamp(targetPosition.z, ZFLimit.z, ZLimit.z));
                  
                currentdeltaPosition = Vector3.Distance(ObjectModify.Instance.selected.transform.position, targetPosition);

                // Example with maxValidStep 10: a clamped target 0.5 away is applied directly,
                // while one 12 away goes to the branch below.
                if (currentdeltaPosition < maxValidStep) {
                    ObjectModify.Instance.selected.transform.position = targetPosition;
                } else { 

                    // Here x and z are pulled back to the piece's current values so the piece does
                    // not jump. The position is written only when z had differed.
                    if (targetPosition.x < ObjectModify.Instance.selected.transform.position.x) {
                        targetPosition = new Vector3(ObjectModify.Instance.selected.transform.position.x, targetPosition.y,
                                          targetPosition.z);
                    }
                    if (targetPosition.x > ObjectModify.Instance.selected.transform.position.x) {
                        targetPosition = new Vector3(ObjectModify.Instance.selected.transform.position.x, targetPosition.y,
                            targetPosition.z);
                    }
                    if (targetPosition.z < ObjectModify.Instance.selected.transform.position.z) {
                        targetPosition = new Vector3(targetPosition.x, targetPosition.y,
                            ObjectModify.Instance.selected.transform.position.z);
                        ObjectModify.Instance.selected.transform.position = targetPosition;
                    }
                    if (targetPosition.z > ObjectModify.Instance.selected.transform.position.z) {
                        targetPosition = new Vector3(targetPosition.x, targetPosition.y,
                            ObjectModify.Instance.selected.transform.position.z);
                        ObjectModify.Instance.selected.transform.position = targetPosition;
                    }
                }
            }
        }
    }

    void On_TouchStart2Fingers(Gesture gesture)
    {
        if (ObjectModify.Instance != null &&
            ObjectModify.Instance.selected != null &&
            gesture.pickObject == ObjectModify.Instance.lastSelected.rotableTransform.gameObject)
        {
            // Turning pinch off while two fingers are on the piece lets the gesture rotate it
            // instead.
            EasyTouch.SetEnablePinch(false);
            EasyTouch.SetEnableTwist(true);
        }
    }

    void On_Twist(Gesture gesture)
    {
        if (ObjectModify.Instance != null && ObjectModify.Instance.selected != null &&
            ObjectModify.Instance.lastSelected.rotableTransform.gameObject != null)
            ObjectModify.Instance.lastSelected.rotableTransform.Rotate(new Vector3(0, -gesture.twistAngle, 0));
        
    }

    void On_TwistEnd(Gesture gesture)
    {
        if (ObjectModify.Instance != null &&
            ObjectModify.Instance.selected != null &&
            gesture.pickObject == ObjectModify.Instance.lastSelected.rotableTransform.gameObject)
        {
            EasyTouch.SetEnablePinch(true);
        }

        // Edges are refreshed after the turn, as they are at the start of a drag.
        if (ObjectModify.Instance.lastSelected != null)
        {
            ObjectModify.Instance.lastSelected.UpdateEdges();
        }
    }

    void On_Cancel2Fingers(Gesture gesture)
    {
        EasyTouch.SetEnablePinch(true);
    }

    public bool singleDown
    {
        get{
            // True only on the frame a lone touch begins; two or more touches give false.
            bool status = false;

            if (Input.touchCount == 1 &&
                Input.touches[0].phase == TouchPhase.Began
                )
            {
                status = true;
            }

            return status;
        }
    }

    public int touchCount
    {
        get
        {
            int counter = 0;

            if (counter == 0)
                counter = Input.touchCount;

            return counter;
        }
    }

    public Vector3 touchPosition
    {
        get
        {
            // Reads the first touch, so call it only while a touch is down; with no touches,
            // indexing Input.touches fails.
            Vector3 outVector = Vector3.zero;

            if (outVector == Vector3.zero)
                outVector = Input.touches[0].position;

            return outVector;
        }
    }

    public bool singleUp
    {
        get
        {
            bool status = false;

            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Ended ||
                    Input.touches[0].phase == TouchPhase.Canceled)
                {
                    status = true;
                }
            }

            return status;
        }
    }

    public float GetAxis(string axisName)
    {
        float outValue = 0;

        // Works on touch only, with axis names X and Y in any case; any other name or touch count
        // returns 0. Example: a deltaPosition.x of 10 with deltaMin 5 gives 0.2, a y of 10 gives
        // 0.3, and a move of 4 gives 0.
        if (axisName.ToUpper() == "X")
        {
            if (outValue == 0f)
                if (Input.touchCount == 1)
                {
                    if (Mathf.Abs(Input.touches[0].deltaPosition.x) > deltaMin)
                    {
                        outValue = (0.02f * Input.touches[0].deltaPosition.x);
                    }
                }
        }
        else if (axisName.ToUpper() == "Y")
        {
            if (outValue == 0f)
                if (Input.touchCount == 1)
                {
                    if (Mathf.Abs(Input.touches[0].deltaPosition.y) > deltaMin)
                    {
                        outValue = (0.03f * Input.touches[0].deltaPosition.y);
                    }
                }
        }

        return outValue;
    }
}
