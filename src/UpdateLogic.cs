/*
 * Checks at startup whether the app, the model library and the material library are current, then
 * downloads what changed into the persistent data folder before loading scene 1. Start first waits
 * for the store-version check, which may hold on a dialog until OnDialogConfirm or OnDialogCancel
 * clears askForNewVersion, and then runs CheckUpdate. CheckUpdate calls CheckUpdateModels and
 * CheckUpdateMaterials in sequence; they read the local and remote list JSONs into shared fields
 * and set the need-update flags. Depending on those flags the user is asked, or on a first install
 * downloading starts directly. DownloadAssets and DowloadMaterial each fill one half of a shared
 * progress bar and set the done flags that WhaitDownloadAndLoad waits on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using LitJson;


public class UpdateLogic : MonoBehaviour
{

	public UI_LevelLoader loader;
	public string globalVersion = "1.1";
	public string globalVersionAPP = "2.0.1";

	/// <summary>
	/// Base address for every download; Start appends the version folder, so "1.1" becomes the
	/// subfolder "1_1/".
	/// </summary>
	public string URL = "http://assets.example/android/";
    


    /// <summary>
    /// Set by CheckUpdateModels and CheckUpdateMaterials and read by CheckUpdate to choose which
    /// dialog, if any, to show.
    /// </summary>
    public bool assetNeedUpdate;
    public bool materialNeedUpdate;



    /// <summary>
    /// Both must be true before WhaitDownloadAndLoad loads scene 1; a part that needs no download
    /// is marked done up front.
    /// </summary>
    public bool downloadAssetDone;
    public bool downloadMaterialDone;

    /// <summary>
    /// Version folder stored in PlayerPrefs after the last full asset update, or the string "null"
    /// if none was ever stored.
    /// </summary>
    public string appLocalVersion;
    public string onlineVersion;
    public string localVersion;
    private string dataPATH;

    private string remote_asset_JSON;
    private string local_asset_JSON;

    private string remote_material_JSON;
    private string local_material_JSON;

    private string storeLINK = "https://play.google.com/store/apps/details?id=com.example.configurator&hl=en";
    public string URL_STORE_VERSION = "http://updates.example/configurator/storeversion.v";
    private string MAIN_JSON_NAME = "fullList.JSON";
    private string MAT_JSON_NAME = "JSON_Material_Full.Json";
    private string MAT_JSON_NAME_UPDATE = "JSON_Material_UPDATE.Json";
    /// <summary>
    /// Cleared when a first download can't reach the server; WhaitDownloadAndLoad then won't load
    /// scene 1.
    /// </summary>
    bool isConnected = true;

    /// <summary>
    /// Each contributes up to half of the shared progress bar, so their sum runs from 0 to 1.
    /// </summary>
    public float asset_progress;
    public float material_progress;
    /// <summary>
    /// overalldownload counts finished model coroutines, whether they downloaded or skipped;
    /// cuncurrentDownload counts the ones still running and throttles DownloadAssets.
    /// </summary>
    public int overalldownload;
    public int cuncurrentDownload;

    int totalToDownload;
    int totalDownloaded;
    /// <summary>
    /// Holds Start until the store-version check is answered or skipped.
    /// </summary>
    bool askForNewVersion = true;
    bool networkConnection;
    IEnumerator Start()
    {
        Application.targetFrameRate = 300;
        // -1 keeps the screen from dimming during long downloads.
        Screen.sleepTimeout = -1;

        dataPATH = Application.persistentDataPath + "/";
        Debug.Log("DATA PATH:" + dataPATH);

        StaticData.onlineTimestamp = globalVersionAPP;

        // Turns "1.1" into "1_1/"; this same form is compared with and stored as LOCAL_VERSION, so
        // the stored value looks like "1_1/".
        globalVersion = globalVersion.Replace(".", "_") + "/";
        URL += globalVersion;
        Debug.Log("URL DOWNLOAD :" + URL);

        networkConnection = true;

        // Without reachability, the wait loops in the check coroutines exit at once and report a
        // timeout instead of waiting on the request.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {            
            networkConnection = false;
        }
        
        askForNewVersion = true;
        StartCoroutine(CheckNewStoreVersion());
        // Polled once per frame; cleared by CheckNewStoreVersion when no dialog is needed, or by
        // the dialog's confirm and cancel handlers.
        while (askForNewVersion)
        {
            yield return null;
        }        

        StartCoroutine(CheckUpdate());

        // Keeps the bar pinned at full once both downloads have finished, rechecking every second
        // for the object's lifetime.
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (downloadAssetDone && downloadMaterialDone)
            {
                UI_ProgressDialog.SetStep(1);
            }
        }
    }

    /// <summary>
    /// Fetches the published app version and compares it with globalVersionAPP; a newer one opens a
    /// dialog whose "OPENSTORE" answer, or a cancel, releases Start. A failed request, an
    /// up-to-date app or an already open dialog releases Start directly.
    /// </summary>
    IEnumerator CheckNewStoreVersion()
    {        
        WWW wwwStoreCheck = new WWW(URL_STORE_VERSION);
        yield return wwwStoreCheck;
        if (string.IsNullOrEmpty(wwwStoreCheck.error))
        {            
            Version st_Version;
            Version.TryParse(wwwStoreCheck.text, out st_Version);
            Version lc_Version = new Version(globalVersionAPP);
            Debug.Log("StoreVersion is: " + st_Version + "\nLocalVersion: " + lc_Version);
            if (!UI_Dialog.isopen && st_Version > lc_Version)
            {
                UI_Dialog.Open("Update available".ToUpper(), "There is an important Update: \nclick \"OPEN APP STORE\" to install the latest \nversion available on the App Store", "OPENSTORE", this.gameObject, true, "LATER", "OPEN APP STORE");
            }
            else
            {
                askForNewVersion = false;
            }
        }
        else
        {
         askForNewVersion = false;
         Debug.LogWarning("Can't check store version: "+wwwStoreCheck.error + " \nURL: "+wwwStoreCheck.url);
        }
          
    }

    /// <summary>
    /// Called with the message passed to UI_ProgressDialog.Open; every message ends the same way,
    /// by waiting for both downloads and then loading scene 1.
    /// </summary>
    public void OnProgressDialogDone(string message)
    {
        if (message == "UpdateAll")
        {
            Debug.Log("LOAD LEVEL AFTER UPDATE ALL");
            
        }

        if (message == "UpdateAssets")
        {
            Debug.Log("LOAD LEVEL AFTER UPDATE ASSET");
        }

        if (message == "UpdateMaterials")
        {
            Debug.Log("LOAD LEVEL AFTER UPDATE MATERIAL");
        }

        StartCoroutine(WhaitDownloadAndLoad());
    }

    /// <summary>
    /// Polls each frame until both done flags are set; if a first download failed, isConnected is
    /// false and the scene stays put.
    /// </summary>
    public IEnumerator WhaitDownloadAndLoad()
    {
        while (!downloadAssetDone || !downloadMaterialDone)
        {
            yield return null;
        }
        if (isConnected)
        {
            Debug.Log("LOADING LEVEL");
            Application.LoadLevel(1);
        }
    }

    public void OnDialogConfirm(string message)
    {
        // Retry path for the connection warning: reloads the startup scene and runs the whole
        // check again.
        if (message == "CheckConnection")
        {
            Application.LoadLevel(0);
            StartCoroutine(CheckUpdate());
        }


        if (message == "DowloadAssetAndMaterial" || message == "UpdateAssetAndMaterial")
        {
            // Both parts download at once, each filling its own half of the bar from zero.
            UI_ProgressDialog.Open("UPDATING", "Library update is in progress, please don't exit the app\nor turn off the device while downloading.", "UpdateAll", this.gameObject);
            downloadMaterialDone = false;
            downloadAssetDone = false;
            material_progress = 0;
            asset_progress = 0;
            UI_ProgressDialog.SetStep(material_progress+ asset_progress);
            UI_ProgressDialog.SetProgressStep("DOWNLOADING LIBRARY " +(UI_ProgressDialog.progress * 100).ToString("f0")+"%");
            StartCoroutine(DownloadAssets());
            StartCoroutine(DowloadMaterial());
        }

        if (message == "UpdateAsset")
        {
            UI_ProgressDialog.Open("UPDATING", "Library update is in progress, please don't exit the app\nor turn off the device while downloading.", "UpdateAssets", this.gameObject);
            // Materials need nothing here, so their half counts as finished and their flag is
            // preset to done; the bar starts at 50%.
            material_progress = 0.5f;
            asset_progress = 0f;
            downloadMaterialDone = true;
            downloadAssetDone = false;
            UI_ProgressDialog.SetStep(material_progress + asset_progress);
            UI_ProgressDialog.SetProgressStep("DOWNLOADING LIBRARY " + (UI_ProgressDialog.progress * 100).ToString("f0") + "%");
            StartCoroutine(DownloadAssets());
        }

        if (message == "UpdateMaterial")
        {
            UI_ProgressDialog.Open("UPDATING", "Library update is in progress, please don't exit the app\nor turn off the device while downloading.", "UpdateMaterials", this.gameObject);
            // Mirror of the asset-only case: assets are preset to done and their half is full.
            material_progress = 0;
            asset_progress = 0.5f;
            downloadMaterialDone = false;
            downloadAssetDone = true;
            UI_ProgressDialog.SetStep(material_progress + asset_progress);
            UI_ProgressDialog.SetProgressStep("DOWNLOADING LIBRARY " + (UI_ProgressDialog.progress * 100).ToString("f0") + "%");
            StartCoroutine(DowloadMaterial());
        }

        if(message == "OPENSTORE")
        {
            // Clearing the flag lets Start proceed to the library check after opening the store
            // page.
            Application.OpenURL(storeLINK);
            askForNewVersion = false;
        }

    }

    public void OnDialogCancel(string message)
    {
        // Skipping any update loads scene 1 with the library as it is; clearing askForNewVersion
        // below also covers declining the store prompt.
        if (message == "UpdateAssetAndMaterial")
        {
            Debug.LogWarning("SKIP UPDATE ALL");
            Application.LoadLevel(1);
        }

        if (message == "UpdateMaterial")
        {
            Debug.LogWarning("SKIP UPDATE MATERIAL");
            Application.LoadLevel(1);
        }


        if (message == "UpdateAsset")
        {
            Debug.LogWarning("SKIP UPDATE ASSET");
            Application.LoadLevel(1);
        }

        askForNewVersion = false;
    }

    IEnumerator CheckUpdate()
    {
        // The two checks run one after the other so both flags are final before deciding.
        yield return StartCoroutine(CheckUpdateModels());

        yield return StartCoroutine(CheckUpdateMaterials());
        yield return null;
        if (assetNeedUpdate || materialNeedUpdate)
        {            
            // No stored version means a first install, so both libraries download without asking.
            if (appLocalVersion == "null")
            {
                OnDialogConfirm("DowloadAssetAndMaterial");
            }
            else
            {
                if (assetNeedUpdate && !materialNeedUpdate)
                {
                    UI_Dialog.Open("UPDATE FOUND", "Your products library isn't up to date.\nDo you want to update it now?", "UpdateAsset", this.gameObject, true);
                }
                if (!assetNeedUpdate && materialNeedUpdate)
                {
                    UI_Dialog.Open("UPDATE FOUND", "Your products library isn't up to date.\nDo you want to update it now?", "UpdateMaterial", this.gameObject, true);
                }

                if (assetNeedUpdate && materialNeedUpdate)
                {
                    UI_Dialog.Open("UPDATE FOUND", "Your products library isn't up to date.\nDo you want to update it now?", "UpdateAssetAndMaterial", this.gameObject, true);
                }
            }
        }
        else
        {
            // Nothing to fetch: both parts are marked done so WhaitDownloadAndLoad loads scene 1
            // at once.
            downloadMaterialDone = true;
            downloadAssetDone = true;
            StartCoroutine(WhaitDownloadAndLoad());
        }
    }


    /// <summary>
    /// One model entry of the list JSON; DownloadAssets keys these by _name and compares
    /// _timestamp.
    /// </summary>
    public class SingleModel
    {
      public  string _timestamp = string.Empty;
      public  string _name = string.Empty;
      public  string _client = string.Empty;
      public  string _thumb_category = string.Empty;
    }


    IEnumerator CheckUpdateModels()
    {
        // The "null" default marks an install that never finished a full asset update.
        appLocalVersion = PlayerPrefs.GetString("LOCAL_VERSION", "null");

        // -1 stands for no local list at all; any remote timestamp then differs.
        localVersion = "-1";
        bool firstDownloadRequired = true;

        local_asset_JSON = string.Empty;


        if (System.IO.File.Exists(dataPATH + MAIN_JSON_NAME))
        {
            local_asset_JSON = File.ReadAllText(dataPATH + MAIN_JSON_NAME);

            JsonData jMapper = JsonMapper.ToObject(local_asset_JSON);
            if (appLocalVersion == globalVersion)
            {
                localVersion = jMapper["timestamp"].ToString();
            }
            else
            {
                 // A list saved under another version folder gets "0000", so it counts as outdated
                 // unless the remote timestamp is exactly "0000".
                 localVersion = "0000";
            }           

            firstDownloadRequired = false;
        }

        // Starts equal to the local value so a failed fetch leaves the two matching.
        onlineVersion = localVersion;

        yield return new WaitForEndOfFrame();

        WWW wwwMainJSON = new WWW(URL + MAIN_JSON_NAME);
        yield return new WaitForSeconds(1f);
        Debug.Log("wwwMainJSON start 0");

        // With no reachability at startup the loop ends at once and the request's result is
        // ignored.
        while (!wwwMainJSON.isDone && networkConnection)
        {
            yield return null;
        }
        Debug.Log("wwwMainJSON end 0");
        string errors = string.Empty;
        if (!networkConnection)
        {
             errors = "0 ERROR TIMEOUT";
        }
        else
        {
            errors = wwwMainJSON.error;
        }
        bool _continue = true;
        remote_asset_JSON = string.Empty;
        // A failed fetch is tolerated when a local list exists: remote_asset_JSON stays empty and
        // no update is flagged. Only a first install without the list stops here.
        if (!string.IsNullOrEmpty(errors))
        {            
            wwwMainJSON.Dispose();
            if (firstDownloadRequired)
            {
                _continue = false;
            }
        }
        else
        {
            remote_asset_JSON += wwwMainJSON.text;
            wwwMainJSON.Dispose();            
        }

        if (_continue)
        {            
            if (remote_asset_JSON != string.Empty)
            {
                JsonData jMapper = JsonMapper.ToObject(remote_asset_JSON);
                onlineVersion = jMapper["timestamp"].ToString();
                // Plain string compare of the list-level timestamps, e.g. local "120" and remote
                // "121" flags an update.
                if (localVersion == onlineVersion)
                {
                    assetNeedUpdate = false;
                }
                else
                {
                    assetNeedUpdate = true;
                }
            }
            else
            {
                assetNeedUpdate = false;
            }
        }
        else
        {
            // Leaves assetNeedUpdate unchanged; isConnected false keeps WhaitDownloadAndLoad from
            // loading.
            isConnected = false;
            if (!UI_Dialog.isopen)
            {
                UI_Dialog.Open("Warning", "Check internet connection", "CheckConnection", this.gameObject, false);
            }
            Debug.LogError("0 PRIMO DOWNLOAD RICHIEDE LA CONNESSIONE");
        }

    }

   
    /// <summary>
    /// Same fetch pattern as CheckUpdateModels, but the update test compares the whole remote text
    /// with the local text, so any difference, even in spacing, triggers a download.
    /// </summary>
    IEnumerator CheckUpdateMaterials()
    {

        bool firstDownloadRequired = true;
        local_material_JSON = string.Empty;

        if (System.IO.File.Exists(dataPATH + MAT_JSON_NAME))
        {            
            local_material_JSON = File.ReadAllText(dataPATH + MAT_JSON_NAME);

            JsonData jMapper = JsonMapper.ToObject(local_material_JSON);
            firstDownloadRequired = false;
        }

        bool connection = true;

        yield return new WaitForEndOfFrame();

        WWW wwwMainJSON = new WWW(URL + MAT_JSON_NAME);

        yield return new WaitForSeconds(1f);
        Debug.Log("wwwMainJSON start");        
        while (!wwwMainJSON.isDone && networkConnection)
        {
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("end start");
        string errors= string.Empty;
        if (!networkConnection)
        {
            errors = "0 ERROR TIMEOUT";
        }
        else
        {
             errors = wwwMainJSON.error;
        }
        bool _continue = true;
        remote_material_JSON = string.Empty;
        if (!string.IsNullOrEmpty(errors))
        {
            wwwMainJSON.Dispose();
            // A failed fetch with a local file present keeps the current materials; without one,
            // _continue is false and the warning is shown.
            connection = false;
            if (firstDownloadRequired)
            {
                _continue = false;
            }            
        }
        else
        {
            remote_material_JSON += wwwMainJSON.text;
            wwwMainJSON.Dispose();            
        }

        if (!connection && _continue)
        {
            materialNeedUpdate = false;
        }
        else if (_continue)
        {
            if (remote_material_JSON != local_material_JSON)
            {
                materialNeedUpdate = true;
            }
            else
            {
                materialNeedUpdate = false;
            }
        }
        else
        {
            isConnected = false;
            if (!UI_Dialog.isopen)
            {
                UI_Dialog.Open("Warning", "Check internet connection", "CheckConnection", this.gameObject, false);
            }
            Debug.LogError("1 PRIMO DOWNLOAD RICHIEDE LA CONNESSIONE");
        }
    }

    /// <summary>
    /// Compares the remote and local model lists by name and timestamp, then launches one
    /// ParallelDownloadAsset per remote entry and waits for all of them before saving the remote
    /// list locally.
    /// </summary>
    public IEnumerator DownloadAssets()
    {       
        JsonData jMapper = JsonMapper.ToObject(remote_asset_JSON);
        JsonData jMapperLocal = JsonMapper.ToObject(local_asset_JSON);
        // Per-model share used by ParallelDownloadAsset for the progress bar, e.g. 4 models give
        // 0.25.
        float step = 1 / (float)jMapper["model"].Count;

        Dictionary<string, SingleModel> onlineModels = new Dictionary<string, SingleModel>();
        Dictionary<string, SingleModel> localModels = new Dictionary<string, SingleModel>();
        List<string> toDownload = new List<string>();

        for (int i = 0; i < jMapper["model"].Count; i++)
        {
           
            SingleModel sm = new SingleModel();
            sm._name =  jMapper["model"][i]["name"].ToString();
            sm._client= jMapper["model"][i]["client"].ToString();
            sm._thumb_category = jMapper["model"][i]["thumb_category"].ToString();
            sm._timestamp = jMapper["model"][i]["timestamp"].ToString();
            // On duplicate names the first entry wins.
            if (!onlineModels.ContainsKey(sm._name))
            {
                onlineModels.Add(sm._name, sm);
            }
        }

        if (local_asset_JSON != string.Empty)
        {
            for (int i = 0; i < jMapperLocal["model"].Count; i++)
            {

                SingleModel sm = new SingleModel();
                sm._name = jMapperLocal["model"][i]["name"].ToString();
                sm._client = jMapperLocal["model"][i]["client"].ToString();
                sm._thumb_category = jMapperLocal["model"][i]["thumb_category"].ToString();

                if (appLocalVersion == globalVersion)
                {
                    sm._timestamp = jMapperLocal["model"][i]["timestamp"].ToString();
                }
                else
                {
                    // A list from another version folder gets a timestamp no remote entry has, so
                    // every model is fetched again.
                    sm._timestamp = "old0000";
                }

                if (!localModels.ContainsKey(sm._name))
                {
                    localModels.Add(sm._name, sm);
                }
            }
        }

       
        // A model is queued when it is new or its timestamp changed.
        List<string> keys = onlineModels.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            if (localModels.ContainsKey(keys[i]))
            {

                if (localModels[keys[i]]._timestamp != onlineModels[keys[i]]._timestamp)
                {
                    toDownload.Add(keys[i]);
                }
            }
            else
            { toDownload.Add(keys[i]);
            }
            
        }

        
        
         totalToDownload = jMapper["model"].Count;
         totalDownloaded = 0;

         // Every remote entry gets a coroutine, including unchanged ones, so overalldownload can
         // reach the full count.
         for (int i = 0; i < jMapper["model"].Count; i++)
         {            
        
             // StartCoroutine runs the new coroutine up to its first yield, by which point it has
             // already incremented cuncurrentDownload, so at most five run at once.
             while (cuncurrentDownload > 4)
             {
                 yield return null;
             }

             StartCoroutine(ParallelDownloadAsset(step, i, toDownload, jMapper)); 
             yield return null;
         }

         while (overalldownload < totalToDownload)
         {            
             yield return null;
         }

         // The list and version are saved only after all coroutines finish, so an interrupted
         // update leaves the old list and is detected again on the next start.
         File.WriteAllText(dataPATH + MAIN_JSON_NAME, remote_asset_JSON);
         PlayerPrefs.SetString("LOCAL_VERSION", globalVersion);
         downloadAssetDone = true;
    }

    /// <summary>
    /// Downloads one model when its name is queued: its JSON, the header thumbnail, each variant's
    /// thumbnail and asset, and the shared category thumbnail if missing, all under client/name/ in
    /// the data folder. Requests run one after another inside the coroutine, and a failed one is
    /// only skipped. Counters and progress update whether or not anything was fetched.
    /// </summary>
    IEnumerator ParallelDownloadAsset(float step, int modelIndex, List<string> toDownload, JsonData jMapper)
    {
        cuncurrentDownload++;

        string client = jMapper["model"][modelIndex]["client"].ToString();
        string _name = jMapper["model"][modelIndex]["name"].ToString();
        string thumb_category = jMapper["model"][modelIndex]["thumb_category"].ToString();

        if (toDownload.Contains(_name))
        {            
            string pathDownload = URL + client + "/" + _name + "/" + _name + ".json";
            // Spaces are escaped for the request only; files keep the raw names.
            pathDownload = pathDownload.Replace(" ", "%20");
            
            WWW wwwModelJSON = new WWW(pathDownload);
            yield return wwwModelJSON;
                        
            if (string.IsNullOrEmpty(wwwModelJSON.error) && IsInsideDataPath(dataPATH + client + "/" + _name + "/" + _name + ".json"))
            {
                JsonData jMapperModel = JsonMapper.ToObject(wwwModelJSON.text);
                
                if (!Directory.Exists(dataPATH + client + "/" + _name + "/"))
                    Directory.CreateDirectory(dataPATH + client + "/" + _name + "/");

                File.WriteAllText(dataPATH + client + "/" + _name + "/" + _name + ".json", wwwModelJSON.text);

                string header = jMapperModel["model"][0]["thumb"].ToString();
                string pathDownloadTHUMB = URL + client + "/" + _name + "/" + header;
                pathDownloadTHUMB = pathDownloadTHUMB.Replace(" ", "%20");
                // Media requests are lowercased while the saved file name keeps its case.
                WWW wwwModelTHUMB = new WWW(pathDownloadTHUMB.ToLower());
                yield return wwwModelTHUMB;
                if (string.IsNullOrEmpty(wwwModelTHUMB.error) && IsInsideDataPath(dataPATH + client + "/" + _name + "/" + header))
                {
                    File.WriteAllBytes(dataPATH + client + "/" + _name + "/" + header, wwwModelTHUMB.bytes);
                }
                wwwModelTHUMB.Dispose();


                int max = jMapperModel["model"][0]["variant"].Count;
                for (int j = 0; j < max; j++)
                {
                    string thumb = jMapperModel["model"][0]["variant"][j]["thumb"].ToString();
                    string paththumb = URL + client + "/" + _name + "/" + thumb;
                    paththumb = paththumb.Replace(" ", "%20");
                    WWW wwwTHUMB = new WWW(paththumb.ToLower());
                    yield return wwwTHUMB;
                    if (string.IsNullOrEmpty(wwwTHUMB.error) && IsInsideDataPath(dataPATH + client + "/" + _name + "/" + thumb))
                        File.WriteAllBytes(dataPATH + client + "/" + _name + "/" + thumb, wwwTHUMB.bytes);
                    wwwTHUMB.Dispose();

                    string version = jMapperModel["model"][0]["variant"][j]["asset"].ToString();
                    string pathtversion = URL + client + "/" + _name + "/" + version;
                    pathtversion = pathtversion.Replace(" ", "%20");
                    WWW wwwVERSION = new WWW(pathtversion.ToLower());
                    yield return wwwVERSION;
                    if (string.IsNullOrEmpty(wwwVERSION.error) && IsInsideDataPath(dataPATH + client + "/" + _name + "/" + version))
                        File.WriteAllBytes(dataPATH + client + "/" + _name + "/" + version, wwwVERSION.bytes);
                    wwwVERSION.Dispose();
                }

            }
            wwwModelJSON.Dispose();

            // The category thumbnail is shared between models, so it is fetched only if no earlier
            // model saved it.
            if (!File.Exists(dataPATH + thumb_category) && IsInsideDataPath(dataPATH + thumb_category))
            {
                WWW wwwTHUMB = new WWW(URL + thumb_category);
                yield return wwwTHUMB;
                if (wwwTHUMB.error != null)
                {
                    Debug.Log("wwwTHUMB.error: " + wwwTHUMB.error);
                }
                else
                {
                    File.WriteAllBytes(dataPATH + thumb_category, wwwTHUMB.bytes);
                }
                wwwTHUMB.Dispose();

            }
            
        }
        overalldownload++;
        cuncurrentDownload--;
        


         // Half-weight share of the bar, e.g. step 0.25 with 2 models finished gives 0.25 * 1.5 =
         // 0.375.
         asset_progress = step * ((overalldownload + 1) * 0.5f);
         UI_ProgressDialog.SetStep(material_progress + asset_progress);
         UI_ProgressDialog.SetProgressStep("DOWNLOADING LIBRARY " + (UI_ProgressDialog.progress * 100).ToString("f0") + "%");
    }


    /// <summary>
    /// Resolves both paths to absolute form and requires an ordinal prefix match, so a name with
    /// ".." that climbs out of the data folder is refused; e.g. data folder /d/ and name ../x
    /// resolve to /x, which fails.
    /// </summary>
    private bool IsInsideDataPath(string path)
    {
        string basePath = Path.GetFullPath(dataPATH);
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Deserializes both material lists into dictionaries of MaterialObject keyed by material name,
    /// queues new or re-timestamped entries (or all of them when no local list exists), and fetches
    /// each as materials/&lt;lowercased name&gt;.valnomex.
    /// </summary>
    public IEnumerator DowloadMaterial()
    {       
        if (remote_material_JSON != string.Empty)
        {
            JsonData jMapper = JsonMapper.ToObject(remote_material_JSON);            
        }

        Dictionary<string, CoveringManagement.MaterialObject> mtLibrary = LitJson.JsonMapper.ToObject<Dictionary<string, CoveringManagement.MaterialObject>>(remote_material_JSON);
        Dictionary<string, CoveringManagement.MaterialObject> mtLibraryLOCAL = LitJson.JsonMapper.ToObject<Dictionary<string, CoveringManagement.MaterialObject>>(local_material_JSON);

        List<string> toDownload = new List<string>();

        List<string> keys = mtLibrary.Keys.ToList();

        if (local_material_JSON != string.Empty)
        {
            for (int j = 0; j < keys.Count; j++)
            {
                if (mtLibraryLOCAL.ContainsKey(keys[j]))
                {

                    if (mtLibrary[keys[j]].timestamp != mtLibraryLOCAL[keys[j]].timestamp)
                    {
                        toDownload.Add(keys[j]);
                    }
                }
                else
                {
                    toDownload.Add(keys[j]);
                }

            }
        }
        else
        {
            toDownload = keys;
        }

        float step = 1f / mtLibrary.Count;


        int i = 0;
        // i counts skipped entries too, so the bar reflects position in the whole list.
        foreach (string k in mtLibrary.Keys)
        {
            if (!toDownload.Contains(k))
            {
                i++;
              
                continue;
            }

            string _name = k.ToLower();
            string pathDownload = URL + "materials/" + _name + ".valnomex";
            pathDownload = pathDownload.Replace(" ", "%20");
            WWW wwwMaterial = new WWW(pathDownload);
            yield return wwwMaterial;
            if (string.IsNullOrEmpty(wwwMaterial.error) && IsInsideDataPath(dataPATH + "materials/" + _name + ".valnomex"))
            {
                if (!Directory.Exists(dataPATH + "materials/"))
                    Directory.CreateDirectory(dataPATH + "materials/");

                File.WriteAllBytes(dataPATH + "materials/" + _name + ".valnomex", wwwMaterial.bytes);

            }
            wwwMaterial.Dispose();

            i++;

            // Clamped to its half; e.g. 4 materials at i = 2 give 0.25 * 1.5 = 0.375.
            material_progress = Mathf.Clamp(step * ((i + 1) * 0.5f),0,0.5f);
            UI_ProgressDialog.SetStep(material_progress + asset_progress);
            UI_ProgressDialog.SetProgressStep("DOWNLOADING LIBRARY " + (UI_ProgressDialog.progress * 100).ToString("f0") + "%");

        }

        downloadMaterialDone = true;

        // The material list is saved only after every fetch, so an unfinished run still differs
        // from the remote text and is offered again on the next start.
        File.WriteAllText(dataPATH + MAT_JSON_NAME, remote_material_JSON);

    }
}
