/*
 * Builds the material picker lists and loads material assets. At Start it reads a JSON material
 * library into rivestimentiMain (category, then subcategory, then materials) and
 * materialMainCategory (subcategory key to category), then loads custom materials from an
 * AssetBundle. A CreateCoveringList call ends in the coroutine overload. When renderers are given,
 * that overload rebuilds the subcategory buttons for the category of the first usable subcategory.
 * Every call then loads that subcategory's bundle through LoadThumbForMaterial and adds one
 * thumbnail button per usable material, each wired to call _function. Other scripts reach it
 * through Instance, and it destroys thumb buttons that CustomizableRoomLogic created before
 * building its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
public class CoveringManagement : MonoBehaviour
{
/// <summary>
/// Assigned in Awake, so the most recently awakened instance is the one every caller sees.
/// </summary>
public static  CoveringManagement  Instance ;
/// <summary>
/// The same bar is repositioned and resized here from GUIManager.barsizeRivestimenti and by
/// CustomizableRoomLogic from barsizeMuri, so each list sets its own layout before filling.
/// </summary>
public  RectTransform  tetxureBarSize ;
/// <summary>
/// Activated whenever covering lists are built and deactivated by
/// CustomizableRoomLogic.CreateListofThumbs.
/// </summary>
public  GameObject  secondC ;
public 	Transform 	categoryParents; //livello 1 list
public 	GameObject 	categoryTemplate; //livello 1 template
public 	Transform 	gridParents;//livello 2 list
public 	GameObject 	gridObjectTemplate;//livello 2 template



public  List<string>  defaulMaterials ;
/// <summary>
/// Usable-material map from the latest coroutine call; the two-argument CreateCoveringList passes
/// it back in.
/// </summary>
internal Dictionary<string,List<string>> lastSsableMaterials;

public GameObject MaterialLibraryTemplate ;
public GameObject MaterialCategoryTemplate ;
public GameObject MaterialThumbTemplate ;
/// <summary>
/// Filled by LoadAllRivestimentiNEW; each value holds its subcategories under lower-cased
/// subcategory names.
/// </summary>
public Dictionary<string,GammaTipologiaRivestimenti> rivestimentiMain = new Dictionary<string,GammaTipologiaRivestimenti>();
 /// <summary>
 /// Distinct category names in the order the JSON dictionary enumerates them.
 /// </summary>
 internal List<string> coveringCategory = new List<string> ();
 /// <summary>
 /// Cleared at the start of every LoadThumbForMaterial call, so it holds only the most recently
 /// loaded subcategory's materials.
 /// </summary>
 internal Dictionary<string,Material> loadMaterials = new Dictionary<string,Material>();

/// <summary>
/// Copied into every thumbnail button's ButtonBehaviorOnClick.funtionName.
/// </summary>
public string _function = "LoadSofaTexture";
internal string		  MAT_JSON_NAME 		= "rivestimenti.JSON";
 /// <summary>
 /// Subcategory name passed to the latest LoadThumbForMaterial call, recorded before the file is
 /// opened.
 /// </summary>
 internal string lastLoadedAsset = string.Empty;


 public UI_ContentItem materialLibraryData;
 
 /// <summary>
 /// On a renderer-based rebuild each entry's thumb and GameObject are destroyed and the list is
 /// cleared; otherwise only its selection state is changed.
 /// </summary>
 public List<GridOBJ> allSecondCatCreated = new List<GridOBJ>();
 
 
 /// <summary>
 /// Both lists are emptied through GestioneListiniModelloVersione.ClearList, passed by ref, before
 /// they are refilled.
 /// </summary>
 public List<GameObject> materialCategoryList;
 public List<GameObject> materialThumbList;
 
 string lastMainCreated = "-1";
 string lastMainCreatedSecond = "-1";
 /// <summary>
 /// Filled once by LoadAllCustoms at startup.
 /// </summary>
 public Dictionary<string,Material> customMaterials = new Dictionary<string,Material>();
 
 /// <summary>
 /// Keys come from bundle asset paths, which Unity reports in lower case, so lookups lower-case the
 /// material name to match.
 /// </summary>
 public Dictionary<string,Sprite> allThumb = new Dictionary<string, Sprite>();

 /// <summary>
 /// Keyed by list reference: List does not override Equals, so ContainsKey matches only the
 /// identical list instance, not one with the same renderers.
 /// </summary>
 public Dictionary<List<MeshRenderer>,ChangedParts> allChangedParts = new Dictionary<List<MeshRenderer>,ChangedParts>();


 public UI_FadeManager coveringFade;


/// <summary>
/// Read by GetMainCategory to find which category owns a subcategory key.
/// </summary>
public Dictionary<string,string> materialMainCategory = new Dictionary<string, string>();

 internal List<MeshRenderer> lastMesh = new List<MeshRenderer>();


void Awake()
{
    // Set in Awake so that other scripts' Start methods can already use Instance.
    Instance  = this ;
}

// Use this for initialization
void Start ()
{
           // The library and custom materials must be loaded before any list is requested.
           LoadAllRivestimentiNEW();    
}



/// <summary>
/// Passes no accessory filter and no renderers and reuses the last usable map; with null renderers
/// the coroutine only reselects the existing subcategory buttons before rebuilding thumbnails.
/// </summary>
public void CreateCoveringList( string indexMainCategory , string secondCategory  )
{

     Debug.LogWarning("CreateCoveringList NULL");
                    CreateCoveringList( indexMainCategory ,  secondCategory,false,null,null,lastSsableMaterials);
}



public void CreateCoveringList(string indexMainCategory, string secondCategory, bool isAccessories, string[] availables,List<MeshRenderer> allRenderers, Dictionary<string, List<string>> usableMaterials)
{
    
    // The extra true argument only selects the IEnumerator overload; its value is never read.
    StartCoroutine(CreateCoveringList( indexMainCategory ,  secondCategory, isAccessories,availables,allRenderers,usableMaterials,true));


}


/// <summary>
/// When allRenderers is non-null, usableMaterials must be non-null and have at least one key,
/// because its first key decides the main category.
/// </summary>
public IEnumerator CreateCoveringList(string indexMainCategory, string secondCategory, bool isAccessories, string[] availables,List<MeshRenderer> allRenderers, Dictionary<string, List<string>> usableMaterials, bool status)
{
    lastSsableMaterials = usableMaterials;

    // For example "fabric_nolight" becomes "fabric"; this matters only in the branch without
    // renderers, because the other branch overwrites the category.
    if (indexMainCategory.Contains("_nolight"))
    {
               indexMainCategory = indexMainCategory.Replace("_nolight", string.Empty);
    }

    List<string> available = new List<string>();

    // With availables null the list stays empty, so with isAccessories true no subcategory passes
    // the filter below.
    if (availables != null)
    {
        foreach (string category in availables)
        {
            available.Add(category);
        }
    }
    
    
     tetxureBarSize.anchoredPosition = new Vector2(GUIManager.Instance.barsizeRivestimenti[0],tetxureBarSize.anchoredPosition.y);
    tetxureBarSize.sizeDelta = new Vector2(GUIManager.Instance.barsizeRivestimenti[1],tetxureBarSize.sizeDelta.y);
    
  
    secondC.SetActive(true);
    
    bool isInMemory = false;

    if ( allRenderers != null && allChangedParts.ContainsKey(allRenderers))
    {
        isInMemory = true;

    }
    
    
    if (isInMemory)
    {
    


    }
    
    // Renderers given: rebuild the subcategory buttons from scratch. No renderers: keep the
    // existing buttons.
    if (allRenderers!=null)
    {
         lastMesh = allRenderers;
        
        lastMainCreated = indexMainCategory;
        if (allSecondCatCreated.Count>0)
        {
              for (int d=0;d<allSecondCatCreated.Count;d++)
            {
                Destroy(allSecondCatCreated[d].myV.thumb);
                Destroy(allSecondCatCreated[d].gameObject);}
               
        }
          // Lets the deferred Destroy calls take effect before the list is cleared and rebuilt.
          yield return new WaitForEndOfFrame();
     
        allSecondCatCreated.Clear();
        
        
    List<string> usableCategories = usableMaterials.Keys.ToList();
    
    string sdebug = string.Empty;
    
          foreach (string ss in usableCategories)
          {
              sdebug += ss + "\n";
          }
      
           Debug.LogWarning( "usableMaterials: " + sdebug );
            // Reading index 0 throws ArgumentOutOfRangeException when usableMaterials is empty.
            Debug.LogWarning( "S: " + usableCategories[0] );
        
    
     // The main category comes from the first usable subcategory, not from the argument; an
     // unknown key yields "_none", and the rivestimentiMain lookup then throws
     // KeyNotFoundException unless a "_none" category exists.
     indexMainCategory = GetMainCategory(usableCategories[0]);
       
        materialLibraryData.content_text.text = indexMainCategory.ToUpper();
        
      List<string> keyColl = rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti.Keys.ToList();
      // Sorted so subcategory buttons appear in name order.
      keyColl.Sort();
    
        GestioneListiniModelloVersione.Instance.ClearList(ref materialCategoryList);
        
        int i=0;
        int order_id=0;
        foreach (string s in keyColl)
        {
            
                        
            // Accessories show only subcategories listed in availables; every other call accepts
            // all. Either way the subcategory must also be a usableMaterials key.
            if ((isAccessories && available.Contains(s)) || !isAccessories)
            {
                
            if (!usableCategories.Contains(s))
                {
                    continue;
                }
                
                
            // An empty secondCategory becomes the first subcategory that passes both filters; for
            // keys "leather" and "velvet" that would be "leather".
            if (secondCategory==string.Empty)
            {
                
             secondCategory = s;   
            }
            
                
                
                 GameObject instantiated = Instantiate(MaterialCategoryTemplate, Vector3.zero, Quaternion.identity);
           
                  // Uses the subcategory's JSON key with its original case, for example
                  // "soft_velvet" gives "MAT_SOFT VELVET", while s is the lower-cased dictionary
                  // key.
                  instantiated.transform.name = "MAT_" + rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[s]._name.Replace("_"," ").ToUpper();
                  
                 instantiated.transform.SetParent(MaterialCategoryTemplate.transform.parent);
                instantiated.transform.localScale = Vector3.one;
                
               instantiated.SetActive(true);
                
                
                        // order_id advances only for shown buttons, so their sibling indices are
                        // 0, 1, 2… in sorted order.
                        instantiated.transform.SetSiblingIndex(order_id);
                order_id++;
                   
                  
                  UI_ContentItemCategory categoryItem = instantiated. GetComponent<UI_ContentItemCategory>();
                         categoryItem.content_text.text = rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[s]._name.Replace("_"," ").ToUpper();
                         // The button keeps both the subcategory key and the main category.
                         categoryItem.ldIndex = s;
                          categoryItem.ldIndexString = indexMainCategory;
                          
                materialCategoryList.Add(instantiated);
            }
        }
        

        GestioneListiniModelloVersione.Instance.ScrollReset(MaterialCategoryTemplate);
    }
    else
    {

                // Only the first existing subcategory button is marked selected and all others are
                // deselected; no buttons are created here.
                lastMainCreated = indexMainCategory;
  Debug.Log("old CreateLetherList indexMainCategory: " + allSecondCatCreated.Count);
            
            for (int jj=0;jj<allSecondCatCreated.Count;jj++)
            {
                if (jj==0)
                {
                        
                allSecondCatCreated[0].Selected(true);
            }
                else
                {
                         allSecondCatCreated[jj].Selected(false);       
                }
            }
    }
    
    // Removes the floor and wall thumb buttons that CustomizableRoomLogic.CreateListofThumbs built
    // before covering thumbnails are added.
    if (CustomizableRoomLogic.Instance.allThumbCreate.Count>0)
        {
              for (int i=0;i<CustomizableRoomLogic.Instance.allThumbCreate.Count;i++)
            {
                Destroy(CustomizableRoomLogic.Instance.allThumbCreate[i]);
            }
                
               
        }
          yield return new WaitForEndOfFrame();
        CustomizableRoomLogic.Instance.allThumbCreate.Clear();
     Debug.Log("indexMainCategory: " + indexMainCategory + "  secondCategory: " + secondCategory);
        
        
        // Sprites from the previous bundle are destroyed before allThumb is cleared and refilled
        // by the load below.
        foreach (string s in allThumb.Keys)
        {
            Destroy(allThumb[s]);
        }
          yield return new WaitForEndOfFrame();
        allThumb.Clear();
         // Waits for the whole bundle load so allThumb and loadMaterials are ready before the
         // buttons read them.
         yield return StartCoroutine(LoadThumbForMaterial(secondCategory));
         
         
         string dbs = string.Empty;
        
         // usableMaterials must contain secondCategory; a missing key throws KeyNotFoundException
         // here.
         foreach (string sdb in usableMaterials[secondCategory])
         {
             dbs += sdb + "\n";
         }
         
        
          GestioneListiniModelloVersione.Instance.ClearList(ref materialThumbList);
          
          
          // Sorts the stored material list in place by name, so the order persists for later
          // calls.
          rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti.Sort(delegate(GammaRivestimenti p1, GammaRivestimenti p2) { return p1._name.CompareTo(p2._name);});
    
        
        for (int i=0;i<rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti.Count;i++)
        {
                  
            string thumbName = rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti[i].thumbName;
           // thumbName equals the material file name without ".mat", so the usable list must hold
           // names in that form.
           if (!usableMaterials[secondCategory].Contains(thumbName))
           {
               continue;
           }
                             GameObject buttonObject = Instantiate(MaterialThumbTemplate, Vector3.zero, Quaternion.identity);
            buttonObject.transform.SetParent(MaterialThumbTemplate.transform.parent) ;
            buttonObject.transform.localScale = Vector3.one;
            // Uses the index in the full sorted list, including materials skipped by the filter
            // above.
            buttonObject.transform.SetSiblingIndex(i);
                             UI_ContentItem buttonElement = buttonObject.GetComponent<UI_ContentItem>();
            
            
            string nmMat = rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti[i]._name;
            
                        int ind =  nmMat.IndexOf('_');

            // Drops everything up to the first underscore when it is not the first character:
            // "ab_red_linen" becomes "red_linen" and is shown as "RED LINEN"; a leading underscore
            // or no underscore leaves the name unchanged.
            if (ind > 0)
            {


                nmMat = nmMat.Remove(0, ind + 1);




            }
            
                             buttonElement.content_text.text= nmMat.Replace("_", " ").ToUpper();
                             // The key is the displayed text, not the material file name.
                             buttonElement.key =  buttonElement.content_text.text;
         


                 // Without a matching thumbnail the button keeps the template's image.
                 if ( allThumb.ContainsKey(rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti[i]._name.ToLower()))               
                      {
                                buttonElement.content_image.texture  = allThumb[rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti[i]._name.ToLower()].texture;
                      }
            
            
            buttonObject.SetActive(true);
            materialThumbList.Add(buttonObject);
            
                       
                         ButtonBehaviorOnClick bboc = buttonObject.GetComponent<ButtonBehaviorOnClick>();
                         
                         // The click target receives the full material name, including any prefix
                         // removed from the label, along with both categories.
                         bboc.objName = rivestimentiMain[indexMainCategory].sottoCategoriaRivestimenti[secondCategory].allRivestimenti[i]._name;
                            bboc.funtionName = _function;
                                bboc.mainCategory = indexMainCategory;
                                bboc.secondCategory = secondCategory;
        }
        
        
        
        
        
    }
    
    /// <summary>
    /// Loads "&lt;persistentDataPath&gt;/materials/&lt;mtName&gt;.valnomex" as an AssetBundle.
    /// Thumbnails go into allThumb as sprites and materials into loadMaterials, both keyed by file
    /// name without extension. Throws if the file is missing.
    /// </summary>
    public IEnumerator LoadThumbForMaterial(string mtName)
    {
        
                        lastLoadedAsset = mtName;
                    // Cleared before the file is opened, so if the open throws the dictionary
                    // stays empty.
                    loadMaterials.Clear();


                    byte[] bdBytes;

                    using (var fs = File.Open(Application.persistentDataPath + "/materials/" + mtName + ".valnomex", FileMode.Open, FileAccess.Read))
                    {
                        bdBytes = new byte[fs.Length];
                        int offset = 0, count;

                        // Reads until Read returns 0 and yields a frame after each chunk; offset
                        // totals the bytes read, so each Read fills only the unfilled tail of the
                        // buffer.
                        while ((count = fs.Read(bdBytes, offset, bdBytes.Length - offset)) > 0)
                        {
                            offset += count;
                            yield return null;
                        }
                    }

                    AssetBundle bundle = AssetBundle.LoadFromMemory(bdBytes);

          string[] assetNames = bundle.GetAllAssetNames();
                                    
                    string db = string.Empty;
                       
                            foreach (string s in assetNames)
                            {
                                   db+="\n"+ s;
                                          // Only paths containing "_thumbnail" but not ".mat" are
                                          // treated as thumbnails; every other asset is loaded as
                                          // a Material.
                                          if (s.Contains("_thumbnail") && !s.Contains(".mat"))
                                            {
                                               string[] pathParts = s.Split('/');
                                               // For example "assets/m/red_linen_thumbnail.png"
                                               // becomes "red_linen"; a file name without a dot
                                               // makes LastIndexOf return -1 and Remove throw.
                                               string nm = pathParts[pathParts.Length - 1].Replace("_thumbnail", string.Empty);
                                                int inFORMAT = nm.LastIndexOf('.');
                                                nm = nm.Remove(inFORMAT);

                                                    if (bundle.Contains(s))
                                                    {
                                                         Texture2D t =  bundle.LoadAsset(s) as Texture2D;
                                                      
                                                      Rect rt = new Rect(0, 0,t.width,t.height);
                                                        
                                                         // The sprite covers the whole texture with its pivot
                                                         // at the centre.
                                                         Sprite thumb = Sprite.Create (t,rt, new Vector2(0.5f, 0.5f));
                                                        
                                                       // A repeated name replaces the earlier sprite
                                                       // instead of throwing.
                                                       if (allThumb.ContainsKey(nm))
                                                    {
                                                        allThumb.Remove(nm);
                                                        
                                                    }
                                                    allThumb.Add(nm,thumb);
                                                    }
                                            }
                                            else
                                            {
                                                                  string[] pathParts = s.Split('/');
                                                   // For example "assets/m/red_linen.mat" gives
                                                   // "red_linen".
                                                   string nm = pathParts[pathParts.Length - 1].Replace(".mat", string.Empty);

                                                    if (bundle.Contains(s))
                                                  {
                                                        if (!loadMaterials.ContainsKey(nm))
                                                        {

                                                            loadMaterials.Add(nm, bundle.LoadAsset(s, typeof(Material)) as Material);
                                                        }
                                                        else
                                                        {

                                                            loadMaterials[nm] = bundle.LoadAsset(s, typeof(Material)) as Material;
                                                        }
                                                  }
                                            }
                           }
                                // Unload(false) frees the bundle while keeping the textures and
                                // materials already loaded from it alive.
                                bundle.Unload(false);
                          Resources.UnloadUnusedAssets();
                                    System.GC.Collect();
        
     }

     
     
    void LoadAllRivestimentiNEW()
    {

        Dictionary<string, MaterialObject> materialLibrary = new Dictionary<string, MaterialObject>();

        // dataPATH is concatenated directly, so it must end with a path separator.
        string jMat = File.ReadAllText(StaticData.dataPATH + "JSON_Material_Full.Json");

        // The JSON is an object keyed by subcategory name; each entry carries its category and its
        // asset paths.
        materialLibrary = JsonMapper.ToObject<Dictionary<string, MaterialObject>>(jMat);
        JsonData myjNew = JsonMapper.ToObject(jMat);

        foreach (string k in materialLibrary.Keys)
        {
            string catName = materialLibrary[k].category;


            Debug.Log("k: " + k + "   mtLibrary[k]: " + catName);

            // Keeps each category once, in first-seen order.
            if (!coveringCategory.Contains(catName))
            {
                coveringCategory.Add(catName);
            }



            if (!rivestimentiMain.ContainsKey(catName))
            {


                rivestimentiMain.Add(catName, new GammaTipologiaRivestimenti());


            }
            
            if (!materialMainCategory.ContainsKey(k))
            {
               materialMainCategory.Add(k,materialLibrary[k].category); 
            }
            GammaSottocategoriaRivestimenti rv = RIVSottoCategoria(k, materialLibrary[k].assetPath);

            // Subcategories are stored under lower-cased names, so of two keys differing only by
            // case only the first is kept.
            if (!rivestimentiMain[catName].sottoCategoriaRivestimenti.ContainsKey(rv._name.ToLower()))
            {
                rivestimentiMain[catName].sottoCategoriaRivestimenti.Add(rv._name.ToLower(), rv);
            }




        }
        
        
        // Custom materials are loaded only after the library has been parsed.
        LoadAllCustoms();

    }


public string GetMainCategory(string mat)
{
    if (materialMainCategory.ContainsKey(mat))
    {
        
        return materialMainCategory[mat];
    }
    // "_none" marks a subcategory with no known category.
    return "_none";
}





    /// <summary>
    /// Loads every non-thumbnail asset of custom.valnomex into customMaterials. Add throws on a
    /// duplicate name, and a second call on the same instance would fail.
    /// </summary>
    void LoadAllCustoms()
    {

                    byte[] bdBytes;

                   
            // Read in a single synchronous call from dataPATH, unlike the per-subcategory bundles,
            // which LoadThumbForMaterial reads from persistentDataPath.
            bdBytes = File.ReadAllBytes(StaticData.dataPATH + "materials/custom.valnomex");

          AssetBundle bundle = AssetBundle.LoadFromMemory(bdBytes);

          string[] assetNames = bundle.GetAllAssetNames();
        
            foreach (string s in assetNames)
              {
                                          // Every non-thumbnail asset is loaded as a Material
                                          // under its file name without ".mat".
                                          if (!s.Contains("_thumbnail"))
                                            {
                                               string[] pathParts = s.Split('/');
                                               string nm = pathParts[pathParts.Length - 1].Replace( ".mat",string.Empty);

                                                    if (bundle.Contains(s))
                                                    {
                                                         Material m =  bundle.LoadAsset(s,typeof(Material)) as Material;
                                                      
                                                     
                                                        customMaterials.Add(nm,m);
                                       
                                                    }   
                                            }
                           }
                                // Releases the bundle but keeps the loaded materials.
                                bundle.Unload(false);
                          Resources.UnloadUnusedAssets();
                                    System.GC.Collect();
     
     } 
     
     
     
     
     
    /// <summary>
    /// Both names are set to the JSON key. Each path whose last segment contains ".mat" becomes one
    /// material: "Materials/Fabric/red_linen.mat" gives "red_linen". Other paths are skipped, and
    /// list order follows the JSON.
    /// </summary>
    GammaSottocategoriaRivestimenti RIVSottoCategoria(string nm, List<string> allPath)
     {
         
         GammaSottocategoriaRivestimenti rs = new GammaSottocategoriaRivestimenti();

                    rs._name = nm;
                    rs.thumbName = nm;
                       rs.allRivestimenti = new List<GammaRivestimenti>();
                    
                       for (int i = 0; i < allPath.Count; i++)
                    {


                        string[] paths = allPath[i].Split('/');

                        if ( paths[paths.Length-1].Contains(".mat"))
                        {
                            GammaRivestimenti gm = new GammaRivestimenti();

                            gm._name = paths[paths.Length - 1].Replace(".mat", string.Empty);

                            gm.thumbName = gm._name;

                            gm.resourcesName = gm._name;

                                rs.allRivestimenti.Add(gm);
                       
                        }



                    }
         
         return rs;
         
     }
     
     
     GammaRivestimenti GETRivestimento ( JsonData jRiv,string catNAME )
    {

        GammaRivestimenti gm = new GammaRivestimenti();



        // The "nome" value is lower-cased, and all three names of the material are set to it.
        gm._name = jRiv["nome"].ToString().ToLower();

        gm.thumbName = gm._name;

         gm.resourcesName = gm._name;



        return gm;
    }
     
     
     
     /// <summary>
     /// LitJson maps each JSON entry onto these fields by matching their names.
     /// </summary>
     public class MaterialObject
    {
        public string timestamp;
        public string category;
        public List<string> assetPath;

    }
     
}
