using UnityEngine;

/// <summary>
/// Sits on the scene camera and draws the floor grid after the camera renders, once EnableGrid has
/// been called for the room being set.
/// </summary>
public class UI_RoomUtility : MonoBehaviour
{
    public static bool isEmpty = true;
    static bool gridEnabled;

    public int gridSize = 10;
    public float gridStep = 0.5f;
    public float distanceFromZero = 0f;
    public Color mainColor = Color.white;
    public Color secondaryColor = Color.gray;

    void Awake()
    {
        // Each loaded scene starts without the grid.
        gridEnabled = false;
    }

    public static void EnableGrid()
    {
        gridEnabled = true;
    }

    void OnPostRender()
    {
        if (gridEnabled)
        {
            Valnomex_LL_Draw.DrawFloorGrid(gridSize, gridStep, distanceFromZero, mainColor, secondaryColor);
        }
    }
}
