using UnityEngine;

/// <summary>
/// The sides of the room a piece is kept from: XYZLimit gives how far the piece's origin may go
/// toward each.
/// </summary>
public enum SideNames
{
    Dietro,
    Frontale,
    LatoSX,
    LatoDX,
    Soffitto,
    Pavimento
}

/// <summary>
/// A placed piece: this container holds the loaded model (rotableTransform), the furniture data it
/// was made from and the asset it was loaded from.
/// </summary>
public class SelectableObject : MonoBehaviour
{
    public string assetPath;
    public Furniture furniture;
    public Transform rotableTransform;

    // Distances from the origin to the piece's own faces, taken by UpdateEdges.
    Vector3 toMin;
    Vector3 toMax;

    /// <summary>
    /// Makes the model the object a tap hits: one box collider on it around all its parts, and
    /// the parts' own colliders off.
    /// </summary>
    public void Setup()
    {
        foreach (Collider c in rotableTransform.GetComponentsInChildren<Collider>())
        {
            c.enabled = false;
        }
        Bounds world = PieceBounds();
        BoxCollider box = rotableTransform.gameObject.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = rotableTransform.gameObject.AddComponent<BoxCollider>();
        }
        box.enabled = true;
        Vector3 scale = rotableTransform.lossyScale;
        box.center = rotableTransform.InverseTransformPoint(world.center);
        box.size = new Vector3(world.size.x / scale.x, world.size.y / scale.y, world.size.z / scale.z);
        UpdateEdges();
    }

    /// <summary>
    /// The world extent of the piece's visible parts; shadow planes are left out.
    /// </summary>
    Bounds PieceBounds()
    {
        Bounds b = new Bounds(rotableTransform.position, Vector3.zero);
        bool first = true;
        foreach (MeshRenderer r in rotableTransform.GetComponentsInChildren<MeshRenderer>())
        {
            if (r.transform.name.ToLower().Contains("shadow"))
            {
                continue;
            }
            if (first)
            {
                b = r.bounds;
                first = false;
            }
            else
            {
                b.Encapsulate(r.bounds);
            }
        }
        return b;
    }

    /// <summary>
    /// The piece's depth, which the default placement adds to its distance.
    /// </summary>
    public float getDeepSize
    {
        get { return PieceBounds().size.z; }
    }

    /// <summary>
    /// Takes the piece's extent again, after it was placed or turned.
    /// </summary>
    public void UpdateEdges()
    {
        Bounds b = PieceBounds();
        toMin = transform.position - b.min;
        toMax = b.max - transform.position;
    }

    /// <summary>
    /// The furthest position of the origin toward a side of RoomCube's box, with the piece's own
    /// extent taken off: LatoSX and LatoDX bound x, Frontale and Dietro bound z, Pavimento and
    /// Soffitto bound y. The other coordinates are the current position's.
    /// </summary>
    public Vector3 XYZLimit(SideNames side)
    {
        Bounds room = RoomCube.Instance.WorldBounds();
        Vector3 p = transform.position;
        switch (side)
        {
            case SideNames.LatoSX:
                p.x = room.min.x + toMin.x;
                break;
            case SideNames.LatoDX:
                p.x = room.max.x - toMax.x;
                break;
            case SideNames.Frontale:
                p.z = room.min.z + toMin.z;
                break;
            case SideNames.Dietro:
                p.z = room.max.z - toMax.z;
                break;
            case SideNames.Pavimento:
                p.y = room.min.y + toMin.y;
                break;
            case SideNames.Soffitto:
                p.y = room.max.y - toMax.y;
                break;
        }
        return p;
    }
}
