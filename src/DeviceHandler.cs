/*
 * Connects the Android picker plugin to the scene and captures the room setup for saving. OnEnable
 * subscribes imageLoaded to the album and camera success events. imageLoaded scales the chosen
 * file, loads it as a texture and hands it to CameraSetup as the background, then switches the
 * first-step panels. ExtractRoom and DebugValue read the RoomCube and CameraSetup singletons plus
 * the room, camera and createPosition transforms into a save record; DebugValue stores them as
 * strings and also writes them to a JSON file. ShowLoading wraps the plugin's progress dialog.
 */
using UnityEngine;
using System.IO;
using LitJson;

public class DeviceHandler : MonoBehaviour
{
    // Singleton assegnato in Awake()
    public static DeviceHandler Instance;

    // impostato dal picker, l'immagine scelta dall'utente
    private string imagePath;

    /// <summary>
    /// textureLoaded indexes entries 0 to 2, so this needs at least three elements.
    /// </summary>
    public GameObject[] goFirstStep;

    public GameObject transparent;
    public GameObject mainMenu;
    /// <summary>
    /// True while ShowLoading has a progress dialog up.
    /// </summary>
    private bool loader = false;
    public GameObject room, camera, createPosition;

    void Awake()
    {
        // Whichever instance runs Awake last becomes the one reached through
        // DeviceHandler.Instance.
        Instance = this;
    }

    void Start()
    {
        EtceteraAndroid.initTTS();
    }

    void OnEnable()
    {
        // listen to the picker events
        EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
        // The same handler serves both pickers; OnDisable removes it, so a disabled handler gets
        // no results and re-enabling does not subscribe it twice.
        EtceteraAndroidManager.photoChooserSucceededEvent += imageLoaded;
    }


    void OnDisable()
    {
        // remove all the event handlers
        EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
        EtceteraAndroidManager.photoChooserSucceededEvent -= imageLoaded;
    }

    void imagePickerChoseImage(string imagePath)
    {
        // The parameter has the same name as the field, hence the explicit this.
        this.imagePath = imagePath;		
	}

    public void PromtForFoto(bool fromCamera)
    {
		// The camera route captures to photo.jpg, the album route to albumImage.jpg.
		if(fromCamera)
          EtceteraAndroid.promptToTakePhoto("photo.jpg");
		else
		  EtceteraAndroid.promptForPictureFromAlbum("albumImage.jpg");
    }

    public void textureLoaded(Texture2D texture)
    {
        CameraSetup.Instance.LoadBackgorund(texture, 0);
        // After a background is set, only the second first-step object stays active, and the main
        // menu is hidden.
        goFirstStep[0].SetActive(false);
        goFirstStep[1].SetActive(true);
        goFirstStep[2].SetActive(false);
        mainMenu.SetActive(false);
    }

    public void imageLoaded(string imagePath)
    {
        // The file is scaled by 0.75 before it is read back from the same path, so the texture
        // comes from the scaled image.
        EtceteraAndroid.scaleImageAtPath(imagePath, 0.75f);

        textureLoaded(EtceteraAndroid.textureFromFileAtPath(imagePath));
    }

    /// <summary>
    /// Load errors are received but nothing is done with them.
    /// </summary>
    public void textureLoadFailed(string error)
    {
    }

   
    /// <summary>
    /// Requires RoomCube.Instance and CameraSetup.Instance to exist and room and camera to be
    /// assigned. The name is left empty, and the record is marked active.
    /// </summary>
    public UI_SceneManager.RoomInformation ExtractRoom()
    {
        UI_SceneManager.RoomInformation room2Save = new UI_SceneManager.RoomInformation();
        room2Save._name = string.Empty;
        room2Save.altezzaSoffitto = RoomCube.Instance.altezzaSoffitto;
        room2Save.distanzaFondo = RoomCube.Instance.distanzaFondo;
        room2Save.altezzaPavimento = RoomCube.Instance.altezzaPavimento;
        room2Save.pareteSinistra = RoomCube.Instance.pareteSinistra;
        room2Save.pareteDestra = RoomCube.Instance.pareteDestra;
        // Saved divided by 3 as RoomHSetted leaves it; a template or demo room never runs it.
        room2Save.roomHeight = CameraSetup.Instance.heightSetted ? CameraSetup.Instance.heightBasedOnScreen : CameraSetup.Instance.heightBasedOnScreen / 3;
        room2Save.roomPosition = UI_SceneManager.Vector3ToFloat(room.transform.position);
        room2Save.roomRotation = UI_SceneManager.Vector3ToFloat(room.transform.eulerAngles);
        room2Save.cameraRotation = UI_SceneManager.Vector3ToFloat(camera.transform.eulerAngles);
        // When no createPosition object is assigned, the position and rotation stored on RoomCube
        // are used instead.
        if (createPosition != null)
        {
            room2Save.createPosition = UI_SceneManager.Vector3ToFloat(createPosition.transform.position);
            room2Save.createRotation = UI_SceneManager.Vector3ToFloat(createPosition.transform.eulerAngles);
        }
        else
        {
            room2Save.createPosition = UI_SceneManager.Vector3ToFloat(RoomCube.Instance.createPosition);
            room2Save.createRotation = UI_SceneManager.Vector3ToFloat(RoomCube.Instance.createRotation);
        }
        room2Save._active = true;
        return room2Save;       
    }

    /// <summary>
    /// Holds the same values as ExtractRoom except roomHeight, formatted with ToString. Vectors
    /// therefore use Unity's rounded "(x, y, z)" text.
    /// </summary>
    public TemplateRoomJson DebugValue()
    {
        TemplateRoomJson room2Save = new TemplateRoomJson();
        room2Save._name = string.Empty;
        room2Save.altezzaSoffitto = RoomCube.Instance.altezzaSoffitto.ToString();
        room2Save.distanzaFondo = RoomCube.Instance.distanzaFondo.ToString();
        room2Save.altezzaPavimento = RoomCube.Instance.altezzaPavimento.ToString();
        room2Save.pareteSinistra = RoomCube.Instance.pareteSinistra.ToString();
        room2Save.pareteDestra = RoomCube.Instance.pareteDestra.ToString();
        room2Save.roomPosition = room.transform.position.ToString();
        room2Save.roomRotation = room.transform.eulerAngles.ToString();
        room2Save.cameraRotation = camera.transform.eulerAngles.ToString();

        if (createPosition != null)
        {
            room2Save.createPosition = createPosition.transform.position.ToString();
            room2Save.createRotation = createPosition.transform.eulerAngles.ToString();
        }
        else
        {
            room2Save.createPosition = RoomCube.Instance.createPosition.ToString();
            room2Save.createRotation = RoomCube.Instance.createRotation.ToString();
        }

        room2Save._active = "true";

        string json2save = JsonMapper.ToJson(room2Save);
        Debug.Log(json2save);
        // WriteAllText replaces any previous JSON_ROOM.txt under Application.dataPath.
        File.WriteAllText(Application.dataPath + "/JSON_ROOM.txt", json2save);

        return room2Save;
    }

    public void ShowLoading(bool status)
    {
        // A repeated show request while a dialog is already up returns early, so only one dialog
        // opens; hide requests always go through.
        if (loader && status) return;
        loader = status;
        if (status)
            EtceteraAndroid.showProgressDialog("Gamma 3D Configurator", "Loading...");
        else
            EtceteraAndroid.hideProgressDialog();
    }
}
