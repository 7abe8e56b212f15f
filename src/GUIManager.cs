/*
 * Drives the room customisation UI through a singleton that other scripts reach via Instance. It
 * switches the bottom bar between floor, wall and furniture modes, opens colour or texture lists
 * through CustomizableRoomLogic and CoveringManagement, and shows or hides the floor/wall panel
 * with animator triggers. It builds two scrollable height pickers from templates, converts their
 * values between metres and feet, and turns them into a height in metres that SetRoomValueNOW
 * passes to CameraSetup. myBarStatus is set by SetLastFloor, SetLastWall or SetLastMaterial and
 * decides which list CreateColorList and CreateTextureList open. Small coroutines pulse the
 * add-item button and show help panels once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts must not read it before this component has woken.
    /// </summary>
    public static GUIManager Instance;
    public ValueType actualType;
    /// <summary>
    /// Together with old, records whether the floor/wall panel is shown and which caller key opened
    /// it, so ToggleFloorWall can tell a repeat click from a switch.
    /// </summary>
    bool isFloorWallOnScreen = false;

    public Animator floorWall;

    public GameObject nullScrollable;
    public GameObject scrollHValue;

    public Transform scrollMAIN;
    public Transform scrollSecond;

    public Scrollbar mainScroll;
    public Scrollbar secondScroll;

    public Text hLabel;

    public BarStatus myBarStatus;
    public ToggleGroup paintToggleGroup;
    public Toggle paintToggle;

    public GameObject[] toDisables;
    public GameObject[] toDisablesOnReset;

    public GameObject homeSelection;

    internal InfoBar myInfoBar;

    public Image[] tabImage;
    public Text[] tabTex;

    public InputField height_inputbox;
    public InputField second_height_inputbox;

    public Sprite[] normalSprite;
    public string[] tabNames;

    public GameObject hGamepbject;

    public Toggle[] toggleMainBar;

    public GridOBJ[] paintTextureGrid;
    public GridOBJ[] floorWallCatalogGrid;
    public Button[] buttonTodisableOnCatalogue;
    public GameObject sidebarInfo;

    public float hMain = 3f;
    public float hSecond = 3f;
    /// <summary>
    /// Overwritten by CreateScrollVaLue with the limits of the current unit; they fix how many
    /// value rows each picker gets.
    /// </summary>
    public int totalmainValue = 10;
    public int totalSecondValue = 99;

    /// <summary>
    /// Height as whole metres plus hundredths, e.g. 2 m and 50 cm give 2.5; only updated in metre
    /// mode.
    /// </summary>
    public float discreteValue = 3f;
    public float[] barsizeRivestimenti;
    public float[] barsizeMuri;

    internal int mtMAxM = 10;
    internal int mtMAxCM = 99;
    internal int feetMaxFT = 32;
    internal int mtMAxINC = 11;

    [System.Serializable]
    public enum ValueType
    {
        Metre,
        Feet
    }

    [System.Serializable]
    public enum BarStatus
    {
        Floor = 1,
        Wall = 2,
        Furniture = 3
    }


    public Text current;

    public Text selectedLast;

    public Text curreMTEXT;
    public Text currentCMTEXT;
    public InputField curreMTINPUT;
    public InputField currentCMINPUT;

    public ScrollRect catScrollRect;
    public ScrollRect modelScrollRect;
    public ScrollRect versionScrollRect;

    public GameObject helpCreateFurniture;
    internal bool helpCreateFurnitureSHOWED = false;

    public GameObject helpMove;

    public GameObject buttonSaveScene;

    public Button addItemButton;

    /// <summary>
    /// Shared by the pulse coroutine and Update: the coroutine sets the target colour, and Update
    /// eases the button toward it only while the flag is on.
    /// </summary>
    bool activeColorLerp = false;
    Color destinationColor;

    public GameObject disableBar;

    public Text[] appVersionText;

    public UI_Selection mainGUISelection;

    public Color selectionColor;
    /// <summary>
    /// Static copy of selectionColor made in Start, so other components such as UI_Animation can
    /// read the highlight colour without a reference to this instance.
    /// </summary>
    public static Color selectedCOLOR;

    void Awake()
    {
        Application.targetFrameRate = 300;
        Instance = this;
    }

    void Start()
    {
        selectedCOLOR = selectionColor;
        CreateScrollVaLue();
        // Looked up once here; DisableOnCatalogue, ResetMainToggle, ToggleFloorWall and
        // HideFloorWalls use it, so they need Start to have run first.
        myInfoBar = FindObjectOfType(typeof(InfoBar)) as InfoBar;
        SetVersion();
    }

    private void SetVersion()
    {
        // Without an online timestamp a fixed fallback is used, and every text in appVersionText
        // gets the same label.
        string version = StaticData.onlineTimestamp;
        if (version == string.Empty)
            version = "2.1f";

        foreach (Text text in appVersionText)
        {
            text.text = "Atelier 3D Configurator " + version.ToString();
        }
    }

    public RectTransform closeBar;
    public Button openBar;

    public GameObject dialogActive;
    public GameObject openList;
    public Button backButtonFromOpen;


    public void PulseAdditem()
    {
        StartCoroutine(CoroutinePulseAdditem());
    }

    IEnumerator CoroutinePulseAdditem()
    {
        activeColorLerp = true;
        Color[] fadeColor = new Color[2];
        fadeColor[1] = Color.white;
        fadeColor[0] = selectedCOLOR;

        // i runs 7 down to 2, so i % 2 picks white, highlight, white, highlight, white, highlight:
        // six targets 0.33 s apart, about 2 s, ending on the highlight colour.
        for (int i = 7; i > 1; i--)
        {
            int c = i % 2;
            destinationColor = fadeColor[c];
            yield return new WaitForSeconds(0.33f);
        }

        activeColorLerp = false;
    }

    void Update()
    {
        if (!activeColorLerp)
            return;

        ColorBlock colorBlock = addItemButton.colors;
        // Lerp with t = deltaTime × 10 closes about a sixth of the gap per frame at 60 fps, an
        // eased approach rather than an exact hit of the target.
        colorBlock.normalColor = Color.Lerp(colorBlock.normalColor, destinationColor, Time.deltaTime * 10);
        addItemButton.colors = colorBlock;
    }

    public void UpdateScroll(bool cat, bool mod, bool ver)
    {
        // The category and version lists jump to vertical position 0 (bottom), the model list to 1
        // (top).
        if (cat)
        {
            catScrollRect.normalizedPosition = Vector2.zero;
            catScrollRect.verticalNormalizedPosition = 0;
        }
        if (mod)
        { 
            modelScrollRect.normalizedPosition = Vector2.one;
            modelScrollRect.verticalNormalizedPosition = 1;
        }
        if (ver)
        {
            versionScrollRect.normalizedPosition = Vector2.zero;
            versionScrollRect.verticalNormalizedPosition = 0;
        }
    }

    public void HelpCreateNewFurniture()
    {
        if (helpCreateFurnitureSHOWED)
            return;

        StartCoroutine(HelpCreateNewFurniture(true));
    }

    IEnumerator HelpCreateNewFurniture(bool status)
    {
        // The flag is set before the wait, so calls during the delay start no second coroutine;
        // the panel appears after 1 s and hides 10 s later, once per manager instance.
        helpCreateFurnitureSHOWED = true;
        yield return new WaitForSeconds(1f);
        helpCreateFurniture.SetActive(true);
        yield return new WaitForSeconds(10f);
        helpCreateFurniture.SetActive(false);
    }

    public void HelpMove()
    {
        if (StaticData.helpMoveSHOWED)
            return;

        StartCoroutine(HelpMove(true));
    }

    IEnumerator HelpMove(bool status)
    {
        // This flag lives in StaticData rather than on the component, so the hint stays shown-once
        // beyond this instance.
        StaticData.helpMoveSHOWED = true;
        yield return new WaitForSeconds(1f);
        helpMove.SetActive(true);
        yield return new WaitForSeconds(10f);
        helpMove.SetActive(false);
    }

    public void UpdateSelected(string list, string category, string model)
    {
        // Builds an uppercase breadcrumb such as "LIST > CATEGORY > MODEL"; a null argument
        // throws.
        selectedLast.text = list.ToUpper() + " > " + category.ToUpper() + " > " + model.ToUpper();
    }

    public void DisableOnCatalogue(bool status)
    { 
        // Buttons are locked while status is true; the sidebar and the info bar are hidden
        // whatever status is.
        foreach(Button button in buttonTodisableOnCatalogue)
        {
            button.interactable = !status;
        }

        sidebarInfo.SetActive(false);
        myInfoBar.EnableInfoBar(false);
    }

    public void ResetMainToggle()
    {
        // Selects the first grid, clears the second and deselects every covering button of the
        // info bar.
        paintTextureGrid[0].Selected(true);
        paintTextureGrid[1].Selected(false);

        foreach (CoveringButton covering in myInfoBar.allCoveringButton)
        {
            covering.Selected(false);
        }

    }


    void CreateScrollVaLue()
    {
        string mvalue = string.Empty;
        string svalue = string.Empty;
        // Metre range is 1 to 10 m and 0 to 99 cm; feet range is 1 to 32 ft and 0 to 11 in.
        if (actualType == ValueType.Metre)
        {
            totalmainValue = mtMAxM;
            totalSecondValue = mtMAxCM;

            mvalue = " m";
            svalue = " cm";
        }
        else
        {
            totalmainValue = feetMaxFT;
            totalSecondValue = mtMAxINC;

            mvalue = " ft";
            svalue = " in";
        }

        //primary
        CreatePadding(scrollMAIN, 0, 2, false, string.Empty, nullScrollable);
        // The main picker starts at 1, so the whole unit cannot be 0, while the second picker
        // starts at 0.
        CreatePadding(scrollMAIN, 1, totalmainValue + 1, true, mvalue, scrollHValue);
        CreatePadding(scrollMAIN, 0, 2, false, string.Empty, nullScrollable);
        // Steps match the row count, 2 + 10 + 2 = 14 in metres and 2 + 32 + 2 = 36 in feet, so
        // each step lands on one row.
        mainScroll.numberOfSteps = totalmainValue + 4;

        //second
        CreatePadding(scrollSecond, 0, 2, false, string.Empty, nullScrollable);
        CreatePadding(scrollSecond, 0, totalSecondValue + 1, true, svalue, scrollHValue);
        CreatePadding(scrollSecond, 0, 2, false, string.Empty, nullScrollable);
        // The second picker holds 0 to totalSecondValue: 2 + 100 + 2 = 104 steps in centimetres, 2
        // + 12 + 2 = 16 in inches.
        secondScroll.numberOfSteps = totalSecondValue + 5;

    }
    public void SetNewHeight(bool b)
    {
        if (!b)
            return;

        hGamepbject.SetActive(true);
    }
    public void SetLastWall()
    {
        // Wall mode steers CreateColorList and CreateTextureList to the wall lists; the tab
        // sprites and labels are restored because SetLabelMat may have replaced the first label.
        paintTextureGrid[1].gameObject.SetActive(true);
        floorWallCatalogGrid[1].Selected(true);
        floorWallCatalogGrid[0].Selected(false);
        myBarStatus = BarStatus.Wall;
        ActivePaintOnStart();
        tabImage[0].sprite = normalSprite[0];
        tabImage[1].sprite = normalSprite[1];
        tabTex[0].text = tabNames[0];
        tabTex[1].text = tabNames[1];
        paintTextureGrid[0].myButton.enabled = true;
    }
    public void SetLastFloor()
    {
        // Same steps as SetLastWall, but for floor mode.
        paintTextureGrid[1].gameObject.SetActive(true);
        floorWallCatalogGrid[1].Selected(false);
        floorWallCatalogGrid[0].Selected(true);
        myBarStatus = BarStatus.Floor;
        ActivePaintOnStart();
        tabImage[0].sprite = normalSprite[0];
        tabImage[1].sprite = normalSprite[1];
        tabTex[0].text = tabNames[0];
        tabTex[1].text = tabNames[1];
        paintTextureGrid[0].myButton.enabled = true;
    }

    public void SetLastMaterial(string covering_material, bool isAccessories, string[] allAvailable, List<MeshRenderer> allRenderers, Dictionary<string, List<string>> usableMaterials)
    {
        // Furniture mode hides the second tab and disables the first tab's button, then builds the
        // covering list for the given material data.
        paintTextureGrid[1].gameObject.SetActive(false);
        floorWallCatalogGrid[1].Selected(false);
        floorWallCatalogGrid[0].Selected(false);
        myBarStatus = BarStatus.Furniture;
        ActivePaintOnStart();
        paintTextureGrid[0].myButton.enabled = false;

        CoveringManagement.Instance.CreateCoveringList(covering_material, string.Empty, isAccessories, allAvailable, allRenderers, usableMaterials);
    }

    public void SetLabelMat(string nm)
    {
        // Underscores become spaces and the text is uppercased, e.g. "dark_oak" becomes "DARK
        // OAK".
        tabTex[0].text = nm.ToUpper().Replace("_", " ");
    }

    void ActivePaintOnStart()
    {
        paintTextureGrid[0].Selected(true);
    }

    public void CreateColorList(bool isON)
    {
        // Acts only when the flag is true, so a toggle turning off does nothing.
        if (!isON)
            return;

        // myBarStatus picks the source: room floor or wall colours, or a fixed covering category
        // in furniture mode; the first grid is then marked selected.
        switch (myBarStatus)
        {
            case BarStatus.Floor:
                CustomizableRoomLogic.Instance.CreateRoomColorListFLOOR(true);
                break;
            case BarStatus.Wall:
                CustomizableRoomLogic.Instance.CreateRoomColorListWall(true);
                break;
            case BarStatus.Furniture:
                CoveringManagement.Instance.CreateCoveringList("pelli", "burt");
                break;
            default:
                break;
        }
        paintTextureGrid[0].Selected(true);
        paintTextureGrid[1].Selected(false);

    }

    public void CreateTextureList(bool isON)
    {
        if (!isON)
            return;

        // Mirror of CreateColorList for textures, ending with the second grid selected.
        switch (myBarStatus)
        {
            case BarStatus.Floor:
                CustomizableRoomLogic.Instance.CreateRoomTextureListFLOOR(true);
                break;
            case BarStatus.Wall:
                CustomizableRoomLogic.Instance.CreateRoomTextureListWall(true);
                break;
            case BarStatus.Furniture:
                CoveringManagement.Instance.CreateCoveringList("tessuti", string.Empty);
                break;
            default:
                break;
        }

        paintTextureGrid[0].Selected(false);
        paintTextureGrid[1].Selected(true);
    }

    /// <summary>
    /// Creates one row per index in [start, max). Padding rows are named "null" with empty text;
    /// value rows take the index as name and index plus suffix as text. The template must carry a
    /// Text component.
    /// </summary>
    void CreatePadding(Transform par, int start, int max, bool useName, string suff, GameObject template)
    {
        for (int i = start; i < max; i++)
        { 
            GameObject row = Instantiate(template, Vector3.zero, Quaternion.identity);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // afterwards.
            row.transform.SetParent(par);
            row.transform.localScale = Vector3.one;
            if (!useName)
                row.transform.name = "null";
            else
                row.transform.name = i.ToString();

            Text txt =row.GetComponent<Text>();
            if (useName)
            {
                txt.text = i.ToString() + suff;
            }
            else
            {
                txt.text = string.Empty;
            }
            
            row.SetActive(true);
        }
    }

    /// <summary>
    /// Key of the caller that last opened the panel; empty while hidden.
    /// </summary>
    string old = string.Empty;
    public void ToggleFloorWall(string _old)
    {
        CustomizableRoomLogic.Instance.ShiftCamera(false);

        myInfoBar.isBottomBarVisible = true;
        // Shows the panel when hidden or when a different key asks; the same key again while shown
        // hides it. E.g. "floor" opens, "wall" keeps it open with the new key, "wall" again closes
        // it.
        if (!isFloorWallOnScreen || old != _old)
        {
            old = _old;
            ShowFloorWalls();
            isFloorWallOnScreen = true;
        }
        else
        {
            old = string.Empty;
            HideFloorWalls();
            // HideFloorWalls selects the first grid; these two lines run after it, so both grids
            // end unselected.
            paintTextureGrid[0].Selected(false);
            paintTextureGrid[1].Selected(false);
        }

    }

    public void ShowFloorWalls()
    {
        floorWall.SetTrigger("start");
        // Resetting the opposite trigger keeps a queued "out" from firing after "start";
        // HideFloorWalls does the reverse.
        floorWall.ResetTrigger("out");
        CustomizableRoomLogic.Instance.HeaderHideShow(true);
    }
    public void HideFloorWalls()
    {
        CustomizableRoomLogic.Instance.ShiftCamera(true);
        CustomizableRoomLogic.Instance.HeaderHideShow(false);

        myInfoBar.isBottomBarVisible = false;
        floorWall.SetTrigger("out");
        floorWall.ResetTrigger("start");

        paintTextureGrid[0].Selected(true);
        paintTextureGrid[1].Selected(false);
        floorWallCatalogGrid[0].Selected(false);
        floorWallCatalogGrid[1].Selected(false);
        isFloorWallOnScreen = false;
    }


    public void RoomHMain(string hM)
    {
        // int.Parse throws on non-integer text. Metre example: 2 and 50 give 2.5 and "2.5 m". Feet
        // example: 8 and 2 give 0.3048 × 8 + 0.0254 × 2 = 2.4892 m and the label 8'2''.
        hMain = int.Parse(hM);

        if (actualType == ValueType.Metre)
        {
            discreteValue = Mathf.CeilToInt(hMain) + Mathf.CeilToInt(hSecond) / 100f;
            hLabel.text = discreteValue.ToString() + " m";
            heightInM = discreteValue;
        }
        else
        {
            heightInM = (0.3048f) * Mathf.CeilToInt(hMain) + (0.0254f) * Mathf.CeilToInt(hSecond);
            hLabel.text = Mathf.CeilToInt(hMain).ToString() + "'" + Mathf.CeilToInt(hSecond).ToString() + "''";
        }

        // mainSuffix and secondSuffix hold the unit suffixes toggled by ChangeUnityToM.
        current.text = string.Empty + Mathf.CeilToInt(hMain).ToString() + mainSuffix + " | " + Mathf.CeilToInt(hSecond).ToString() + secondSuffix;
        height_inputbox.text = hM;
    }

    public void RoomHSecond(string _hM)
    {
        // int.Parse already accepts surrounding whitespace, so the trim changes only the text
        // echoed to second_height_inputbox.
        _hM = _hM.Trim();
        hSecond = int.Parse(_hM);

        if (actualType == ValueType.Metre)
        {
            discreteValue = Mathf.CeilToInt(hMain) + Mathf.CeilToInt(hSecond) / 100f;
            hLabel.text = discreteValue.ToString() + " m";
            heightInM = discreteValue;
        }
        else
        {
            heightInM = (0.3048f) * Mathf.CeilToInt(hMain) + 0.0254f * Mathf.CeilToInt(hSecond);
            hLabel.text = Mathf.CeilToInt(hMain).ToString() + "'" + Mathf.CeilToInt(hSecond).ToString() + "''"; 
        }

        current.text = string.Empty + Mathf.CeilToInt(hMain).ToString() + mainSuffix + " | " + Mathf.CeilToInt(hSecond).ToString() + secondSuffix;
        second_height_inputbox.text = _hM;
    }

    /// <summary>
    /// heightInM holds the room height in metres whichever unit is shown; SetRoomValueNOW hands it
    /// to CameraSetup.
    /// </summary>
    public float heightInM = 3f;
    public float heightInS = 3f;
    public void SetRoomValueNOW()
    {
        CameraSetup.Instance.heightBasedOnScreen = heightInM;
        if (CameraSetup.Instance.heightSetted)
        {
            Debug.Log("HEIGHT SETTED!!");
            // When CameraSetup already has a height, the value is divided by 3 before the two
            // update calls, e.g. 2.5 becomes about 0.833.
            CameraSetup.Instance.heightBasedOnScreen = CameraSetup.Instance.heightBasedOnScreen / 3;
            CameraSetup.Instance.UpdateAltezza();
            CameraSetup.Instance.UpdateOldValue();
        }
    }

    string mainSuffix = " m";
    string secondSuffix = " cm";
    public void ChangeUnityToM(bool _value)
    {
        // Suffixes follow the requested unit.
        if (_value)
        {
            // Suffixes are set before the early return, so they change even when no conversion
            // follows.
            mainSuffix = " m";
            secondSuffix = " cm";
        }
        else
        {
            mainSuffix = " ft";
            secondSuffix = " in";
        }

        if (_value)
        {
            // Switching to metres when already in metres leaves everything unchanged.
            if (actualType == ValueType.Metre)
                return;
        }

        // GetComponentsInChildren includes the parent itself, hence the check against it.
        Transform[] allchildrenMain = scrollMAIN.GetComponentsInChildren<Transform>();
        foreach (Transform childrek in allchildrenMain)
        {
            if (childrek != scrollMAIN)
                Destroy(childrek.gameObject);
        }
        Transform[] allchildren2nd = scrollSecond.GetComponentsInChildren<Transform>();
        foreach (Transform childrek in allchildren2nd)
        {
            if (childrek != scrollSecond)
                Destroy(childrek.gameObject);
        }

        // Both inputs must hold integers, or int.Parse throws.
        int m = int.Parse(curreMTINPUT.text);
        int cm = int.Parse(currentCMINPUT.text);

        if (!_value)
        {
            curreMTEXT.text = " ft";
            currentCMTEXT.text = " in";

            // E.g. 2 m 50 cm gives 250 cm, 98 in after truncation, then 98 / 12 is 8 ft and 98 % 12
            // is 2 in.
            cm = cm + (m * 100);
            int allInch = (int)(0.39370078f * cm);

            int newFT = allInch / 12;
            int newIN = allInch % 12;

            curreMTINPUT.text = newFT.ToString();
            currentCMINPUT.text = newIN.ToString();
            hMain = newFT;
            hSecond = newIN;

            // actualType changes before CreateScrollVaLue so the rebuilt pickers use the feet
            // limits: 36 rows on the main picker, 16 on the second.
            actualType = ValueType.Feet;
            CreateScrollVaLue();
        }
        else
        {
            curreMTEXT.text = " m";
            currentCMTEXT.text = " cm";

            // Here cm holds total inches. E.g. 8 ft 2 in gives 98 in, 2.54 × 98 = 248.92, rounded
            // up to 249 cm, so 2 m 49 cm; a round trip from 2 m 50 cm comes back one centimetre
            // short.
            cm = cm + (m * 12);
            int newCM = Mathf.CeilToInt(2.54f * cm);
            int newM = newCM / 100;
            int newCM2 = newCM % 100;

            curreMTINPUT.text = newM.ToString();
            currentCMINPUT.text = newCM2.ToString();

            curreMTINPUT.text = newM.ToString();
            currentCMINPUT.text = newCM2.ToString();
            hMain = newM;
            hSecond = newCM2;

            actualType = ValueType.Metre;
            CreateScrollVaLue();
        }
    }
}
