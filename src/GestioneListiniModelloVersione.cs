/*
 * Builds a four-level picker from JSON files in the persistent data folder: price lists,
 * categories, models and versions. LoadListini reads the main file into the nested listini
 * dictionaries at start. Each level's buttons are then cloned from a hidden template and placed
 * beside it, one per frame. Each Generate*FromButton method stores its key in a current*Key field
 * and restarts the next level's coroutine. Deeper lookups index listini with those keys, so they
 * must be set in list, category, model order. Versions are parsed on demand from a per-model file,
 * and CreateTemplate hands the chosen version to CameraSetup to build it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class GestioneListiniModelloVersione : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so it is only usable after this component has woken; GridOBJ reads the
    /// button arrays through it.
    /// </summary>
    public static GestioneListiniModelloVersione Instance;
    public Transform[] gridParents;
    public GameObject[] gridObjectTemplate;
    internal int lastListino, lastModello, lastVersione;
    /// <summary>
    /// Read by AddItemForNew, which only ever clears it.
    /// </summary>
    internal bool lastCreatediSSchematic = false;

    private GameObject[] modelsCreatedInList;
    private GameObject[] versionCreatedInList;

    /// <summary>
    /// Each array is filled at the end of its level's Create coroutine, so it is null or stale
    /// while that level is still being built.
    /// </summary>
    internal GridOBJ[] allListiniButton;
    internal GridOBJ[] allTipologieButton;
    internal GridOBJ[] allModelliButton;
    internal GridOBJ[] allVersioniButton;
    /// <summary>
    /// Buttons of the current category, model and version levels; ClearList destroys them before
    /// each rebuild and allocates the list on first use.
    /// </summary>
    protected List<GameObject> temporaryCategoryObject = null;
    protected List<GameObject> temporaryModelObject = null;
    protected List<GameObject> temporaryVersionObject = null;
    /// <summary>
    /// Kept so a new selection can stop a half-finished rebuild of the same level before starting
    /// another.
    /// </summary>
    private Coroutine categoryRoutine, modelsRoutine, versionsRoutine;
    public GameObject ListTemplate;
    public GameObject CategoryTemplate;
    public GameObject ModelTemplate;
    public GameObject VersionTemplate;

    public GameObject BRAND;
    public GameObject VERSION;

    public string currentListKey;
    public string currentCategoryKey;
    public string currentModelKey;
    public string currentVersionlKey;

    /// <summary>
    /// Set by CreateTemplate; null when the requested version name isn't found.
    /// </summary>
    public static GammaVersione selectedVersion;

    public string MAIN_JSON_NAME = "fullList.JSON";
    /// <summary>
    /// Keyed by client name; each list holds types keyed by category, each type holds models keyed
    /// by model name, and each model's versions list is filled lazily by ReadCurrentVersionDATA.
    /// </summary>
    public Dictionary<string, GammaListino> listini = new Dictionary<string, GammaListino>();

    #region DatiIniziali
    /// <summary>
    /// PER NON DEFINIRE ALTRI APPOSITI STRING
    /// </summary>
    internal string firstListino = string.Empty;
    internal string firstCategory = string.Empty;
    internal string firstModel = string.Empty;

    #endregion

    #region Classi
    /// <summary>
    /// One entry of the main file's "model" array as flattened by GETModello; _name comes from the
    /// "name" key.
    /// </summary>
    [System.Serializable]
    public class JSON_MODEL {
        public string _name = string.Empty;
        public string client = string.Empty;
        public string thumb = string.Empty;
        public string thumb_category = string.Empty;
        public string category = string.Empty;
    }
    #endregion

    void Awake() {
        Instance = this;
    }

    void Start() {
        StartCoroutine(LoadListini());

    }
    /// <summary>
    /// Because the list is passed by ref, a null field is replaced by a new empty list, so callers
    /// can Add right after. Destroy takes effect at the end of the frame, so old buttons remain in
    /// the hierarchy until then.
    /// </summary>
    public void ClearList(ref List<GameObject> obj_list) {
        if(obj_list!=null) {
            foreach (GameObject item in obj_list) {
                Destroy(item);
            }
        } else {
            obj_list = new List<GameObject>();
        }
        obj_list.Clear();
    }

    /// <summary>
    /// The file is read synchronously before the first yield, so a missing file or key throws and
    /// no buttons are made. Entries are merged: a client, category or model is added only when
    /// absent, so the first entry's thumbnails win. Example: two entries with client A, category
    /// sofa and names X and Y give one list holding one type with models X and Y.
    /// </summary>
    IEnumerator LoadListini() {
        string dataPATH = Application.persistentDataPath + "/";
        string localJSON = File.ReadAllText(dataPATH + MAIN_JSON_NAME);
        JsonData jMapper = JsonMapper.ToObject(localJSON);
        for (int i = 0; i < jMapper["model"].Count; i++) {
            JSON_MODEL jm = GETModello(jMapper["model"][i]);
            if (!listini.ContainsKey(jm.client)) {
                GammaListino gl = new GammaListino();
                gl._name = jm.client;
                gl.isActive = 1;
                listini.Add(gl._name, gl);

            }
            if (!listini[jm.client].types.ContainsKey(jm.category)) {
                GammaType gt = new GammaType();
                gt._name = jm.category;
                gt.thumbName = jm.thumb_category;
                listini[jm.client].types.Add(gt._name, gt);
            }
            if (!listini[jm.client].types[jm.category].models.ContainsKey(jm._name)) {
                GammaModello gm = new GammaModello();
                gm._name = jm._name;
                gm.thumbName = jm.thumb;
                listini[jm.client].types[jm.category].models.Add(gm._name, gm);
            }
        }
        CreateListiniOnGrid();
        yield return null;
    }

    /// <summary>
    /// Every key must exist, since indexing a missing key on a LitJson object throws.
    /// </summary>
    public JSON_MODEL GETModello(JsonData jListino) {

        return new JSON_MODEL() {
            _name = jListino["name"].ToString(),
            client = jListino["client"].ToString(),
            thumb_category = jListino["thumb_category"].ToString(),
            thumb = jListino["thumb"].ToString(),
            category = jListino["category"].ToString()
        };
    }


    public void CreateListiniOnGrid() {
        StartCoroutine(CreateListFromJSON());
    }

    /// <summary>
    /// Client names are sorted and each clone takes the next sibling slot from 0, so the buttons
    /// appear in alphabetical order ahead of the template. This level isn't tracked in a list, so
    /// its buttons aren't cleared by any later rebuild.
    /// </summary>
    public System.Collections.IEnumerator CreateListFromJSON() {
        List<string> keyColl = listini.Keys.ToList();
        keyColl.Sort();
        int order_id = 0;
        // Reset so the first sorted client becomes firstListino.
        firstListino = string.Empty;
        foreach (string list_key in keyColl) {
            GameObject listButtonObject = Instantiate(ListTemplate, Vector3.zero, Quaternion.identity);
            listButtonObject.name = "CreateListFromJSON_" + list_key;
            listButtonObject.transform.SetParent(ListTemplate.transform.parent);
            listButtonObject.transform.localScale = Vector3.one;
            listButtonObject.transform.SetSiblingIndex(order_id);
            order_id++;
            UI_ContentItem listButtonElement = listButtonObject.GetComponent<UI_ContentItem>();
            listButtonElement.content_text.text = list_key.ToUpper();
            listButtonElement.key = list_key;
            listButtonObject.SetActive(true);
            if (string.IsNullOrEmpty(firstListino)) {
                firstListino = list_key;
            }
            yield return null;

        }
        // Includes inactive children, so the hidden template is counted too if it carries a
        // GridOBJ.
        allListiniButton = ListTemplate.transform.parent.GetComponentsInChildren<GridOBJ>(true);
        ScrollReset(ListTemplate);
    }

    /// <summary>
    /// Overwrites firstListino with the clicked key. Buttons made by a stopped run stay in
    /// temporaryCategoryObject and are destroyed by the new run's ClearList.
    /// </summary>
    public void GenerateCategoryFromButton(string key) {
        currentListKey = key;
        firstListino = key;
        if (categoryRoutine != null) StopCoroutine(categoryRoutine);
        categoryRoutine = StartCoroutine(CreateCategoryFromJSON(currentListKey));
    }

    /// <summary>
    /// Category keys aren't sorted here; their placement comes only from the sibling rules below.
    /// </summary>
    public System.Collections.IEnumerator CreateCategoryFromJSON(string list) {
        ClearList(ref temporaryCategoryObject);
        List<string> keyColl = listini[list].types.Keys.ToList();
        int order_id = 1;
        foreach (string key in keyColl) {
            GameObject buttonObject = Instantiate(CategoryTemplate, Vector3.zero, Quaternion.identity);
            buttonObject.name = "CreateCategoryFromJSON_" + key;
            buttonObject.transform.SetParent(CategoryTemplate.transform.parent);
            buttonObject.transform.localScale = Vector3.one;

            // Lowercased keys containing "sofa" go to the first slot and those containing "chair"
            // to the second; the rest take slots 3, 4, 5… as order_id starts at 1. Each insert
            // shifts later siblings, so a sofa placed after a chair still ends up ahead of it.
            if (key.ToLower().Contains("sofa")) {
                buttonObject.transform.SetSiblingIndex(0);
            } else if (key.ToLower().Contains("chair")) {
                buttonObject.transform.SetSiblingIndex(1);
            } else {
                buttonObject.transform.SetSiblingIndex(2 + order_id);
                order_id++;
            }

            UI_ContentItem buttonElement = buttonObject.GetComponent<UI_ContentItem>();
            buttonElement.content_text.text = key.ToUpper();
            buttonElement.key = key;
            buttonObject.SetActive(true);
            temporaryCategoryObject.Add(buttonObject);
            yield return null;

        }
        // GetComponent yields a null entry for any button without a GridOBJ.
        allTipologieButton = temporaryCategoryObject.Select(o => o.GetComponent<GridOBJ>()).ToArray();
        ScrollReset(CategoryTemplate);
    }

    /// <summary>
    /// currentListKey must already be set by GenerateCategoryFromButton; a null key makes the
    /// dictionary lookup throw.
    /// </summary>
    public void GenerateModelsFromButton(string category_key) {
        currentCategoryKey = category_key;
        if (modelsRoutine != null) StopCoroutine(modelsRoutine);
        modelsRoutine = StartCoroutine(CreateModelsFromJSON(currentListKey, category_key));
    }
    /// <summary>
    /// The category key picks the models but isn't part of the thumbnail path.
    /// </summary>
    public System.Collections.IEnumerator CreateModelsFromJSON(string list, string category) {
        ClearList(ref temporaryModelObject);
        List<string> keyColl = listini[list].types[category].models.Keys.ToList();
        keyColl.Sort();
        int order_id = 0;
        foreach (string key in keyColl) {
            GameObject buttonObject = Instantiate(ModelTemplate, Vector3.zero, Quaternion.identity);
            buttonObject.name = "PRODUCT_" + key;
            buttonObject.transform.SetParent(ModelTemplate.transform.parent);
            buttonObject.transform.localScale = Vector3.one;
            buttonObject.transform.SetSiblingIndex(order_id);
            order_id++;
            UI_ContentItem buttonElement = buttonObject.GetComponent<UI_ContentItem>();
            // Keys are shown uppercased with underscores as spaces, while the raw key stays in
            // buttonElement.key for lookups.
            buttonElement.content_text.text = key.ToUpper().Replace("_", " ");
            buttonElement.key = key;
            // A blank texture is shown at once and filled in later by LoadThumbToTexture. Example:
            // client A, model X and thumb x.png read persistentDataPath/A/X/x.png; LoadImage then
            // resizes the texture to the image.
            Texture2D temporary_texture = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            StartCoroutine(LoadThumbToTexture(temporary_texture, listini[list]._name + "/" + listini[list].types[category].models[key]._name + "/" + listini[list].types[category].models[key].thumbName));
            buttonElement.content_image.texture = temporary_texture;

            buttonObject.SetActive(true);
            temporaryModelObject.Add(buttonObject);
            yield return null;

        }
        allModelliButton = temporaryModelObject.Select(o => o.GetComponent<GridOBJ>()).ToArray();
        yield return null;
        ScrollReset(ModelTemplate);
    }

    /// <summary>
    /// Parses only when the model has no versions yet, so each model's file is read once. A file
    /// with zero variants leaves the list empty and is read again on every selection. The path
    /// skips the category: list/model/model.json.
    /// </summary>
    public void ReadCurrentVersionDATA() {
        if (listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions.Count == 0) {
            string path = Application.persistentDataPath + "/" + currentListKey + "/" + currentModelKey + "/" + currentModelKey + ".json";
            Debug.Log("PATH JSON: " + path);
            string localJSON = File.ReadAllText(path);
            JsonData jMapper = JsonMapper.ToObject(localJSON);
            listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions.Clear();
            // Only the first element of the file's "model" array is read.
            for (int i = 0; i < jMapper["model"][0]["variant"].Count; i++) {
                GammaVersione gv = GETVersione(jMapper["model"][0]["variant"][i]);
                if (!listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions.Contains(gv)) {
                    listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions.Add(gv);
                }
            }
            //ORDER by Code Name
            listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions.Sort(delegate (GammaVersione x, GammaVersione y) {
                return x._name.CompareTo(y._name);
            });
        } else {
            Debug.Log(currentListKey + "/" + currentCategoryKey + "/" + currentModelKey + " Already Parsed");
        }
    }
    /// <summary>
    /// Shows BRAND normally. When lastCreatediSSchematic is set, it shows VERSION once and clears
    /// the flag, so the next call shows BRAND again.
    /// </summary>
    public void AddItemForNew() {
        if (lastCreatediSSchematic == false) {
            BRAND.SetActive(true);
            VERSION.SetActive(false);
        } else {
            lastCreatediSSchematic = false;
            BRAND.SetActive(false);
            VERSION.SetActive(true);
        }
    }

    /// <summary>
    /// ReadCurrentVersionDATA runs synchronously before the coroutine, so a missing version file
    /// throws here and leaves the previous version buttons untouched.
    /// </summary>
    public void GenerateSchematicFromButton(string model_key) {
        Debug.Log("GET SCHEMATICS FROM :" + model_key);
        currentModelKey = model_key;
        GUIManager.Instance.UpdateSelected(currentListKey, currentCategoryKey, currentModelKey);
        ReadCurrentVersionDATA();
        if (versionsRoutine != null) StopCoroutine(versionsRoutine);
        versionsRoutine = StartCoroutine(GenerateSchematicsFromJSON(currentModelKey));
    }

    /// <summary>
    /// Linear search of the current model's versions with exact, case-sensitive matching; returns
    /// null when nothing matches.
    /// </summary>
    public GammaVersione GetVersionByName(string versionName) {
        foreach (GammaVersione item in listini[currentListKey].types[currentCategoryKey].models[currentModelKey].versions) {
            Debug.Log(item._name + "=>" + versionName);
            if(item._name == versionName) {
                return item;
            }
        }
        return null;
    }

    public System.Collections.IEnumerator GenerateSchematicsFromJSON(string model_key) {
        ClearList(ref temporaryVersionObject);
        // Copied at start so that key changes made while the coroutine runs don't redirect its
        // lookups.
        string list = currentListKey, category = currentCategoryKey;
        int order_id = 0;
        foreach (GammaVersione versionData  in listini[list].types[category].models[model_key].versions) {
            GameObject buttonObject = Instantiate(VersionTemplate, Vector3.zero, Quaternion.identity);
            buttonObject.name = "VERSION_" + versionData._name;
            buttonObject.transform.SetParent(VersionTemplate.transform.parent);
            buttonObject.transform.localScale = Vector3.one;
            buttonObject.transform.SetSiblingIndex(order_id);
            order_id++;
            UI_ContentItem buttonElement = buttonObject.GetComponent<UI_ContentItem>();
            buttonElement.content_text.text = versionData._name.Replace("_", " ").ToUpper();
            buttonElement.key = versionData._name;
            
            Texture2D temporary_texture = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            // Thumbnail path is client/model/version thumb under the persistent data folder.
            string path = listini[list]._name + "/" + listini[list].types[category].models[model_key]._name + "/" + versionData.thumbName;
            StartCoroutine(LoadThumbToTexture(temporary_texture, path));
            buttonElement.content_image.texture = temporary_texture;

            buttonObject.SetActive(true);
            temporaryVersionObject.Add(buttonObject);
            yield return null;

        }
        ScrollReset(VersionTemplate);
    }

    /// <summary>
    /// selectedVersion is updated even when CameraSetup is busy and the build is skipped. An
    /// unknown name leaves it null, and building the path then throws.
    /// </summary>
    public void CreateTemplate(string version_key) {
        currentVersionlKey = version_key;
        Debug.Log("version_key: " + version_key);
        selectedVersion = GetVersionByName(currentVersionlKey);
        string path = listini[currentListKey]._name + "/" + listini[currentListKey].types[currentCategoryKey].models[currentModelKey]._name + "/" + selectedVersion.nameRisource;
        if (CameraSetup.Instance.inCreation)
            return;
        Debug.Log("CRATE :" + path + " :" + selectedVersion.assetName);
        StartCoroutine(CameraSetup.Instance.CreateSimpleCubeWithSize(path, selectedVersion));
    }

    /// <summary>
    /// Maps one variant; assetName joins subfamily and code, so subfamily S and code 01 give
    /// "S_01". Two layouts are accepted: one with "parts", and one with "custom_parts" plus
    /// "accessory_parts".
    /// </summary>
    public GammaVersione GETVersione(JsonData jModello) {
        GammaVersione outputVersione = new GammaVersione();
        outputVersione._name = jModello["code"].ToString();
        outputVersione.thumbName = jModello["thumb"].ToString();
        outputVersione.descrizioneAlto = jModello["description"].ToString();
        outputVersione.descrizioneAlto = jModello["description"].ToString();
        outputVersione.link = "http://www.catalog.example/?sceltalingua=IT";
        outputVersione.nameRisource = jModello["asset"].ToString();
        outputVersione.assetName = jModello["subfamily"].ToString() + "_" + jModello["code"].ToString();
        bool isNEW = true;
        // Reading Count throws when "parts" is absent or isn't an array, which selects the other
        // layout.
        try {
            int count = jModello["parts"].Count;
        } catch (System.Exception) {
            isNEW = false;
        }
        if (isNEW) {
            Debug.LogWarning("Is new: " + outputVersione._name);

            for (int i = 0; i < jModello["parts"].Count; i++) {
                GammaBloccoRivestimenti gbr = new GammaBloccoRivestimenti();
                gbr.material_name = "none";
                string meshName = jModello["parts"][i]["name"].ToString();

                // Entries are "category|name" and are grouped by category. Example: fabric|red,
                // fabric|blue and leather|black give fabric:[red, blue] and leather:[black]. An
                // entry without '|' throws on parse[1].
                int count = jModello["parts"][i]["materials"].Count;
                for (int u = 0; u < count; u++) {
                    string[] parse = jModello["parts"][i]["materials"][u].ToString().Split('|');
                    if (!gbr.usableMaterials.ContainsKey(parse[0])) {
                        gbr.usableMaterials.Add(parse[0], new List<string>());
                    }
                    gbr.usableMaterials[parse[0]].Add(parse[1]);
                }

                gbr.light = true;
                // light defaults to true; only a value whose text is exactly "false" clears it,
                // and a missing key is ignored.
                try {
                    string lightValue = jModello["parts"][i]["light"].ToString();
                    if(lightValue == "false") {
                        gbr.light = false;
                    }
                } catch (System.Exception) {
                }

                gbr.default_mat_category = "null";
                gbr.default_mat_name = "null";
                // Without a '|' in standard_material, both defaults stay the literal string
                // "null".
                if (jModello["parts"][i]["standard_material"].ToString().Contains("|")) {
                    string[] parse = jModello["parts"][i]["standard_material"].ToString().Split('|');
                    gbr.default_mat_category = parse[0].ToLower();
                    gbr.default_mat_name = parse[1].ToLower();
                }
                gbr.allBlockMesh.Add(meshName);
                gbr.isAccessories = false;
                // oneMaterial is true when exactly one material entry is listed, counting repeats.
                if (count == 1) {
                    gbr.oneMaterial = true;
                } else {
                    gbr.oneMaterial = false;
                }
                outputVersione.partiDaRivestire.Add(gbr);
            }
        } else {
            // Custom parts carry only a mesh name and an optional "category|name" default.
            for (int i = 0; i < jModello["custom_parts"].Count; i++) {
                GammaBloccoRivestimenti gbr = new GammaBloccoRivestimenti();
                gbr.material_name = "none";
                string meshName = jModello["custom_parts"][i]["name"].ToString();
                string mats = jModello["custom_parts"][i]["materials"].ToString();
                gbr.default_mat_category = "null";
                gbr.default_mat_name = "null";
                if (jModello["custom_parts"][i]["default"].ToString().Contains("|")) {
                    string[] parse = jModello["custom_parts"][i]["default"].ToString().Split('|');
                    gbr.default_mat_category = parse[0].ToLower();
                    gbr.default_mat_name = parse[1].ToLower();
                }

                gbr.allBlockMesh.Add(meshName);

                gbr.isAccessories = false;
                outputVersione.partiDaRivestire.Add(gbr);
            }

            // For accessory parts, default_mat_category starts as the raw materials string and is
            // replaced when default holds "category|name". material_name is the materials value
            // lowercased, with lether_nolight renamed to lethers_nolight. The stitching test runs
            // before lowercasing, so it is case-sensitive.
            for (int i = 0; i < jModello["accessory_parts"].Count; i++) {
                GammaBloccoRivestimenti gbr = new GammaBloccoRivestimenti();
                gbr.material_name = "none";
                string meshName = jModello["accessory_parts"][i]["name"].ToString();
                string mats = jModello["accessory_parts"][i]["materials"].ToString();

                gbr.default_mat_category = mats;
                gbr.default_mat_name = "null";
                if (jModello["accessory_parts"][i]["default"].ToString().Contains("|")) {
                    string[] parse = jModello["accessory_parts"][i]["default"].ToString().Split('|');
                    gbr.default_mat_category = parse[0].ToLower();
                    gbr.default_mat_name = parse[1].ToLower();
                }
                if (mats == "lether_nolight") {
                    mats = "lethers_nolight";
                }
                gbr.allBlockMesh.Add(meshName);
                gbr.material_name = mats.ToLower();
                // Example: materials "stitching" with default "Thread|White" marks an accessory
                // whose only available material is "thread".
                if (mats.Contains("stitching")) {
                    gbr.isAccessories = true;
                    gbr.availableMaterials = new string[1];
                    gbr.availableMaterials[0] = gbr.default_mat_category;
                }


                outputVersione.partiDaRivestire.Add(gbr);
            }
        }


        return outputVersione;
    }

    //IMAGE LOADER...
    public IEnumerator LoadThumb(GridOBJ grid, string link) {
        string dataPATH = Application.persistentDataPath + "/";
        // A mipmapped texture whose size and format LoadImage replaces with the file's. A missing
        // file assigns nothing, so the grid keeps its previous thumb.
        Texture2D td = new Texture2D(256, 256, TextureFormat.RGB24, true);
        if (File.Exists(dataPATH + link)) {
            using (FileStream fs = File.Open(dataPATH + link, FileMode.Open, FileAccess.Read)) {
                byte[] fileByte = new byte[fs.Length];
                int offset = 0, count;
                // Read loops until it returns 0, yielding a frame per pass; each pass reads on
                // after the bytes already read.
                while ((count = fs.Read(fileByte, offset, fileByte.Length - offset)) > 0) {
                    offset += count;
                    yield return null;
                }
                td.LoadImage(fileByte);
            }
            grid.mainThumb.texture = td;
            grid.myV.thumb = td;
            // Runs an asset unload and a full collection after every loaded image, once per
            // button.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        yield return null;
    }


    /// <summary>
    /// Fills a texture the caller already displays, so the image appears when the read ends; a
    /// missing file leaves it blank. The read yields a frame per pass, as in LoadThumb.
    /// </summary>
    public System.Collections.IEnumerator LoadThumbToTexture(Texture2D textureToLoad, string link) {
        string dataPATH = Application.persistentDataPath + "/";
        if (File.Exists(dataPATH + link)) {
            using (FileStream fs = File.Open(dataPATH + link, FileMode.Open, FileAccess.Read)) {
                byte[] fileByte = new byte[fs.Length];
                int offset = 0, count;
                while ((count = fs.Read(fileByte, offset, fileByte.Length - offset)) > 0) {
                    offset += count;
                    yield return null;
                }
                textureToLoad.LoadImage(fileByte);
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
    public void ScrollReset(GameObject template){
        // Expects the ScrollRect on the template's grandparent. Horizontal scrolling resets to the
        // left edge and takes precedence when both axes are enabled; otherwise the view goes to
        // the top.
        ScrollRect sr = template.transform.parent.parent.GetComponent<ScrollRect>();
        if (sr != null) {
            if (sr.horizontal) {
                Debug.Log("HORIZONTAL RECT SCROLL");
                sr.horizontalNormalizedPosition = 0;
            } else {
                Debug.Log("RESET SCROLL");
                sr.verticalNormalizedPosition = 1;
            }
        } else {
            Debug.LogWarning("SCROLL NOT FOUND FOR :" + template.transform.parent.parent.name);
        }
    }
}
