using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class ObjectModify : MonoBehaviour
{
    // Variabili statiche
    public static ObjectModify Instance;

    [Serializable]
    public class SingleOBJ
    {
        public Material[] oldMaterials;
        public MeshRenderer mesh;
        public string name = string.Empty;
    }

    public Shader selectionShader;//Selection shader
    public GameObject selected;//HighlightObject
    public SelectableObject lastSelected;
    public Color outlineColor = Color.white;//Outliner Color

    [Serializable]
    public class ShiftParametre
    {
        public float horizontalSpeed = 1.0F;
        public float verticalSpeed = 1.0F;
        public float upDown = 1.0F;
        public float horizontalSpeedROTATION = 3.0F;
        public float scaleSpeed = 0.3F;
    }

    public LayerMask distanceLayer;

    public ShiftParametre shiftParam = new ShiftParametre();
    [HideInInspector] public List<SingleOBJ> selectedObjectTemp = new List<SingleOBJ>();

    public RectTransform buttonInfo;
    public RectTransform[] positionRotation;

    public Camera viewCamera;

    public Vector2 guiSize;

    internal CoveringOBJ toCover;

    public bool infoBar = false;
    public UI_ClickViaScript openBar;
    private int clickNumber = 0;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        guiSize = new Vector2(50f * Screen.width / 1024f, 50f * Screen.width / 1024f);

        buttonInfo.sizeDelta = guiSize;
        foreach(RectTransform t in positionRotation) {
            t.sizeDelta = guiSize;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(CustomizableRoomLogic.orbitRoom) return;

        if(Input.GetMouseButtonDown(0)) {
            SelectionCheck();
        }
    }

    public void UpdateGUIRoom()
    {
        // Lato sinistro
        SetGUIOnScreen(RoomCube.Instance.rotationControllerSX.transform.position, ref positionRotation[0]);
        // Lato destro
        SetGUIOnScreen(RoomCube.Instance.rotationControllerDX.transform.position, ref positionRotation[1]);
        // Sopra
        SetGUIOnScreen(RoomCube.Instance.topSphere.transform.position, ref positionRotation[2]);
        // Sotto
        SetGUIOnScreen(RoomCube.Instance.bottomSphere.transform.position, ref positionRotation[3]);
    }

    void SetGUIOnScreen(Vector3 worldPosition, ref RectTransform _sprite, bool clampOnScreen = false)
    {
        Vector2 centerToPoint = viewCamera.WorldToScreenPoint(worldPosition);
        Vector3 destination = Vector2.zero;
        if(clampOnScreen) {
            destination = new Vector3(Mathf.Clamp(centerToPoint.x, guiSize.x, Screen.width - guiSize.x), Mathf.Clamp(-Screen.height + centerToPoint.y, -Screen.height + guiSize.y, guiSize.y), 0);
        }
        else {
            destination = new Vector3(centerToPoint.x, -Screen.height + centerToPoint.y, 0);
        }
        _sprite.anchoredPosition = destination;
    }

    private void SelectionCheck()
    {
        Vector2 touch = Vector2.zero;
        if(Input.touchCount > 0) {
            touch = Input.touches[0].position;
        }
        else {
            touch = Input.mousePosition;
        }

        if(touch.y < GUIManager.Instance.closeBar.position.y || GUIManager.Instance.dialogActive.activeInHierarchy) {
            return;
        }

        bool doRaycast = true;

        if(selected != null) {
            
            Vector2 touch2 = Vector2.zero;
            if(Input.touchCount > 0) {
                touch2 = Input.touches[0].position;
            }
            else {
                touch2 = Input.mousePosition;
            }
            Rect infoButtonRect = new Rect(buttonInfo.position.x - buttonInfo.rect.width, buttonInfo.position.y - buttonInfo.rect.height, buttonInfo.rect.width * 2, buttonInfo.rect.height * 2);

            if(infoButtonRect.Contains(touch2)) {
                doRaycast = false;
            }
            else if(ObjectInformation.Instance._active && touch2.x >= Screen.width - Screen.width / 6) {
                doRaycast = false;
            }
            else {
                ObjectInformation.Instance.ShowINFO();
            }
        }

        if(doRaycast) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if(Physics.Raycast(ray, out hit)) {
                SelectableObject selectable = hit.transform.root.GetComponentInChildren<SelectableObject>();

                if(selectable != null) {
                    
                    if(selected == null || selected != hit.transform.gameObject) {
                        
                        if(selected != null)
                        {
                            DisableSelection();

                            selected = null;
                        }

                        selected = hit.transform.root.gameObject;
                        lastSelected = selected.GetComponent<SelectableObject>();//Get the selected objects data as a variable
                        ReplaceWithSelectShader();
                        ActiveSelection(hit.transform.gameObject);
                        buttonInfo.gameObject.SetActive(true);
                    }
                    else if(selected != hit.transform.root.gameObject) {
                        DisableSelection();
                        ObjectInformation.Instance.Close();
                    }
                }
                else {
                    StartCoroutine(DisableSelectionTouch());
                }
            }
        }
    }
    //Disable selection on touch
    IEnumerator DisableSelectionTouch()
    {
        yield return new WaitForSeconds(0.2f);
        if(Input.touchCount == 2)
            yield break;

        buttonInfo.gameObject.SetActive(false);
        DisableSelection();
        selected = null;
        ObjectInformation.Instance.Close();
    }

    public void ActiveSelection(GameObject t)
    {
        ActiveSelection(t, true);
    }
    public void ActiveSelection(GameObject t, bool selectParent)
    {
        // Simula il bottone del mobile selezionato dalla lista
        GameObject father = t; 
        if(selectParent) {
            // Se è impostato per selezionare anche il padre allora dallo spot predefinito all'inizio
            father = t.transform.parent.gameObject;
        }

        UI_ContentItemSelectable[] items = GUIManager.Instance.mainGUISelection.gameObject.GetComponentsInChildren<UI_ContentItemSelectable>();
        foreach(UI_ContentItemSelectable c in items) {
            Debug.Log("c.sceneObject: " + c.sceneObject.name);
            if(c.sceneObject == father) {
                Debug.Log("c.gameObject: " + c.gameObject.name);
                Button button = c.gameObject.GetComponent<Button>();
                button.onClick.Invoke();
                GUIManager.Instance.mainGUISelection.SelectButton(button);
            }
        }

        clickNumber++;
        StartCoroutine(ResetClickNumber());
        if(clickNumber == 2) {
            OpenSidebar();
        }
    }
    IEnumerator ResetClickNumber()
    {
        yield return new WaitForSeconds(0.2f);
        clickNumber = 0;
    }
    public void OpenSidebar()
    {
        openBar.ClickViaScript();
    }
    public void DisableSelection()
    {
        if(selected == null)//If there is no selected object
            return;
        RestoreMaterials();//Restore selected materials
    }

    public void ReplaceWithSelectShader()//Replace with selection shader
    {
        selectedObjectTemp.Clear();
        MeshRenderer[] meshRendererObj = selected.GetComponentsInChildren<MeshRenderer>();

        for(int i = 0; i < meshRendererObj.Length; i++) {
            if(!meshRendererObj[i].transform.name.ToLower().Contains("shadow")) {

                SingleOBJ s = new SingleOBJ();
                s.mesh = meshRendererObj[i];
                s.oldMaterials = meshRendererObj[i].sharedMaterials;
                selectedObjectTemp.Add(s);

                Material selectionMaterial = new Material(selectionShader);
                selectionMaterial.color = outlineColor;
                selectionMaterial.SetColor("_SpecColor", Color.black);
                selectionMaterial.SetFloat("_Glossiness", 0);
                selectionMaterial.name = "_Emission" + meshRendererObj[i].sharedMaterial.name;
                meshRendererObj[i].material = selectionMaterial;
            }
        }
    }

    public void ApplyNewMaterial(Material nMat, MeshRenderer[] mrs, string def)
    {
        if(def == "null") {
            def = CoveringManagement.Instance.defaulMaterials[0];
        }
        def = def.ToLower();
        Debug.Log("def: " + def);

        if(mrs == null) {
            // Se il materiale è nel mapping usa anche quello, altrimenti usa solo quello directory
            if(CoveringManagement.Instance.loadMaterials.ContainsKey(def)) {
                nMat = CoveringManagement.Instance.loadMaterials[def];
            }
            else {
                nMat = (Material)Resources.Load("Materials/" + def, typeof(Material));
            }
            mrs = toCover.allRenderer.ToArray();
        }
        else if(def != "custom") {
            // Se il materiale è nel mapping usa anche quello, altrimenti usa solo quello directory
            if(CoveringManagement.Instance.loadMaterials.ContainsKey(def)) {
                nMat = CoveringManagement.Instance.loadMaterials[def];
            }
            else {
                nMat = (Material)Resources.Load("Materials/" + def, typeof(Material));
            }
        }

        for(int i = 0; i < mrs.Length; i++) {
            if(nMat == null) {
                continue;
            }

            if(mrs[i].transform.name != "SHADOW") {
                if(nMat.GetFloat("_Mode") == 2) {
                    mrs[i].material = Instantiate(CameraSetup.Instance.stitchingMaterial);
                }

                mrs[i].material.SetFloat("_Mode", nMat.GetFloat("_Mode"));
                mrs[i].material.SetColor("_Color", nMat.GetColor("_Color"));
                mrs[i].material.SetTexture("_MainTex", nMat.GetTexture("_MainTex"));
                mrs[i].material.SetTextureScale("_MainTex", nMat.GetTextureScale("_MainTex"));
                mrs[i].material.SetFloat("_Glossiness", nMat.GetFloat("_Glossiness"));
                if(nMat.HasProperty("_SpecColor"))
                    mrs[i].material.SetColor("_SpecColor", nMat.GetColor("_SpecColor"));
                mrs[i].material.SetFloat("_BumpScale", nMat.GetFloat("_BumpScale"));
                mrs[i].material.SetTexture("_BumpMap", nMat.GetTexture("_BumpMap"));
                mrs[i].material.SetFloat("_Parallax", nMat.GetFloat("_Parallax"));
                mrs[i].material.SetTexture("_ParallaxMap", nMat.GetTexture("_ParallaxMap"));
                mrs[i].material.SetFloat("_OcclusionStrength", nMat.GetFloat("_OcclusionStrength"));
                mrs[i].material.SetTexture("_OcclusionMap", nMat.GetTexture("_OcclusionMap"));
                mrs[i].material.SetColor("_EmissionColor", nMat.GetColor("_EmissionColor"));
                mrs[i].material.SetTexture("_EmissionMap", nMat.GetTexture("_EmissionMap"));
                mrs[i].material.SetTexture("_DetailMask", nMat.GetTexture("_DetailMask"));
                mrs[i].material.SetTexture("_DetailNormalMap", nMat.GetTexture("_DetailNormalMap"));
                mrs[i].material.SetFloat("_UVSec", 1);
            }
            else {
                if(mrs[i].material.mainTexture == null) {
                    mrs[i].enabled = false;
                }
            }

        }
    }
    void RestoreMaterials()//Restore Materials 
    {
        if(selected == null) //If there is no selected object
            return;
        for(int i = 0; i < selectedObjectTemp.Count; i++) {
            Destroy(selectedObjectTemp[i].mesh.sharedMaterial);//Selection material
            selectedObjectTemp[i].mesh.materials = selectedObjectTemp[i].oldMaterials;//Restore old material
        }
        selectedObjectTemp.Clear();//Clear stored materials
    }

    public void Delete()
    {
        Destroy(lastSelected.gameObject);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}

