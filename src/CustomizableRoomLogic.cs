/*
 * Handles room templates, floor and wall material lists, and the camera shift animation. At Start
 * it adds a grid button for each available template. CreateTemplate and CreateTemplateFromFile
 * instantiate a room prefab from Resources, add its cameras to cameraShift and switch orbit mode
 * and the save button. The four list handlers rebuild thumbnail buttons in the area
 * CoveringManagement also uses, resizing its shared bar and hiding its secondary panel.
 * ShiftCamera runs three parallel iTween value tweens whose named callbacks apply each value to
 * the plane or the scene camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CustomizableRoomLogic : MonoBehaviour {

    public Template[] templates;
	public MaterialWithThumb[] floorMaterials;
	public MaterialWithThumb[] wallMaterials;
	public MaterialWithThumb[] fwcolors;
	public Color[] wallColors;

    public RoomTemplate myRoomTemplate;
    public bool use3D;
    public ReflectionProbe genericReflectionProbe;

    public Transform templateScrollParent;
    public GameObject roomTemplateOBJ;
    public GameObject room_grid_template;
    public Transform textureScrollBar;
    public GameObject textureColorTemplate;
    public CameraShif cameraShift;

    public Camera sceneCamera;

    public static CustomizableRoomLogic Instance;

    /// <summary>
    /// Static flag set by both template creation methods from the template's orbit setting.
    /// </summary>
    public static bool orbitRoom;

	/// <summary>
	/// Owned here, but CoveringManagement also destroys these buttons and clears the list before
	/// building its own.
	/// </summary>
	internal List<GameObject> allThumbCreate = new List<GameObject>();

	void Awake(){

		Instance = this;
	}

	void Start(){
		
		PopulateTemplateGRID();
	}

    public void CreateTemplateFromFile(UI_SceneManager.RoomInformation room_info, Texture2D backgroundImage)
    {
		// Always instantiates the "3DTemplate_Empty" prefab; the room data comes from room_info
		// and the picture from backgroundImage.
		GameObject roomObject = Instantiate(Resources.Load("3DTemplate_Empty", typeof(GameObject))) as GameObject;

		myRoomTemplate = roomObject.GetComponent<RoomTemplate>();

        // Set before CreateBackground is called; is3D is read only after both steps.
        myRoomTemplate.pictureBG = backgroundImage;


        myRoomTemplate.CreateBackground();
        use3D = myRoomTemplate.is3D;
        if (use3D)
        {
            Debug.LogWarning("Template Built In");
        }
        else
        {
            Debug.LogWarning("Custom Room(camera/image)");
        }

        RoomCube.Instance.GoToSettedFromFile(room_info);

        // Header 0 is visible only for 3D rooms and header 1 is always hidden, so the array needs
        // at least two entries.
        RoomCube.Instance.headersToHideOnDemo[0].SetActive(use3D);
        RoomCube.Instance.headersToHideOnDemo[1].SetActive(false);

        Camera[] cameras = roomObject.GetComponentsInChildren<Camera>();
        // Cameras are appended and the list is never cleared here, so each created room adds its
        // cameras to those already present.
        foreach (Camera c in cameras)
        {
            cameraShift.cameras.Add(c);
        }
        // Orbit rooms enable camera following and hide the save button; other rooms do the
        // opposite.
        if (myRoomTemplate.orbit)
        {

            orbitRoom = true;
            MouseOrbitImproved.instance.Follow(true, null);
            GUIManager.Instance.buttonSaveScene.SetActive(false);

        }
        else
        {

            orbitRoom = false;

            MouseOrbitImproved.instance.Follow(false, null);
            GUIManager.Instance.buttonSaveScene.SetActive(true);
        }

    }
    public void CreateTemplate(string ind)
    {
        GameObject roomObject = Instantiate(Resources.Load(ind, typeof(GameObject))) as GameObject;

        myRoomTemplate = roomObject.GetComponent<RoomTemplate>();
        myRoomTemplate.CreateBackground();
        use3D = myRoomTemplate.is3D;

        // A templateDataIndex of 0 or less skips GoToSetted.
        if (myRoomTemplate.templateDataIndex > 0)
        {
            RoomCube.Instance.GoToSetted(myRoomTemplate.templateDataIndex);
        }
        

        RoomCube.Instance.headersToHideOnDemo[0].SetActive(use3D);
        RoomCube.Instance.headersToHideOnDemo[1].SetActive(false);

        Camera[] cameras = roomObject.GetComponentsInChildren<Camera>();
        foreach (Camera c in cameras)
        {
            cameraShift.cameras.Add(c);
        }
        if (myRoomTemplate.orbit)
        {

            orbitRoom = true;
            MouseOrbitImproved.instance.Follow(true, null);
            // Unlike the file-based path, orbit rooms built from a template also unsubscribe input
            // events and set up multiple planes.
            InputLogic.Instance.UnsubscribeEvent();
            GUIManager.Instance.buttonSaveScene.SetActive(false);
            CameraSetup.Instance.SetMultyPlane();
        }
        else
        {

            orbitRoom = false;
            MouseOrbitImproved.instance.Follow(false, null);
            GUIManager.Instance.buttonSaveScene.SetActive(true);
        }

    }

    /// <summary>
    /// Toggle handlers ignore the off event. Floor and wall each offer their own materials or the
    /// shared fwcolors, and they differ only in the function name sent on click.
    /// </summary>
    public void CreateRoomTextureListFLOOR(bool isON){

		if (!isON)
			return;

		CreateListofThumbs(floorMaterials, "LoadFloorTexture");
	}

	public void CreateRoomColorListFLOOR(bool isON){
		
		if (!isON)
			return;

		CreateListofThumbs(fwcolors, "LoadFloorTexture");
	}

	public void CreateRoomTextureListWall(bool isON){
		
		if (!isON)
			return;

		CreateListofThumbs(wallMaterials, "LoadWallTexture");
	}

	public void CreateRoomColorListWall(bool isON){
		
		if (!isON)
			return;

		CreateListofThumbs(fwcolors, "LoadWallTexture");
	}

	void CreateListofThumbs(MaterialWithThumb[] allUsable, string _function){


        // Applies the barsizeMuri layout to CoveringManagement's bar and hides its secondary
        // panel.
        CoveringManagement.Instance.tetxureBarSize.anchoredPosition = new Vector2(GUIManager.Instance.barsizeMuri[0], CoveringManagement.Instance.tetxureBarSize.anchoredPosition.y);
        CoveringManagement.Instance.tetxureBarSize.sizeDelta = new Vector2(GUIManager.Instance.barsizeMuri[1], CoveringManagement.Instance.tetxureBarSize.sizeDelta.y);
        CoveringManagement.Instance.secondC.SetActive(false);

        if (allThumbCreate.Count>0){
			foreach (GameObject g in allThumbCreate){
				Destroy(g);
			}
		}
		
		// Previous buttons are destroyed before the new set is created.
		allThumbCreate.Clear();

		foreach (MaterialWithThumb st in allUsable){

			GameObject instantiated = Instantiate(textureColorTemplate, Vector3.zero, Quaternion.identity);
			instantiated.transform.SetParent(textureScrollBar);
			instantiated.transform.localScale = Vector3.one;
			instantiated.transform.name = st._name;

			Image[] images = instantiated.GetComponentsInChildren<Image>(true);
			// Picks the last Image whose GameObject name differs from the clone's new name, so the
			// root Image is skipped: with a root Image and a child "Thumb", the child wins. If
			// none differ, images[0] is used, so the template needs at least one Image.
			Image thumbRef  = images[0];

			foreach (Image img in images){
				
				if (img.gameObject.name != instantiated.name){
					
					thumbRef = img;
				}
				
			}

			thumbRef.sprite = st.thumb;

			Text[] labels = instantiated.GetComponentsInChildren<Text>(true);
			// Only the first Text found receives the display name.
			labels[0].text = st.displayName;

			ButtonBehaviorOnClick clickBehaviour = instantiated.GetComponent<ButtonBehaviorOnClick>();
			clickBehaviour.objName = st._name;
			// A click sends the material's _name to the handler named by _function.
			clickBehaviour.funtionName = _function;
            instantiated.SetActive(true);
            allThumbCreate.Add(instantiated);
		}

	}
	
	private void PopulateTemplateGRID(){
		
		foreach (Template t in templates){
			// Templates with isAvailable false get no button; every button's key is the template's
			// resourcesName.
			if (t.isAvailable){
                GameObject buttonObject = Instantiate(room_grid_template, Vector3.zero, Quaternion.identity);
                buttonObject.transform.SetParent(room_grid_template.transform.parent);
                buttonObject.transform.localScale = Vector3.one;

                UI_ContentItem buttonElement = buttonObject.GetComponent<UI_ContentItem>();
                buttonElement.content_text.text = t._name;
                buttonElement.content_image.texture = t.thumb;
                  
                    buttonElement.key = t.resourcesName;

                    buttonObject.SetActive(true);
            }
		
		}
		
	}

    public void ShiftCamera(bool reset) {

        // Returns quietly while the list is empty or its first camera is missing.
        if (cameraShift == null || cameraShift.cameras.Count == 0 || cameraShift.cameras[0] == null) { return; }
        float tempSHIFTRAWPlane = -cameraShift.yShiftValue / 2;
        float finaValueCameraPOS = cameraShift.finalValueCameraPOS;
		float finaValueCameraROT = cameraShift.finalValueCameraROT;

        float currentRatio = (float)Screen.width/Screen.height;
		float fourByThree = 1.3333334f;
        string dbg = "null";

        // Aspect ratios are compared as two-decimal strings: 1024x768 gives "1.33" and keeps the
        // default values, while 1920x1080 gives "1.78" and switches to the wide POSW/ROTW values.
        if (currentRatio.ToString("#.##") != fourByThree.ToString("#.##")) {
            dbg = "INTERNAL";
			finaValueCameraPOS = cameraShift.finalValueCameraPOSW;
			finaValueCameraROT = cameraShift.finalValueCameraROTW;
        }

        dbg+=cameraShift.startPlaneValue;
        // -1 marks that no rest position has been recorded yet, so the first call stores the
        // plane's current y.
        if(cameraShift.startPlaneValue == -1)
        {
            cameraShift.startPlaneValue = cameraShift.rawPlane.localPosition.y;
        }
        float currentPlaneValue = cameraShift.finaPlanelValue;
        // Reset returns the plane to its recorded start y and the camera's y position and x
        // rotation to 0.
        if (reset){
            tempSHIFTRAWPlane = cameraShift.yShiftValue / 2;
            currentPlaneValue = cameraShift.startPlaneValue;

            finaValueCameraPOS = 0f;
            finaValueCameraROT = 0f;
        }

        Debug.Log("Start Shift - reset: " + reset + " - procedure: " + dbg);

        // All three tweens share yShiftTIme and easing; each onupdate names a method on this
        // GameObject that receives the current value every frame.
        iTween.ValueTo(gameObject, iTween.Hash(
                                "from", cameraShift.rawPlane.localPosition.y,
                                "to", currentPlaneValue,
                                "time", cameraShift.yShiftTIme,
                                 "easetype", iTween.EaseType.easeInOutQuad,
                                "onupdate", "ShiftInTimePlane"));

        iTween.ValueTo(gameObject, iTween.Hash(
                                "from", sceneCamera.transform.localPosition.y,
                                "to", finaValueCameraPOS,
                                "time", cameraShift.yShiftTIme,
                                 "easetype", iTween.EaseType.easeInOutQuad,
                                "onupdate", "ShiftInTimeScenePOS"));


        iTween.ValueTo(gameObject, iTween.Hash(
                                "from", sceneCamera.transform.localEulerAngles.x,
                                "to", finaValueCameraROT,
                                "time", cameraShift.yShiftTIme,
                                 "easetype", iTween.EaseType.easeInOutQuad,
                                "onupdate", "ShiftInTimeSceneROT"));

        Debug.Log("END Shift");
		
	}


    /// <summary>
    /// Reset hides the header buttons and any other call shows them; without a HeaderSceneButton
    /// instance nothing happens.
    /// </summary>
    public void HeaderHideShow(bool reset)
    {
        if (HeaderSceneButton.Instance != null)
        {
            if (reset)
            {
                HeaderSceneButton.Instance.HideButtons();
            }
            else
            {
                HeaderSceneButton.Instance.ShowButtons();
            }
        }
    }


    /// <summary>
    /// Moves only the y coordinate, keeping the plane's x and z.
    /// </summary>
    void ShiftInTimePlane(float f){
        Vector3 planePosition = cameraShift.rawPlane.localPosition;
		cameraShift.rawPlane.localPosition = new Vector3(planePosition.x, f, planePosition.z);
        
    }

    void ShiftInTime(float f){
        
        
		// Every camera gets a viewport raised by f at full width and height, and the scene camera
		// is panned by f*0.155: f = 0.1 gives viewport y 0.1 and a pan of 0.0155.
		Rect viewport = new Rect(0,f,1,1);
		foreach( Camera c in cameraShift.cameras){
			c.rect = viewport;
		}
        OffsetCamera.PanCamera(sceneCamera, new Vector2(0, f*0.155f));


    }

    void ShiftInTimeScenePOS(float f)
    {
        // Changes only the camera's local y position.
        sceneCamera.transform.localPosition = new Vector3(sceneCamera.transform.localPosition.x, f, sceneCamera.transform.localPosition.z);
    }

    void ShiftInTimeSceneROT(float f)
    {
        // Changes only the camera's local x rotation.
        sceneCamera.transform.localEulerAngles = new Vector3(f, sceneCamera.transform.localEulerAngles.y, sceneCamera.transform.localEulerAngles.z);
    }

    [System.Serializable]
    public class CameraShif
    {
        public List<Camera> cameras;
        public Transform rawPlane;
        public float yShiftValue = 0.2f;
        public float yShiftTIme = 0.3f;
        public float finaPlanelValue = 150f;

        /// <summary>
        /// -1 means no start position has been recorded; ShiftCamera fills it in on first use.
        /// </summary>
        internal float startPlaneValue = -1f;
        public float finalValueCameraPOS = -0.1f;
        public float finalValueCameraROT = 10f;

        /// <summary>
        /// Wide variants used when the screen is not 4:3.
        /// </summary>
        public float finalValueCameraPOSW = -0.13f;
        public float finalValueCameraROTW = 14.5f;

    }



	[System.Serializable]
	public class MaterialWithThumb{
	
		public Sprite thumb;
		public string _name = "MatName";
		public string displayName = "NameToDisplay";
		
		public Material LoadMaterial(){
			
			// Resources.Load returns null when no Material with this name exists.
			return Resources.Load<Material>(_name);
		}

		void UnloadMaterial(){

		}
    }



    [System.Serializable]
    public class Template
    {
        public Texture2D thumb;
        public bool orbit = false;
        public string _name = "3DTemplate_00";
        /// <summary>
        /// Distinct from the display _name; this value becomes the grid button's key.
        /// </summary>
        public string resourcesName = "3DTemplate_00";
        public bool isAvailable = true;
       
        
    }




}
