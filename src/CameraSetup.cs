/*
 * Sets up a photographed room and places furniture into it. A picture becomes the full-screen
 * background and every face of a new skybox. LoadCompleted then either enables the grid or, in 3D,
 * groups the room cube, main camera and sun under one container and turns it. Room geometry comes
 * from a template or from saved room info and is written into the shared RoomCube singleton, which
 * ApplyFinalRotation and LoadAssets read later. LoadAssets reads an asset bundle from disk, builds
 * the furniture with its covering materials, wraps it in a SelectableObject container and places
 * it using a stored pose, the template pose or a default spot. customScaler, derived from the room
 * heights, sizes each new piece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CameraSetup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance that woke last is the one other code reaches.
    /// </summary>
    public static CameraSetup Instance;

    public Texture2D[] editorTextures;
    public int textureIndex;

    public Camera camera;
    public RawImage backGround43;
    internal RectTransform bgRect;

    public RectTransform canvas;
    internal bool pictureLoaded;
    internal bool perspectiveCubeInPosition;

    internal bool heightSetted;

    internal bool instancePointSetted;
    public Vector3 instancePoint;
    private bool startPositioning;

    /// <summary>
    /// Room height as read from the screen; RoomHSetted divides it by 3, and UpdateAltezza turns it
    /// into customScaler together with setAltezzaSoffitto.
    /// </summary>
    public float heightBasedOnScreen = 3f;
    public float startAltezza = 3f;

    public float setAltezzaSoffitto = 3f;
    /// <summary>
    /// Uniform furniture scale; LoadAssets multiplies each new container by it and UpdateOldValue
    /// sets it on every SelectableObject.
    /// </summary>
    public float customScaler = 1;

    public Shader skyboxShader;
    public Shader shadowShader;
    public Material SKYBOX;
    public ReflectionProbe refProbes;

    private string height = "3.0";
    private float heightFloat = 3f;
    private int demoGUIWidht = 70;
    internal bool takingPictures;
    internal int selectedPicture;
    internal bool inCreation;

    internal GameObject multyPlane;
    internal Quaternion cameraStartRotation;
    internal Vector3 cameraStartPostion;

    /// <summary>
    /// Forwards to ObjectModify, so both classes read and write one shared selection.
    /// </summary>
    internal GameObject selected
    {
        get { return ObjectModify.Instance.selected; }
        set { ObjectModify.Instance.selected = value; }
    }

    public Material occlusionMaterialNoLights;
    public Material occlusionMaterial;
    public Material stitchingMaterial;
    public Material metalMaterial;

    public Transform sun;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // bgRect is only set here, so LoadBackgorund needs Start to have run first.
        bgRect = backGround43.GetComponent<RectTransform>();
    }

    public void LoadBackgorund(Texture2D bg, int id)
    {
        LoadBackgorund(bg, id, false);
    }

    /// <summary>
    /// Shows bg as the background and on all six skybox faces, then rerenders the reflection probe
    /// so reflections and ambient light follow the new picture. It then sizes the image to the
    /// screen and finishes through LoadCompleted. id is only stored in selectedPicture.
    /// </summary>
    public void LoadBackgorund(Texture2D bg, int id, bool _3D)
    {
        selectedPicture = id;
        backGround43.color = Color.white;
        backGround43.texture = bg;

        // A new material is created on each call, and the previous one is no longer referenced
        // here.
        SKYBOX = new Material(skyboxShader);
        SKYBOX.SetTexture("_FrontTex", bg);
        SKYBOX.SetTexture("_BackTex", bg);
        SKYBOX.SetTexture("_LeftTex", bg);
        SKYBOX.SetTexture("_RightTex", bg);
        SKYBOX.SetTexture("_UpTex", bg);
        SKYBOX.SetTexture("_DownTex", bg);

        Debug.Log("LoadBackgorund 2");

        RenderSettings.skybox = SKYBOX;

        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
        refProbes.RenderProbe();

        // Native size gives the image's pixel dimensions, and the branches below keep their ratio.
        backGround43.SetNativeSize();

        //ADAPTIVE
        float screenAspect = (float)Screen.width / Screen.height;
        float backGroundAspcet = bgRect.sizeDelta.x / bgRect.sizeDelta.y;
        // Scales the image to cover the canvas while keeping its ratio: a wider screen fixes the
        // width, otherwise the height is fixed. Example: a 1000x500 image (2.0) on a 16:9 screen
        // (1.78) with a 1920x1080 canvas takes the else branch and becomes 2160x1080, overflowing
        // sideways. The test uses the screen ratio, not the canvas ratio.
        if (screenAspect > backGroundAspcet)
        {
            bgRect.sizeDelta = new Vector2(canvas.sizeDelta.x, bgRect.sizeDelta.y * canvas.sizeDelta.x / bgRect.sizeDelta.x);
        }
        else
        {
            bgRect.sizeDelta = new Vector2(canvas.sizeDelta.y * bgRect.sizeDelta.x / bgRect.sizeDelta.y, canvas.sizeDelta.y);
        }

        Debug.Log("bgRect.sizeDelta: " + bgRect.sizeDelta + "  backGround43: " + backGround43.rectTransform.sizeDelta);

        LoadCompleted(_3D);
    }

    public void UpdateAltezza()
    {
        // Simplifies to setAltezzaSoffitto / heightBasedOnScreen. Example: after RoomHSetted turns
        // 3 into 1, a ceiling of 3 gives customScaler 3; a screen height equal to the ceiling
        // gives 1.
        customScaler = 1 / (heightBasedOnScreen * (1 / setAltezzaSoffitto));
    }

    public void UpdateOldValue()
    {
        // Sets an absolute uniform scale, replacing each object's earlier scale rather than
        // multiplying it.
        var items = FindObjectsOfType(typeof(SelectableObject)) as SelectableObject[];
        foreach (var o in items)
        {
            o.gameObject.transform.localScale = new Vector3(customScaler, customScaler, customScaler);
        }
    }

    public void RoomHSetted()
    {
        // Each call divides again, so a second call changes customScaler further; the template
        // loaders reset the value to 3 beforehand.
        heightBasedOnScreen = heightBasedOnScreen / 3;
        heightSetted = true;
        UpdateAltezza();

        // Once the height is fixed, the helper cube, its debug sphere and the cube outline are
        // hidden.
        RoomCube.Instance.cubeMesh.GetComponent<MeshRenderer>().enabled = false;
        RoomCube.Instance.debugSphere.GetComponent<MeshRenderer>().enabled = false;
        DrawRoomCubeLine.Instance.StopRenderingCUBE();

        if (CustomizableRoomLogic.Instance.use3D)
        {
            CustomizableRoomLogic.Instance.myRoomTemplate.CreateReflection();
        }

        GUIManager.Instance.HelpCreateNewFurniture();
    }

    public void TakePictureFromCamera()
    {
        DeviceHandler.Instance.PromtForFoto(true);
    }

    public void TakePictureFromAlbum()
    {
        DeviceHandler.Instance.PromtForFoto(false);
    }

    public void LoadCompleted()
    {
        LoadCompleted(false);
    }

    public void LoadCompleted(bool _3D)
    {
        // Header 2 is shown only for 2D rooms. The flags set here make LoadAssets skip building a
        // demo room.
        RoomCube.Instance.headersToHideOnDemo[2].SetActive(!_3D);
        RoomCube.Instance.isRoomCreated = true;
        pictureLoaded = true;
        if (!_3D)
        {
            RoomCube.Instance.isEnabledSetting = true;
            UI_RoomUtility.EnableGrid();
        }
        else
        {
            // In 3D the room cube becomes visible and the scene is turned so the cube faces a
            // fixed direction.
            RoomCube.Instance.cubeMesh.gameObject.SetActive(true);
            ApplyFinalRotation();
        }
    }

    public void LoadCompleted2D()
    {
        ApplyFinalRotation();
    }

    /// <summary>
    /// Groups the room cube, main camera and sun under a new hidden container at the origin, then
    /// turns the container about Y so the cube ends at yaw 180. Example: a cube at yaw 30 makes the
    /// container 150, and the cube's world yaw becomes 30 + 150 = 180. Assigning transform.parent
    /// keeps world poses, so the children only move when the container turns.
    /// </summary>
    private void ApplyFinalRotation()
    {
        GameObject baseStandard = GameObject.CreatePrimitive(PrimitiveType.Cube);
        baseStandard.GetComponent<Renderer>().enabled = false;
        baseStandard.GetComponent<BoxCollider>().enabled = false;
        baseStandard.transform.position = Vector3.zero;
        baseStandard.transform.name = "ROOM_CONTAINER_" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        baseStandard.transform.eulerAngles = Vector3.zero;
        baseStandard.transform.localScale = Vector3.one;

        // Helper that carries the template create pose through the turn. Without a template it
        // stays unparented at the origin, so createPosition and createRotation become zero.
        GameObject cameraMola = new GameObject();
        if (RoomCube.Instance.fromTemplate)
        {
            cameraMola.transform.position = RoomCube.Instance.createPosition;
            cameraMola.transform.eulerAngles = RoomCube.Instance.createRotation;
            cameraMola.transform.parent = baseStandard.transform;
        }

        RoomCube.Instance.cubeMesh.transform.parent = baseStandard.transform;

        Debug.Log("Camera Position :" + Camera.main.transform.localPosition);


        Camera.main.transform.parent = baseStandard.transform;

        Debug.Log("Camera Position After :" + Camera.main.transform.localPosition);

        sun.parent = baseStandard.transform;

        baseStandard.transform.eulerAngles = new Vector3(0, 180 - RoomCube.Instance.cubeMesh.transform.eulerAngles.y, 0);
        // Reading the helper back after the turn stores the create pose in the turned frame, which
        // LoadAssets uses for placement.
        RoomCube.Instance.createPosition = cameraMola.transform.position;
        RoomCube.Instance.createRotation = cameraMola.transform.eulerAngles;

        Destroy(cameraMola);
    }

    public void SetPerspective()
    {
        perspectiveCubeInPosition = true;
    }

    /// <summary>
    /// Load camera parameter
    /// </summary>
    /// <param name="id"></param>
    public void LoadFromtemplate(int id)
    {
        // Copies template id's room geometry and poses into RoomCube and sets fromTemplate, which
        // ApplyFinalRotation and LoadAssets check; id must index roomTemplate.
        Debug.Log("CURRENT TEMPLATE :" + id);
        RoomCube.Instance.fromTemplate = true;
        RoomCube.Instance.createPosition = RoomCube.Instance.roomTemplate[id].createPosition;
        RoomCube.Instance.createRotation = RoomCube.Instance.roomTemplate[id].createRotation;
        RoomCube.Instance.altezzaSoffitto = RoomCube.Instance.roomTemplate[id].altezzaSoffitto;
        RoomCube.Instance.distanzaFondo = RoomCube.Instance.roomTemplate[id].distanzaFondo;
        RoomCube.Instance.altezzaPavimento = RoomCube.Instance.roomTemplate[id].altezzaPavimento;
        RoomCube.Instance.pareteSinistra = RoomCube.Instance.roomTemplate[id].pareteSinistra;
        RoomCube.Instance.pareteDestra = RoomCube.Instance.roomTemplate[id].pareteDestra;
        RoomCube.Instance.cubeMesh.transform.position = RoomCube.Instance.roomTemplate[id].roomPosition;
        RoomCube.Instance.cubeMesh.transform.eulerAngles = RoomCube.Instance.roomTemplate[id].roomRotation;
        // Resets the screen height so a following RoomHSetted gives 1.
        heightBasedOnScreen = 3;
        Camera.main.transform.eulerAngles = RoomCube.Instance.roomTemplate[id].cameraRotation;
    }

    /// <summary>
    /// Works like LoadFromtemplate, but reads saved room information whose vectors are stored as
    /// floats and converted through FloatToVector.
    /// </summary>
    public void LoadFromRoomInfo(UI_SceneManager.RoomInformation roomInformation)
    {
        Debug.Log("CURRENT ROOM :" + roomInformation._name);
        RoomCube.Instance.fromTemplate = true;
        RoomCube.Instance.createPosition = UI_SceneManager.FloatToVector(roomInformation.createPosition);
        RoomCube.Instance.createRotation = UI_SceneManager.FloatToVector(roomInformation.createRotation);
        RoomCube.Instance.altezzaSoffitto = roomInformation.altezzaSoffitto;
        RoomCube.Instance.distanzaFondo = roomInformation.distanzaFondo;
        RoomCube.Instance.altezzaPavimento = roomInformation.altezzaPavimento;
        RoomCube.Instance.pareteSinistra = roomInformation.pareteSinistra;
        RoomCube.Instance.pareteDestra = roomInformation.pareteDestra;
        RoomCube.Instance.cubeMesh.transform.position = UI_SceneManager.FloatToVector(roomInformation.roomPosition);
        RoomCube.Instance.cubeMesh.transform.eulerAngles = UI_SceneManager.FloatToVector(roomInformation.roomRotation);
        heightBasedOnScreen = 3;
        Camera.main.transform.eulerAngles = UI_SceneManager.FloatToVector(roomInformation.cameraRotation);
    }

    private string TEMP_RESOURCES;
    private GammaVersione TEMP_GV;

    /// <summary>
    /// In orbit mode with items already in the scene, the request is kept in TEMP_RESOURCES and
    /// TEMP_GV and each item is asked to delete itself and create again;
    /// CreateSimpleCubeWithSizeViaTEMP reads those fields. In every other case the asset loads
    /// directly and this coroutine waits for it.
    /// </summary>
    public IEnumerator CreateSimpleCubeWithSize(string resourcesName, GammaVersione gv)
    {
        if (CustomizableRoomLogic.orbitRoom)
        {
            UI_ContentItemSelectable[] objInScene = FindObjectsOfType<UI_ContentItemSelectable>();
            if (objInScene != null && objInScene.Length > 0)
            {
                foreach (UI_ContentItemSelectable item in objInScene)
                {
                    Debug.Log("DELETE " + item.sceneObject.transform.name);
                    // The fields hold a single pending request, so a later call made before it is
                    // used replaces it.
                    TEMP_RESOURCES = resourcesName;
                    TEMP_GV = gv;
                    item.DeleteCurrentAndCreate();
                }
            }
            else
            {
                yield return StartCoroutine(LoadAssets(resourcesName, gv));
            }
        }
        else
        {
            yield return StartCoroutine(LoadAssets(resourcesName, gv));
        }
        yield return null;
    }

    public IEnumerator CreateSimpleCubeWithSizeViaTEMP()
    {
        yield return StartCoroutine(LoadAssets(TEMP_RESOURCES, TEMP_GV));
        Debug.Log("CreateSimpleCubeWithSizeViaTEMP");
    }


    /// <summary>
    /// Loads one furniture piece from an asset bundle file in persistentDataPath and builds it in
    /// the scene. From here to the end inCreation is true and the loading screen shows. Meshes sit
    /// on the NotRender layer while their materials change and return to Default once placed. Disk
    /// reads, bundle loading and thumbnail loading all yield, so the work spans several frames and
    /// is started with StartCoroutine.
    /// </summary>
    public IEnumerator LoadAssets(string resourcesName, GammaVersione gv)
    {
        Debug.Log("LoadAssets RESOURCE NAME :" + resourcesName);
        foreach (GammaBloccoRivestimenti gammaRiv in gv.partiDaRivestire)
        {
            foreach (string s in gammaRiv.allBlockMesh)
            {
                Debug.Log("MESH :" + s + " MATERIAL:(" + gammaRiv.default_mat_category + ")(" + gammaRiv.default_mat_name + ")(" + gammaRiv.material_name + ")");
            }
        }

        //ASSETBUNDLE LOAD 
        inCreation = true;
        DeviceHandler.Instance.ShowLoading(true);



        var roomTemplate = FindObjectOfType(typeof(RoomTemplate)) as RoomTemplate;

        // Furniture needs a room, so when none was created and no RoomTemplate exists, a demo room
        // is built first.
        if (!RoomCube.Instance.isRoomCreated && roomTemplate == null)
        {
            RoomCube.Instance.CreateDemoRoom();
        }


        byte[] bundleBytes = new byte[0];
        // File.Open throws if the file does not exist.
        using (FileStream fs = File.Open(Application.persistentDataPath + "/" + resourcesName, FileMode.Open, FileAccess.Read))
        {
            bundleBytes = new byte[fs.Length];
            int offset = 0, count;

            // The array is as long as the file, so one Read normally fills it; each further pass
            // yields a frame and reads on after the bytes already read.
            while ((count = fs.Read(bundleBytes, offset, bundleBytes.Length - offset)) > 0)
            {
                offset += count;
                yield return null;
            }
        }

        // Polled once per frame until the bundle is ready.
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(bundleBytes);
        while (!acr.isDone)
        {
            yield return null;
        }


        AssetBundle bundle = acr.assetBundle;

        string model_version = gv.assetName;
        // The prefab and its occlusion material share gv.assetName; the material name is tried
        // first with a capitalised prefix, then with a lowercase one.
        UnityEngine.Object asset = bundle.LoadAsset(model_version);

        Material bundleOcclusion = (Material) bundle.LoadAsset("_Material_occlusion_" + model_version);
        if (bundleOcclusion == null)
        {
            bundleOcclusion = (Material) bundle.LoadAsset("_material_occlusion_" + model_version);
        }


        // Material is a reference type, so this is occlusionMaterial itself. The detail map and UV
        // set copied below change that shared material, and each later Instantiate copies them.
        Material mtocclusionMaterial = occlusionMaterial;

        mtocclusionMaterial.SetTexture("_DetailAlbedoMap", bundleOcclusion.GetTexture("_DetailAlbedoMap"));
        mtocclusionMaterial.SetFloat("_UVSec", bundleOcclusion.GetFloat("_UVSec"));

        GameObject cube = Instantiate(asset) as GameObject;

        foreach (Transform g in cube.GetComponentsInChildren<Transform>())
        {
            // Hidden layer while the materials are swapped; it is set back to Default after
            // placement.
            g.gameObject.layer = LayerMask.NameToLayer("NotRender");
        }
       
        if (CustomizableRoomLogic.orbitRoom)
        {
            Debug.Log("ATTACH :" + cube.transform.name);
            MouseOrbitImproved.instance.Follow(true, cube.transform);
        }
        else
        {
            MouseOrbitImproved.instance.Follow(false, null);
        }
        foreach (Renderer render in cube.GetComponentsInChildren<Renderer>())
        {
            // Shadow meshes without a texture are hidden; textured ones get shadowShader.
            if (render.transform.name.ToLower().Contains("shadow") && render.material.mainTexture == null)
            {
                render.enabled = false;                
            }
            else if(render.transform.name.ToLower().Contains("shadow"))
            {
                render.material.shader = shadowShader;
            }

            // Custom materials are keyed by the first space-separated word of the lowercased
            // renderer name. A custom material without a detail map first causes the renderer to
            // get the no-lights material, or the stitching one when its _Mode is 2. A copy of the
            // custom material is then applied through ApplyNewMaterial under the name custom.
            string[] nameWords = render.transform.name.ToLower().Split(' ');
            if (CoveringManagement.Instance.customMaterials.ContainsKey(nameWords[0]))
            {
                if (CoveringManagement.Instance.customMaterials[nameWords[0]].GetTexture("_DetailAlbedoMap") == null)
                {
                    if (CoveringManagement.Instance.customMaterials[nameWords[0]].GetFloat("_Mode") != 2)
                    {
                        render.material = occlusionMaterialNoLights;
                    }
                    else
                    {
                        render.material = stitchingMaterial;
                    }
                }


                MeshRenderer[] m = new MeshRenderer[1];
                m[0] = render.GetComponent<MeshRenderer>();
                ObjectModify.Instance.ApplyNewMaterial(Instantiate(CoveringManagement.Instance.customMaterials[nameWords[0]]),
                    m,"custom");
            }
        }        

        UI_RoomUtility.isEmpty = false;

        // New parent that carries the SelectableObject. The model sits at its origin, and
        // Time.time gives each load a different name.
        GameObject container = new GameObject();
                

        cube.transform.position = Vector3.zero;
        container.transform.position = Vector3.zero;

        cube.transform.parent = container.transform;
        container.transform.name = "#Instance_" + Time.time;

        var so = container.GetComponent<SelectableObject>();

        if (so == null)
        {
            so = container.AddComponent<SelectableObject>();
        }

        so.assetPath = resourcesName;
        so.furniture = new Furniture();

        so.rotableTransform = cube.transform;
        so.furniture.coveringParts = new CoveringParts();
        so.furniture.coveringParts.allAvailablePart = new List<CoveringOBJ>();

        MeshRenderer[] mrs = cube.GetComponentsInChildren<MeshRenderer>();

        // Each covering block becomes a CoveringOBJ that collects every renderer whose first name
        // word equals a mesh name's first word. This match is case-sensitive, unlike the
        // lowercased custom-material lookup above.
        foreach (GammaBloccoRivestimenti gbr in gv.partiDaRivestire)
        {
            CoveringOBJ c = new CoveringOBJ();

            c.material_name = gbr.material_name;
            c.default_mat_category = gbr.default_mat_category;
            c.default_mat_name = gbr.default_mat_name;
            c.isAccessories = gbr.isAccessories;
            c.availableMaterials = gbr.availableMaterials;
            c.light = gbr.light;
            c.oneMaterial = gbr.oneMaterial;
            c.usableMaterials = gbr.usableMaterials;

            //Tutte LIST MESH DA RIVESTIRE 
            foreach (string s in gbr.allBlockMesh)
            {
                foreach (MeshRenderer m in mrs)
                {
                    if (m.transform.name.Split(' ')[0] == s.Split(' ')[0])
                    {
                        Renderer render = m.GetComponent<Renderer>();

                        // Lit blocks get a copy of the prepared occlusion material. Unlit ones get
                        // a copy of the no-lights material, and their category loses the _nolight
                        // suffix before the lookups below.
                        if (c.light)
                        {
                            render.material = Instantiate(mtocclusionMaterial);

                        }
                        else
                        {
                            render.material = Instantiate(occlusionMaterialNoLights);
                            c.default_mat_category = c.default_mat_category.Replace("_nolight", string.Empty);
                        }

                        MeshRenderer[] _mr = new MeshRenderer[1];
                        _mr[0] = m;

                        Dictionary<string, Sprite> myThumbs = new Dictionary<string, Sprite>();

                        //Carica materiale di default
                        if (c.default_mat_name != "null" && !CoveringManagement.Instance.loadMaterials.ContainsKey(c.default_mat_category)
                        )
                        {
                            foreach (string key in CoveringManagement.Instance.allThumb.Keys)
                            {
                                Destroy(CoveringManagement.Instance.allThumb[key]);
                            }

                            CoveringManagement.Instance.allThumb.Clear();

                            if (File.Exists(Application.persistentDataPath + "/materials/" +
                                            c.default_mat_category + ".valnomex"))
                            {
                                yield return StartCoroutine(
                                    CoveringManagement.Instance.LoadThumbForMaterial(c.default_mat_category));

                            }
                            else
                            {
                                yield return null;
                                Debug.LogWarning("MATERIAL :" + c.default_mat_category + " NOT FOUND!!");
                            }
                        }


                        // Applies the default material by name to this single renderer.
                        ObjectModify.Instance.ApplyNewMaterial(null, _mr, c.default_mat_name);


                        c.allRenderer.Add(m);
                    }
                }

                // Finds the main category whose subcategories contain the last loaded asset. When
                // several match the last one wins, and when none match the category stays empty.
                List<string> allKeys =
                    CoveringManagement.Instance.rivestimentiMain.Keys.ToList();

                string mainCategory = string.Empty;

                foreach (string hs in allKeys.Where(hs =>
                    CoveringManagement.Instance.rivestimentiMain[hs].sottoCategoriaRivestimenti
                        .ContainsKey(CoveringManagement.Instance.lastLoadedAsset)))
                {
                    mainCategory = hs;
                }


                // meshes is c.allRenderer itself, not a copy, so the stored entry also sees
                // renderers added for later mesh names.
                ChangedParts cp = new ChangedParts
                {
                    meshes = c.allRenderer,
                    main_category = mainCategory,
                    second_name = CoveringManagement.Instance.lastLoadedAsset,
                    third_material = c.default_mat_name
                };

                if (CoveringManagement.Instance.allChangedParts.ContainsKey(cp.meshes))
                {
                    CoveringManagement.Instance.allChangedParts[cp.meshes] = cp;
                }
                else
                {
                    CoveringManagement.Instance.allChangedParts.Add(cp.meshes, cp);
                }
            }
            
            so.furniture.coveringParts.allAvailablePart.Add(c);
        }

        so.furniture.myVersione = gv;


        // Setup runs once the covering parts and the version are filled in, before scaling and
        // placement.
        so.Setup();

        // Multiplies the existing scale, unlike UpdateOldValue, which sets it.
        container.transform.localScale *= customScaler;

        var ps = RoomCube.Instance.bottomSphere.transform.position;

        // Placement order: first a pose stored with the version, then the template pose at the
        // bottom sphere's height, then a default spot.
        if (gv.assetPosition != null)
        {
            Debug.Log("POSITION BY FILE");
            container.transform.position = UI_SceneManager.FloatToVector(gv.assetPosition);

            so.rotableTransform.rotation = Quaternion.Euler(UI_SceneManager.FloatToVector(gv.assetRotation));
        }
        else if (RoomCube.Instance.fromTemplate)
        {
            Debug.Log("POSITION BY TEMPLATE");
            // A DeviceHandler create point takes precedence over RoomCube's stored pose. Both keep
            // only x and z and take y from the bottom sphere.
            if (DeviceHandler.Instance.createPosition != null)
            {
                container.transform.position = new Vector3(DeviceHandler.Instance.createPosition.transform.position.x,
                    ps.y, DeviceHandler.Instance.createPosition.transform.position.z);
                so.rotableTransform.rotation = DeviceHandler.Instance.createPosition.transform.rotation;
            }
            else
            {
                container.transform.position = new Vector3(RoomCube.Instance.createPosition.x, ps.y,
                    RoomCube.Instance.createPosition.z);
                so.rotableTransform.eulerAngles = RoomCube.Instance.createRotation;
            }
        }
        else
        {
            Debug.Log("POSITION BY DEFAULT");
            // The default z lies halfway between the bottom sphere and the camera, pushed back by
            // the object's depth. Example: camera z -10, sphere z 0 and depth 0.5 give -5 + 0 +
            // 0.5 = -4.5.
            container.transform.position = new Vector3(ps.x, ps.y,
                (Camera.main.transform.position.z - ps.z) / 2f + ps.z + so.getDeepSize);

            so.rotableTransform.rotation = RoomCube.Instance.cubeMesh.transform.rotation;
        }

        foreach (Transform g in cube.GetComponentsInChildren<Transform>())
        {
            g.gameObject.layer = LayerMask.NameToLayer("Default");
        }



        // Unload(false) frees the bundle but keeps the instantiated objects; unused assets and
        // managed memory are released after it.
        bundle.Unload(false);
        Resources.UnloadUnusedAssets();
        GC.Collect();
        DeviceHandler.Instance.ShowLoading(false);
        inCreation = false;
        UI_Inspector.instance.AddNewItem(so);
        
        //activa o crea multyPlane
        if (CustomizableRoomLogic.orbitRoom)
        {
            //si disattiva quello vecchio
            if (multyPlane != null)
            {
                multyPlane.SetActive(false);
            }

            // Each new orbit item gets its own shadow plane under the model, turned 90 degrees
            // about X and 180 about Y and scaled by 8.
            GameObject planeShadow =
                Instantiate(Resources.Load("#MultyPlane", typeof(GameObject))) as GameObject;
            planeShadow.transform.SetParent(cube.transform);
            planeShadow.transform.localPosition = Vector3.zero;
            planeShadow.transform.localEulerAngles = new Vector3(90, 180, 0);
            planeShadow.transform.localScale = Vector3.one*8;
        }
    }

    public void SetMultyPlane()
    {
        Debug.Log("SetMultyPlane: " + CustomizableRoomLogic.orbitRoom);
        // Caches the scene's #MultyPlane and the orbit camera pose only on the first call in orbit
        // mode; ShowMultyPlane restores that pose.
        if (CustomizableRoomLogic.orbitRoom && multyPlane == null)
        {
            multyPlane = GameObject.Find("#MultyPlane");
            cameraStartPostion = MouseOrbitImproved.instance.orbitCamera.transform.position;
            cameraStartRotation = MouseOrbitImproved.instance.orbitCamera.transform.rotation;
        }
    }

    public void ShowMultyPlane()
    {
        if (CustomizableRoomLogic.orbitRoom && multyPlane != null)
        {
            multyPlane.SetActive(true);
            MouseOrbitImproved.instance.orbitCamera.transform.position = cameraStartPostion;
            MouseOrbitImproved.instance.orbitCamera.transform.rotation = cameraStartRotation;
        }
    }


    /// <summary>
    /// Screenshot on Windows
    /// </summary>
    private IEnumerator TakePicture()
    {
        // The flag stops overlapping calls from capturing twice; one frame passes before the
        // capture.
        if (!takingPictures)
        {
            takingPictures = true;
            yield return null;
            Application.CaptureScreenshot(ScreenShotName(Screen.width, Screen.height));
            takingPictures = false;
        }
    }

    private void CheckPositionFloor()
    {
        if (selected == null)
        {
            return;
        }

        //PosizionaX e Z overFloor
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // When the ray hits nothing, the previous instancePoint is used again.
        if (Physics.Raycast(ray, out hit))
        {
            Debug.DrawLine(ray.origin,hit.point);
            instancePoint = hit.point;
        }

        // Only x and z follow the cursor; the height stays at the room's middle point.
        Vector3 finalPosition = new Vector3(instancePoint.x, RoomCube.Instance.middlePoint.y, instancePoint.z);
        selected.transform.position = finalPosition;


        // Releasing the left button ends positioning and marks the point as set.
        if (Input.GetMouseButtonUp(0))
        {
            startPositioning = false;
            instancePointSetted = true;
        }
    }

    public static string ScreenShotName(int width, int height)
    {
        // Writes into a screenshots folder beside the data folder. The timestamp only goes down to
        // seconds, so two shots in the same second get the same name.
        return string.Format("{0}/../screenshots/screen_{1}x{2}_{3}.png",
            Application.dataPath,
            width, height,
            DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}

/// <summary>
/// Serializable record of one covering change: its renderers, main category, subcategory and
/// material name.
/// </summary>
[Serializable]
public class ChangedParts
{
    public List<MeshRenderer> meshes = new List<MeshRenderer>();
    public string name = string.Empty;
    public string main_category = string.Empty;
    public string second_name = string.Empty;
    public string third_material = string.Empty;
}

/// <summary>
/// A covering block together with the renderers it matched in the scene.
/// </summary>
[Serializable]
public class CoveringOBJ : GammaBloccoRivestimenti
{
    public List<MeshRenderer> allRenderer = new List<MeshRenderer>();
}