public static class OffsetCamera
{
    public static void PanCamera(Camera cam, Vector2 perspectiveOffset)
    {
        Matrix4x4 m = cam.projectionMatrix;

        float w = 2f * cam.nearClipPlane / m.m00;
        float h = 2f * cam.nearClipPlane / m.m11;

        var left = -w / 2 - perspectiveOffset.x;
        var right = left + w;
        var bottom = -h / 2 - perspectiveOffset.y;
        var top = bottom + h;

        cam.projectionMatrix = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
    }

    private static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
    {
        float x = 2.0f * near / (right - left);
        float y = 2.0f * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0f * far * near) / (far - near);
        float e = -1.0f;
        Matrix4x4 m = new Matrix4x4();
        m[0, 0] = x; m[0, 1] = 0; m[0, 2] = a; m[0, 3] = 0;
        m[1, 0] = 0; m[1, 1] = y; m[1, 2] = b; m[1, 3] = 0;
        m[2, 0] = 0; m[2, 1] = 0; m[2, 2] = c; m[2, 3] = d;
        m[3, 0] = 0; m[3, 1] = 0; m[3, 2] = e; m[3, 3] = 0;
        return m;
    }
}

public class ResetDownload: MonoBehaviour
{
    void Start()
    {
        PlayerPrefs.DeleteAll();
    }
}

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    // do it
    void Start()
    {
        // Get the mesh
        MeshFilter filter = transform.GetComponent(typeof(MeshFilter)) as MeshFilter;
        if(filter != null) {
            Mesh mesh = filter.mesh;

            var normals = mesh.normals;
            for(var i = 0; i < normals.Length; i++)
                normals[i] = -normals[i];
            mesh.normals = normals;

            // Reverse the triangles.
            for(var m = 0; m < mesh.subMeshCount; m++) {
                var triangles = mesh.GetTriangles(m);
                for(var i = 0; i < triangles.Length; i += 3) {
                    var temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }

            for(var i = 0; i < normals.Length; i++)
                normals[i] = -normals[i];
            mesh.normals = normals;
        }
        else {
            Debug.LogError("No mesh filter!");
        }
    }
}
