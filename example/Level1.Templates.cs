using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    public static partial class Level1
    {
        /// <summary>The shifted scene camera rests at zero under the main camera (ShiftCamera resets to
        /// 0); the floor and wall tabs lift the orbit target, the bar's top edge closes the bar and
        /// lowers it, and is the orbit's close button.</summary>
        static void BuildTemplates(GUIManager gui, CustomizableRoomLogic rooms)
        {
            MouseOrbitImproved orbit = Camera.main.GetComponent<MouseOrbitImproved>();
            rooms.sceneCamera = Kit.Go("SceneCamera", orbit.transform).AddComponent<Camera>();
            foreach (GridOBJ tab in gui.floorWallCatalogGrid)
                Kit.Call(tab.myButton, orbit, "MoveTargetToUp");
            gui.closeBar.gameObject.AddComponent<Image>();
            Button close = gui.closeBar.gameObject.AddComponent<Button>();
            Kit.Call(close, gui, "HideFloorWalls");
            Kit.Call(close, orbit, "MoveTargetToZero");
            orbit.closeButton = close.gameObject;
        }
    }
}
