/*
 * Drags debugSphere over the y = 0 plane under the mouse and keeps it short of walls found by
 * raycasts. On mouse press it stores the hit point and the sphere's offset from it. While the
 * button is held, it recasts rays left, right and forward from the sphere to find limits, adds the
 * offset to the cursor hit and clamps the result.
 */
using UnityEngine;

public class DragLogic : MonoBehaviour
{
    public Camera camera;
    public GameObject debugSphere;
    Vector3 startPosition = Vector3.zero;
    /// <summary>
    /// The grab offset keeps the sphere from snapping its centre to the cursor when a drag begins.
    /// </summary>
    Vector3 deltaPostion = Vector3.zero;
    /// <summary>
    /// These are taken again on each drag frame; until a wall ray hits something they stay at
    /// 1000, and the lower x limit (from the leftward ray) at -1000.
    /// </summary>
    float xR_Limit = -1000;
    float xL_Limit = 1000;
    float zR_Limit = 1000;
    float zL_Limit = 1000;

    void Start()
    {
        if (camera == null)
        {
            camera = Camera.main;
        }
        // debugSphere must be assigned and have a Renderer; reading .material gives that renderer
        // its own material instance before it is tinted green.
        debugSphere.GetComponent<Renderer>().material.color = Color.green;
    }

    void Update()
    {

        var hit = new RaycastHit();
        var cursorRay = camera.ScreenPointToRay(Input.mousePosition);

        // If the cursor ray hits nothing within 100 units, the sphere is not moved that frame,
        // even with the button held.
        if (Physics.Raycast(cursorRay, out hit, 100))
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPosition = hit.point;
                deltaPostion = debugSphere.transform.position - startPosition;
            }

            if (Input.GetMouseButton(0))
            {
                var wallHit = new RaycastHit();
                var debugSpherePostition = debugSphere.transform.position;
                // The limits are reset each frame so walls seen in an earlier frame no longer
                // constrain the drag.
                xR_Limit = -1000;
                xL_Limit = 1000;
                zL_Limit = 1000;
                if (Physics.Raycast(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.left), out wallHit, 100))
                {
                    // The leftward ray supplies the lower x bound.
                    xR_Limit =  wallHit.point.x;
                }

                Debug.DrawRay(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.left) * 10, Color.blue);

                if (Physics.Raycast(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.right), out wallHit, 100))
                {
                    xL_Limit = wallHit.point.x;
                }

                Debug.DrawRay(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.right) * 10, Color.black);

                if (Physics.Raycast(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.forward), out wallHit, 100))
                {
                    zL_Limit = wallHit.point.z;
                }

                Debug.DrawRay(debugSpherePostition, debugSphere.transform.TransformDirection(Vector3.forward) * 10, Color.green);

                //Elimina y
                var destination = (new Vector3(hit.point.x,0, hit.point.z)) + (new Vector3(deltaPostion.x, 0, deltaPostion.z));

                // Half the sphere's x scale is kept from each wall. With walls at x = -2 and x = 3
                // and a scale of 1, the range is -1.5 to 2.5, so a destination of 4 becomes 2.5.
                var supportClampX = Mathf.Clamp(destination.x,xR_Limit + debugSphere.transform.localScale.x/2,xL_Limit - debugSphere.transform.localScale.x/2 );
                // The lower bound is the value itself, so only the forward limit less half the z
                // scale applies.
                var supportClampZ = Mathf.Clamp(destination.z, destination.z,zL_Limit - debugSphere.transform.localScale.z/2);


                // y is forced to 0 whatever height the cursor ray hit.
                debugSphere.transform.position = new Vector3(supportClampX,0, supportClampZ);
              
            }
        }
        // This runs every frame, whether or not the ray hit anything.
        Debug.DrawRay(camera.transform.position, cursorRay.direction * 10);
    }
}
