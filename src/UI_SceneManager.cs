/*
 * Saves and reopens room scenes as folders under the app's persistent data path, each holding a
 * JSON descriptor and a screenshot thumbnail. Saving runs SaveScene, then CollectAllObjects, which
 * may first ask through an overwrite dialog; ConfirmCollectAllObjects then serializes the room,
 * the background JPEG and every SelectableObject's version and coverings with LitJson. Dialog
 * answers come back through OnDialogConfirm or OnDialogCancel, and the delete answer acts on the
 * row DeleteScene stored in temporaryItem. PopulateSceneGrid builds one list row per save folder,
 * keyed by folder name. OpenScene reads that folder's descriptor, and CreateAssetByJSON rebuilds
 * the room and then each asset in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using LitJson;
using System;
public class UI_SceneManager : MonoBehaviour {

	[System.Serializable]
	public class SceneFile
	{
		/// <summary>
		/// Holds sceneName as it was at save time.
		/// </summary>
		public string scene_ID;
		public RoomInformation roomInformation;
		/// <summary>
		/// JPEG bytes of rawImageInfo's texture at save; the reopen decodes them with LoadImage.
		/// </summary>
		public byte[] rawJpegBackground;
		/// <summary>
		/// Keyed by each object's asset path plus "#" and its index, so pieces sharing one asset
		/// path keep an entry each; the reopen loads the part before "#".
		/// </summary>
		public Dictionary<string,GammaVersione> asset_db;
	}


	[System.Serializable]
	public class RoomInformation
	{
		public string _name;
		public float altezzaSoffitto;
		public float distanzaFondo;
		public float altezzaPavimento;
		public float pareteSinistra;
		public float pareteDestra;
		public float roomHeight;
		public float[] roomPosition;
		public float[] roomRotation;
		public float[] cameraRotation;
		public float[] createPosition;
		public float[] createRotation;
		public bool _active;
	}
	/// <summary>
	/// Set in Start to the SAVE folder with a trailing slash, since every path here appends a
	/// folder name directly to it.
	/// </summary>
	public string scenePath = string.Empty;
	public string sceneJSON;
	public string sceneName;
	public GameObject canvas;
	public UI_ContentItemBehaviour open_grid_template;
	public List<GammaVersione> gammaVersions;
	public RoomInformation roomInformation;
	public RawImage rawImageInfo;

	/// <summary>
	/// Rows made by PopulateSceneGrid; they are handed by ref to ClearList at the start of the next
	/// populate.
	/// </summary>
	private List<GameObject> temporaryList;
	/// <summary>
	/// The row DeleteScene asked about, read back when the delete is confirmed.
	/// </summary>
	private UI_ContentItemBehaviour temporaryItem;
	// Use this for initialization
	public void Start () {
		scenePath = Application.persistentDataPath + "/SAVE/";
		if (!Directory.Exists(scenePath))
		{
			Directory.CreateDirectory(scenePath);
		}
	}
	/// <summary>
	/// Both checks are substring matches and are not exclusive, so a message containing both words
	/// would run both branches.
	/// </summary>
	public void OnDialogConfirm(string message){
		if (message.Contains ("DELETE")) {
			Debug.Log ("DELETE :" + temporaryItem.key);
			// Removes the save folder recursively, then destroys the row after 0.1 s; CheckLast
			// waits 0.2 s so the row is already gone when it counts.
			Directory.Delete(scenePath+temporaryItem.key, true);
			Destroy (temporaryItem.gameObject, 0.1f);
			StartCoroutine (CheckLast ());

		}
		
		if (message.Contains ("OVERWRITE")) {
			ConfirmCollectAllObjects ();
		}
		
	}
	/// <summary>
	/// CANCEL on the overwrite question hides the loading dialog that SaveScene opened.
	/// </summary>
	public void OnDialogCancel(string message){
		DeviceHandler.Instance.ShowLoading (false);
	}
	/// <summary>
	/// After a delete, if the open list has no Buttons left, it presses backButtonFromOpen to leave
	/// the empty list.
	/// </summary>
	IEnumerator CheckLast(){
		yield return new WaitForSeconds (0.2f);
		Button[] contents = GUIManager.Instance.openList.GetComponentsInChildren<Button> ();
		Debug.Log ("contents: " + contents.Length);
		if (contents==null || contents.Length==0) {
			yield return new WaitForSeconds (0.1f);
			GUIManager.Instance.backButtonFromOpen.onClick.Invoke ();
		}

	}
	public void DeleteScene(UI_ContentItemBehaviour item){
		if (Directory.Exists (scenePath + item.key)) {
			temporaryItem = item;
			// Turns the folder key into a readable label: "name#yyyy_MM_dd HH_mm_ss" becomes "name
			// [yyyy:MM:dd HH:mm:ss]"; underscores inside the name also become colons.
			string filematch = item.key.Replace ("#", " [") + "]";
			filematch= filematch.Replace ("_", ":");
			UI_Dialog.Open ("DELETE ROOM", "are you sure you want to delete room: " + filematch + "?\nthe operation is undoable." , "DELETE", this.gameObject);
		}
	}
	public void SetSceneName(string newName){
		sceneName = newName;
	}
	public void SaveScene(){
		DeviceHandler.Instance.ShowLoading (true);
		CollectAllObjects ();
	}
	/// <summary>
	/// Stores a rotation as Euler angles in degrees, so FloatToVector gives back a Vector3 of
	/// angles.
	/// </summary>
	public static float[] QuaternionToFloat(Quaternion inputValue){

		return Vector3ToFloat (inputValue.eulerAngles);
		
	}
	public static float[] Vector3ToFloat(Vector3 inputValue){
		float[] outValue = new float[3];
		outValue[0] = inputValue.x;
		outValue[1] = inputValue.y;
		outValue[2] = inputValue.z;
		return outValue;
	}
	/// <summary>
	/// A null array or one with fewer than three entries gives Vector3.zero instead of throwing.
	/// </summary>
	public static Vector3 FloatToVector(float[] inputValue){
		if (inputValue == null)
			return Vector3.zero;
		if (inputValue.Length<3)
			return Vector3.zero;
		return new Vector3 (inputValue[0], inputValue[1], inputValue[2]);
		

		
	}

	public void CollectAllObjects(){
		// Saves go to name plus timestamp folders, so confirming still writes a new folder beside
		// the old one.
		if (Directory.GetDirectories (scenePath, sceneName + "#*").Length > 0) {
			UI_Dialog.Open ("ALERT", "you’re about to overwrite a project with the same name.\nDo you want to proceed?\n The operation is undoable.", "OVERWRITE", this.gameObject);
			return;
		}
		ConfirmCollectAllObjects ();
	
	}

	public void ConfirmCollectAllObjects(){
		SceneFile outFile = new SceneFile ();
		outFile.asset_db = new Dictionary<string, GammaVersione> ();
		// Reset on each save and filled with the same version objects that go into asset_db.
		gammaVersions = new List<GammaVersione> ();
		outFile.scene_ID = sceneName;

		Debug.Log ("SAVE :" + sceneName + " @" + scenePath);

		outFile.roomInformation = DeviceHandler.Instance.ExtractRoom ();
		Texture2D background = (Texture2D)rawImageInfo.texture;
		outFile.rawJpegBackground = background.EncodeToJPG ();

		// One entry per active SelectableObject in the scene, since FindObjectsOfType skips
		// inactive objects.
		foreach (SelectableObject obj in FindObjectsOfType<SelectableObject>()) {


			GammaVersione version = new GammaVersione ();
			version.partiDaRivestire = new List<GammaBloccoRivestimenti> ();
			version._name = obj.furniture.myVersione._name;
			version.assetName = obj.furniture.myVersione.assetName;
			version.descrizioneAlto = obj.furniture.myVersione.descrizioneAlto;
			version.descrizioneBasso = obj.furniture.myVersione.descrizioneBasso;
			version.link = obj.furniture.myVersione.link;
			version.nameRisource = obj.furniture.myVersione.nameRisource;
			version.thumbName = obj.furniture.myVersione.thumbName;
			// Position comes from the object's own transform, but rotation comes from its
			// rotableTransform.
			version.assetPosition = Vector3ToFloat (obj.transform.position);
			version.assetRotation = QuaternionToFloat (obj.rotableTransform.rotation);



			// Each covering part becomes a block that lists its renderers by name, plus its
			// material choice and usable materials.
			foreach (CoveringOBJ covering in obj.furniture.coveringParts.allAvailablePart) {
				GammaBloccoRivestimenti actual = new GammaBloccoRivestimenti ();
				actual.allBlockMesh = new List<string> ();
				foreach (MeshRenderer mesh in covering.allRenderer) {
					actual.allBlockMesh.Add (mesh.name);
					Debug.Log ("ADD MESH :" + mesh);
				}
				actual.default_mat_category = covering.default_mat_category;
				actual.default_mat_name = covering.default_mat_name;
				// A chosen covering is "category name"; an accessory part keeps its one-word material
				// group here, and its defaults stay.
				if (covering.material_name != "none" && covering.material_name.Contains (" ")) {
					// For example, "Wood Oak" gives category "Wood" and name "Oak"; any words
					// after the second are dropped.
					string[] categoryAndName = covering.material_name.Split (' ');
					actual.default_mat_category = categoryAndName [0];
					actual.default_mat_name = categoryAndName [1];
				}
				actual.material_name = covering.material_name;
				actual.usableMaterials = new Dictionary<string, List<string>> ();
				actual.oneMaterial = covering.oneMaterial;
				// The dictionary is new, but each list value is the same list instance the
				// covering holds.
				foreach (string key in covering.usableMaterials.Keys) {
					actual.usableMaterials.Add (key, covering.usableMaterials [key]);
				}
				version.partiDaRivestire.Add (actual);
			}
			gammaVersions.Add (version);
			// Count is the number of entries added so far, so the third object with path
			// "Chairs/A" gets the key "Chairs/A#2".
			outFile.asset_db.Add (obj.assetPath + "#" + outFile.asset_db.Count, version);
		}


		string returnJSON = JsonMapper.ToJson (outFile);
		// The folder name is sceneName plus "#yyyy_MM_dd HH_mm_ss"; underscores stand in for the
		// date and time separators, and two saves of one name in the same second share a folder.
		string timestamp = "#" +DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss");
		if (!Directory.Exists(scenePath+sceneName+timestamp))
		{
			Directory.CreateDirectory(scenePath+sceneName+timestamp);
		}
		File.WriteAllText (scenePath+sceneName+timestamp+"/descriptor.txt",returnJSON);
		// The descriptor is already on disk; the thumbnail is captured later by the coroutine,
		// which shows the loading dialog again after it is hidden below.
		StartCoroutine (TakeThumbnail (scenePath + sceneName + timestamp + "/image.jpg"));
		Debug.Log ("COLLECT OBJECTS :\n" + returnJSON);
		DeviceHandler.Instance.ShowLoading (false);
	}

	public IEnumerator CreateAssetByJSON(string inputJSON){
		SceneFile scene=JsonMapper.ToObject<SceneFile> (inputJSON);
		roomInformation = scene.roomInformation;
		// The 2x2 size is only a starting point; a successful LoadImage resizes the texture to the
		// JPEG's size.
		Texture2D newBackground = new Texture2D (2, 2);
		if (newBackground.LoadImage (scene.rawJpegBackground)) {
			rawImageInfo.texture = newBackground;
		} else {
			Debug.LogError ("UNABLE TO CREATE BACKGROUND");
			rawImageInfo.texture = null;
		}
		CustomizableRoomLogic.Instance.CreateTemplateFromFile (roomInformation, newBackground);
		// Waits one frame after the room template is built before setting height and placing
		// assets.
		yield return null;

		// Height splits at '.' into whole and fractional text, e.g. 3 × 0.9 = 2.7 gives "2" and
		// "70"; written with the invariant culture so the mark is '.' on every device.
		float heightConversion = 3 * roomInformation.roomHeight;
		string[] height_gui = heightConversion.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture).Split('.');
		if (height_gui.Length >= 2) {
			GUIManager.Instance.RoomHMain (height_gui [0]);
			GUIManager.Instance.RoomHSecond (height_gui [1]);
		} else {
			GUIManager.Instance.RoomHMain (height_gui [0]);
			GUIManager.Instance.RoomHSecond ("0");
		}
		CameraSetup.Instance.heightBasedOnScreen = heightConversion;
		CameraSetup.Instance.RoomHSetted ();

		// Assets are created one at a time, each waiting for its creation coroutine plus 0.5 s;
		// the "#index" suffix is stripped to get the asset path.
		foreach (string key in scene.asset_db.Keys) {
			string assetname=key.Split ('#') [0];
			GammaVersione gammaVersion = scene.asset_db [key];
			yield return StartCoroutine (CameraSetup.Instance.CreateSimpleCubeWithSize (assetname, gammaVersion));

			Debug.Log ("DONE CREATE NEXT");
			yield return new WaitForSeconds (0.5f);
		}
		// Hides the loading dialog opened by OpenScene only after every asset is placed.
		DeviceHandler.Instance.ShowLoading (false);
	}
	public void PopulateSceneGrid(){
		GestioneListiniModelloVersione.Instance.ClearList (ref temporaryList);
		// Lists every subfolder, whether or not it holds a descriptor.
		string[] allFiles = Directory.GetDirectories (scenePath);
		foreach (string file in allFiles) {
		
			// Stripping scenePath leaves the bare folder name, which becomes the row key used by
			// DeleteScene.
			string name_fix = file.Replace(scenePath, string.Empty);
			Debug.Log ("FILE :" + file + " N:" +name_fix);
			UI_ContentItemBehaviour newTemplate = Instantiate (open_grid_template.gameObject).GetComponent<UI_ContentItemBehaviour> ();

			newTemplate.transform.SetParent (open_grid_template.transform.parent);
			newTemplate.transform.localPosition = Vector3.zero;
			newTemplate.transform.localScale = Vector3.one;
			newTemplate.gameObject.SetActive (true);
			//ADD LIST
			temporaryList.Add (newTemplate.gameObject);

			// A folder without image.jpg, such as a save whose thumbnail was never written, reads as
			// no bytes and its row keeps the template's image.
			byte[] FileData = File.Exists(file +"/image.jpg") ? File.ReadAllBytes(file +"/image.jpg") : new byte[0];
			Texture2D Tex2D = new Texture2D(2,2);
				if (Tex2D.LoadImage(FileData))                 
				{
					newTemplate.content_image.texture = Tex2D;
				}
				else
				{
					Debug.LogError ("Invalid Image");
				}
			    // For example, "kitchen#yyyy_MM_dd HH_mm_ss" shows title "KITCHEN" and detail
			    // "YYYY-MM-DD HH-MM-SS"; a folder without "#" gets an empty detail.
			    string[] actual = name_fix.Split('#');
				newTemplate.content_text.text = actual[0].ToUpper();
				if (actual.Length>1)
					newTemplate.content_detail.text = actual[1].ToUpper().Replace("_","-");
				else
					newTemplate.content_detail.text = string.Empty;
				newTemplate.key = name_fix;



		}
	}
	public void OpenScene(string sceneFolder){

		DeviceHandler.Instance.ShowLoading (true);
		Debug.Log ("OPEN :" +sceneFolder);
		sceneJSON = File.ReadAllText (scenePath + sceneFolder + "/descriptor.txt");
		StartCoroutine(CreateAssetByJSON (sceneJSON));

	}
	/// <summary>
	/// Hides the canvas so the capture shows no UI, waits 3 s, then waits for end of frame because
	/// ReadPixels must read a fully rendered frame.
	/// </summary>
	public IEnumerator TakeThumbnail(string path){
		DeviceHandler.Instance.ShowLoading (true);
		canvas.SetActive (false);
		yield return new WaitForSeconds (3.0f);
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();
		// The canvas is restored before the JPEG encoding and the write, so the UI is back as soon
		// as the pixels are read.
		canvas.SetActive (true);
	
		byte[] bytes = tex.EncodeToJPG ();

		Destroy (tex);

		yield return new WaitForEndOfFrame ();
		File.WriteAllBytes (path, bytes);

		yield return new WaitForEndOfFrame ();
		DeviceHandler.Instance.ShowLoading (false);
		// When openBar is shown, its click is triggered once the thumbnail is on disk.
		if (GUIManager.Instance.openBar.gameObject.activeInHierarchy) {
			GUIManager.Instance.openBar.onClick.Invoke ();
		}
	}



}
