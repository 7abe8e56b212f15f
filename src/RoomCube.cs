using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The room box. Its walls are held in cubeMesh's space: x from pareteSinistra to pareteDestra, y
/// from altezzaPavimento to altezzaSoffitto, z from distanzaFondo (the back wall) to 0.5 (the open
/// side toward the camera); cubeMesh's position and rotation are the room's pose. The last Awake
/// wins Instance.
/// </summary>
public class RoomCube : MonoBehaviour
{
    public static RoomCube Instance;

    public enum Pareti
    {
        Frontale,
        Pavimento,
        Soffitto,
        Sinistra,
        Destra,
        LatoSuperiore,
        LatoInferiore,
        LatoDestro,
        LatoSinistro
    }

    // The wall being set; DrawRoomCubeLine paints its segments yellow.
    public Pareti actualWall = Pareti.Frontale;

    public float altezzaSoffitto = 0.5f;
    public float altezzaPavimento = -0.5f;
    public float pareteSinistra = -0.5f;
    public float pareteDestra = 0.5f;
    public float distanzaFondo = -0.5f;

    public GameObject cubeMesh;
    public GameObject topSphere;
    public GameObject bottomSphere;
    public GameObject rotationControllerSX;
    public GameObject rotationControllerDX;
    public GameObject debugSphere;

    // Slot 2 is shown only for photo rooms (CameraSetup.LoadCompleted).
    public GameObject[] headersToHideOnDemo = new GameObject[3];

    public bool isRoomCreated;
    public bool isEnabledSetting;
    public bool fromTemplate;
    public Vector3 createPosition;
    public Vector3 createRotation;

    public TemplateRoom[] roomTemplate;

    // The line drawn while the camera offset is set: floor to ceiling at the back wall's middle.
    internal Vector3[] sizeLine = new Vector3[2];
    internal Vector3 middlePoint;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The line builder waits until the room is being set.
        DrawRoomCubeLine.Instance.Recalculate();
    }

    void Update()
    {
        PlaceHandles();
        if (isEnabledSetting && !CameraSetup.Instance.heightSetted)
        {
            ObjectModify.Instance.UpdateGUIRoom();
        }
    }

    /// <summary>
    /// Corner i of the box in cubeMesh's space: bit 0 right (else left), bit 1 ceiling (else floor),
    /// bit 2 open side (else back wall).
    /// </summary>
    Vector3 LocalCorner(int i)
    {
        return new Vector3((i & 1) == 0 ? pareteSinistra : pareteDestra,
                           (i & 2) == 0 ? altezzaPavimento : altezzaSoffitto,
                           (i & 4) == 0 ? distanzaFondo : 0.5f);
    }

    Vector3 World(Vector3 local)
    {
        return cubeMesh.transform.TransformPoint(local);
    }

    /// <summary>
    /// The world positions of the corners with the given indexes, in that order.
    /// </summary>
    public List<Vector3> DrawList(int[] indexes)
    {
        List<Vector3> points = new List<Vector3>();
        foreach (int i in indexes)
        {
            points.Add(World(LocalCorner(i)));
        }
        return points;
    }

    /// <summary>
    /// The box's world extent along the world axes.
    /// </summary>
    public Bounds WorldBounds()
    {
        Bounds b = new Bounds(World(LocalCorner(0)), Vector3.zero);
        for (int i = 1; i < 8; i++)
        {
            b.Encapsulate(World(LocalCorner(i)));
        }
        return b;
    }

    void PlaceHandles()
    {
        float midX = (pareteSinistra + pareteDestra) / 2f;
        float midY = (altezzaPavimento + altezzaSoffitto) / 2f;
        float midZ = (distanzaFondo + 0.5f) / 2f;

        middlePoint = World(new Vector3(midX, midY, midZ));
        topSphere.transform.position = World(new Vector3(midX, altezzaSoffitto, midZ));
        bottomSphere.transform.position = World(new Vector3(midX, altezzaPavimento, midZ));
        rotationControllerSX.transform.position = World(new Vector3(pareteSinistra, midY, midZ));
        rotationControllerDX.transform.position = World(new Vector3(pareteDestra, midY, midZ));
        debugSphere.transform.position = middlePoint;

        sizeLine[0] = World(new Vector3(midX, altezzaPavimento, distanzaFondo));
        sizeLine[1] = World(new Vector3(midX, altezzaSoffitto, distanzaFondo));
    }

    /// <summary>
    /// A piece placed with neither a room nor a template gets the first preset room, so it has a
    /// floor to sit on; the headers that belong to a real room are hidden.
    /// </summary>
    public void CreateDemoRoom()
    {
        foreach (GameObject header in headersToHideOnDemo)
        {
            header.SetActive(false);
        }
        GoToSetted(0);
        isRoomCreated = true;
        PlaceHandles();
    }

    public void GoToSetted(int index)
    {
        CameraSetup.Instance.LoadFromtemplate(index);
        PlaceHandles();
    }

    public void GoToSettedFromFile(UI_SceneManager.RoomInformation roomInformation)
    {
        CameraSetup.Instance.LoadFromRoomInfo(roomInformation);
        PlaceHandles();
    }

    /// <summary>
    /// Sent by ModalHandler's OK: the main scene is loaded again, so the room and pieces made are
    /// lost and the main page is back.
    /// </summary>
    public void GoToHome()
    {
        CustomizableRoomLogic.orbitRoom = false;
        UI_RoomUtility.isEmpty = true;
        Application.LoadLevel(Application.loadedLevel);
    }
}
