using UnityEngine;

namespace RoomHost
{
    public static partial class Level1
    {
        /// <summary>The floor/wall bar's animation: in view after the "start" trigger, otherwise below
        /// the screen.</summary>
        class SlidingBar : MonoBehaviour
        {
            public float shown, hidden;

            void LateUpdate()
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x, GetComponent<Animator>().GetTriggerState("start") ? shown : hidden, p.z);
            }
        }
    }
}
