/*
 * Manages the side info bar for the selected piece. UpdateInfoBar fills the name, descriptions,
 * link and thumbnail from ObjectModify's last selection, rebuilds one CoveringButton per covering
 * part, and marks the bar visible. While the bar is visible, Update checks each frame whether the
 * pointer is over the side bar or, when it is shown, the bottom bar. A left click anywhere else
 * closes the bar and resets GUIManager's floor walls and main toggle. The single Instance is set
 * in Awake, so other scripts must not reach it before then.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class InfoBar : MonoBehaviour
{
    public static InfoBar Instance;

    public GameObject sidebarGameobject;
    public Text _nome;
    public Text description;
    public Text descriptionVER;
    public RawImage thumb;
    public string link;

    public Transform coveringGroup;
    public GameObject coveringTemplate;

    internal bool isInfoBarVisible;
    internal bool isBottomBarVisible;

    List<GameObject> createCovering = new List<GameObject> ();
    public List<CoveringButton> allCoveringButton = new List<CoveringButton>();

    public RectTransform infoBarRect;
    public RectTransform bottomBarRect;
    public List<Toggle> contentTab = new List<Toggle>();

    public bool isIn;
    Rect sideBarArea;
    Rect bottomBarArea;
    Vector2 mouseInputPosition;

    void Update()
    {
        if (!isInfoBarVisible)
            return;

        
        mouseInputPosition = Input.mousePosition;
        // Scales sizes laid out against a 2048 by 1536 screen to the real screen: a side bar 400
        // wide on a 1024 pixel wide screen covers the rightmost 200 pixels.
        float widthMenu = infoBarRect.sizeDelta.x * Screen.width / 2048;
        float heightMenu = bottomBarRect.sizeDelta.y * Screen.height / 1536;

        // sideBarArea is the right strip under the side bar and bottomBarArea the bottom strip;
        // both use a bottom-left origin, like Input.mousePosition.
        sideBarArea = new Rect(Screen.width - widthMenu, 0, widthMenu, Screen.height); 
        bottomBarArea = new Rect(0, 0, Screen.width, heightMenu); 

        if (sideBarArea.Contains(mouseInputPosition)){
            isIn = true;
        }
        else if(isBottomBarVisible && bottomBarArea.Contains(mouseInputPosition)){
            isIn = true;
        }
        else{
            isIn = false;
        }

        // Uses the isIn value from this same frame, so a press inside either strip leaves the bar
        // open.
        if (Input.GetMouseButtonDown(0))
            if (!isIn)
                CloseSideBar();
    }

    public void OpenSideBar()
    {
        infoBarRect.gameObject.SetActive(true);

        UpdateInfoBar();
    }

    void CloseSideBar()
    {
        if (!isInfoBarVisible)
            return;

        infoBarRect.gameObject.SetActive(false);
        EnableInfoBar(false);
        GUIManager.Instance.HideFloorWalls();
        GUIManager.Instance.ResetMainToggle();
    }

    void Awake()
    {
        Instance = this;
    }

    public void UpdateInfoBar()
    {
        // Needs lastSelected to be set, since every field below is read through it.
        SelectableObject so = ObjectModify.Instance.lastSelected;

        _nome.text = so.furniture.myVersione._name.ToUpper();
        // Strips the name out of the upper description: the name SOFA and the text "Sofa in
        // leather" give " IN LEATHER".
        description.text = so.furniture.myVersione.descrizioneAlto.ToUpper().Replace(_nome.text, string.Empty);
        descriptionVER.text = so.furniture.myVersione.descrizioneBasso.ToUpper();

        StartCoroutine(LoadNewThumb(so));
        link = so.furniture.myVersione.link;

        CreateCoveringList(so.furniture.coveringParts.allAvailablePart);

        EnableInfoBar(true);

        ObjectModify.Instance.DisableSelection();
    }

    /// <summary>
    /// The thumbnail is read from the piece's asset folder under thumbName. LoadImage resizes the texture
    /// to the file's dimensions, and all the work happens before the single yield.
    /// </summary>
    IEnumerator LoadNewThumb (SelectableObject so) {
        string dataPATH = Application.persistentDataPath + "/" + Path.GetDirectoryName(so.assetPath) + "/";

        if(File.Exists(dataPATH + so.furniture.myVersione.thumbName)){
            Texture2D td = new Texture2D(256,256);
            td.LoadImage(File.ReadAllBytes(dataPATH + so.furniture.myVersione.thumbName));
            // The old thumbnail is destroyed before its reference is replaced.
            Destroy(so.furniture.myVersione.thumb);
            so.furniture.myVersione.thumb = td;
            thumb.texture = td;
        }

       yield return null;
    }

    public void EnableInfoBar(bool visible){
        isInfoBarVisible = visible;
        ObjectModify.Instance.infoBar = visible;

        // Showing the bar turns off every content tab that is on.
        if (visible) {
            foreach (Toggle t in contentTab) {
                if (t.isOn)
                    t.isOn = false;
            }
        }
    }

    public void CreateCoveringList(List<CoveringOBJ> coverings) {

        // The old buttons are destroyed and both lists cleared, so allCoveringButton, which
        // CoveringButton walks to deselect the others, holds only the new set.
        if (createCovering != null && createCovering.Count > 0) {
            foreach (GameObject go in createCovering) {
                Destroy(go);
            }
        }
        createCovering.Clear();
        allCoveringButton.Clear();

        for (int i = 0; i < coverings.Count; i++) {
            GameObject go = Instantiate(coveringTemplate, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(coveringGroup);
            // SetParent keeps world scale by default, so the local scale is reset to one under the
            // group.
            go.transform.localScale = Vector3.one;

            CoveringButton ccb = go.GetComponent<CoveringButton>();
            Text coveringTextName = ccb.coveringName;

            // The label comes from the first renderer's name, so that renderer must exist. For
            // example, "Part_01_Wood" becomes "PART 01 WOOD". The loop then drops 01 as a number
            // and turns PART into COVERING, giving "COVERING WOOD " with a trailing space.
            string newName = coverings[i].allRenderer[0].name.Replace("_", " ").ToUpper();

            string[] split = newName.Split(' ');
            newName = string.Empty;
            foreach (string s in split) {
                int v = 0;
                if (!int.TryParse(s, out v)) {

                    string coveringString = s;
                    if (s.Contains("PART"))
                    {
                        coveringString = s.Replace("PART", "COVERING");
                    }

                    newName += coveringString + " ";
                }
            }
            coveringTextName.text = newName;

            ccb.myCoveringOBJ = coverings[i];

            go.SetActive(true);
            createCovering.Add(go);
            allCoveringButton.Add(ccb);
        }
    }

    public void OpenURL(){
        Application.OpenURL(link);
    }
}
