using UnityEngine;

/// <summary>
/// A room template loaded from Resources: its picture, whether it is a 3D room and whether it is
/// viewed in orbit, its RoomCube preset, and the floor and wall renderers its finishes go on.
/// </summary>
public class RoomTemplate : MonoBehaviour
{
    public bool is3D;
    public bool orbit;
    public int templateDataIndex;
    public Texture2D pictureBG;

    public Renderer[] floorRenderers;
    public Renderer[] wallRenderers;
    public ReflectionProbe reflectionProbe;

    /// <summary>
    /// Puts the template's picture behind the room.
    /// </summary>
    public void CreateBackground()
    {
        CameraSetup.Instance.LoadBackgorund(pictureBG, templateDataIndex, is3D);
    }

    /// <summary>
    /// Renders the template's reflection probe, or the scene's when it has none, once the room is
    /// set.
    /// </summary>
    public void CreateReflection()
    {
        ReflectionProbe probe = reflectionProbe != null ? reflectionProbe : CustomizableRoomLogic.Instance.genericReflectionProbe;
        probe.RenderProbe();
    }

    public void ApplyFloorMaterial(Material m)
    {
        foreach (Renderer r in floorRenderers)
        {
            r.material = m;
        }
    }

    public void ApplyWallMaterial(Material m)
    {
        foreach (Renderer r in wallRenderers)
        {
            r.material = m;
        }
    }
}
