/*
 * Builds the canvas UI of the main scene under the shared `canvas` transform, one method per
 * screen area, and hands each created object to the manager fields that use it. Each builder makes
 * objects with the Kit helpers at positions worked out from W and H, then registers click calls
 * with Kit.Call on the manager components that Build passes in. Some builders read what an earlier
 * one stored: BuildCatalogue uses gui.addItemButton from BuildHeader, BuildSideBar uses
 * objectModify.buttonInfo from BuildSceneList, and BuildScenes uses openSaved,
 * cameraSetup.backGround43 and gui.buttonSaveScene. Their call order in Build therefore has to
 * stay. Several builders create a single row object, already wired, and store it in a manager
 * field as its template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    public static partial class Level1
    {
        /// <summary>
        /// Shared selectedColor, a pale blue, for the GridOBJ handlers that Tab and CatalogueRow
        /// create and for the CoveringButton in BuildSideBar.
        /// </summary>
        static readonly Color Highlight = new Color(0.8f, 0.9f, 1f);

        /// <summary>
        /// Lays out the top bar, 60 high along the top edge and centred at H - 30, so every button
        /// in it shares y = H - 30; with H = 768 that is 738. The left buttons are spaced 130 apart
        /// from x = 70 (70, 200, 330, and 460 for the OPEN button that BuildScenes adds), and ADD
        /// sits 70 in from the right edge.
        /// </summary>
        static void BuildHeader(GUIManager gui, ModalHandler modal, UI_SceneManager scenes, HeaderSceneButton header, RoomCube roomCube)
        {
            Transform bar = Kit.Ui("Header", canvas, W / 2f, H - 30, W, 60).transform;
            Button home = Kit.Button("HomeButton", bar, modal, "ResetGUI", null, "HOME", 70, H - 30);
            Button picture = Kit.Button("PictureButton", bar, modal, "SavePicture", null, "PICTURE", 200, H - 30);
            Button save = Kit.Button("SaveSceneButton", bar, null, null, null, "SAVE", 330, H - 30);
            // Stored so that BuildScenes can reach the save button, and through its parent this
            // bar, after this method returns.
            gui.buttonSaveScene = save.gameObject;
            // GO_buttons and UI_buttons are parallel: index i in both is the same button, in the
            // order home, picture, save.
            header.GO_buttons = new[] { home.gameObject, picture.gameObject, save.gameObject };
            header.UI_buttons = new[] { home, picture, save };
            // Gets no click call here; BuildCatalogue later adds AddItemForNew and
            // DisableOnCatalogue(true) to it, so BuildHeader must run first.
            gui.addItemButton = Kit.Button("AddItemButton", bar, null, null, null, "ADD", W - 70, H - 30);
            gui.appVersionText = new[] { Kit.Label("VersionLabel", bar, "", W - 300, H - 30, 260, 30) };

            // Slot 0: floor and wall finishes (3D rooms); slot 1: the template header; slot 2: the
            // photo room's height header.
            GameObject finishes = Kit.Ui("FloorWallHeader", bar, 560, H - 30, 260, 60, false);
            GridOBJ floor = Tab("FloorButton", finishes.transform, "FLOOR", 500, H - 30);
            GridOBJ wall = Tab("WallButton", finishes.transform, "WALL", 630, H - 30);
            // Each tab gets two calls, registered in this order: SetLastFloor or SetLastWall
            // first, then ToggleFloorWall with the tab's name, "floor" or "wall".
            Kit.Call(floor.myButton, gui, "SetLastFloor");
            Kit.Call(floor.myButton, gui, "ToggleFloorWall", "floor");
            Kit.Call(wall.myButton, gui, "SetLastWall");
            Kit.Call(wall.myButton, gui, "ToggleFloorWall", "wall");
            // Index 0 is the floor tab and index 1 is the wall tab.
            gui.floorWallCatalogGrid = new[] { floor, wall };
            GameObject templateHeader = Kit.Ui("TemplateHeader", bar, 760, H - 30, 120, 60, false);
            GameObject photoHeader = Kit.Ui("PhotoHeader", bar, 890, H - 30, 120, 60, false);
            // This is the same SetNewHeight(true) call that BuildMainMenu puts on the HEIGHT
            // button of the StepRoom bar.
            Kit.Button("HeightButton", photoHeader.transform, gui, "SetNewHeight", true, "HEIGHT", 890, H - 30);
            roomCube.headersToHideOnDemo = new[] { finishes, templateHeader, photoHeader };
            // Holds the same three buttons as GO_buttons, in the same order; the ADD button is not
            // among them.
            gui.buttonTodisableOnCatalogue = new[] { home, picture, save };
        }

        /// <summary>
        /// Turns a plain labelled button into a GridOBJ tab that holds the button, its own label
        /// and the shared Highlight colour. GetComponentInChildren with true finds the label even
        /// while it is inactive. toActiveOnSelected is set to an empty array rather than left
        /// unset.
        /// </summary>
        static GridOBJ Tab(string name, Transform parent, string label, float x, float y)
        {
            Button b = Kit.Button(name, parent, null, null, null, label, x, y);
            GridOBJ grid = b.gameObject.AddComponent<GridOBJ>();
            grid.myButton = b;
            grid.textLabelMain = b.GetComponentInChildren<Text>(true);
            grid.toActiveOnSelected = new GameObject[0];
            grid.selectedColor = Highlight;
            return grid;
        }

        /// <summary>
        /// Builds the background image behind the UI and the start screen. It reads
        /// rooms.cameraShift, which BuildWorld assigns, and it sets openSaved and
        /// cameraSetup.backGround43, which BuildScenes reads, so in Build it has to sit between
        /// those two.
        /// </summary>
        static void BuildMainMenu(GUIManager gui, CameraSetup cameraSetup, CustomizableRoomLogic rooms, DeviceHandler device, ObjectModify objectModify)
        {
            // A second root object with no parent, apart from `canvas`, so the background image is
            // not under the menu or the other panels.
            GameObject backgroundCanvas = Kit.Ui("BackgroundCanvas", null, W / 2f, H / 2f, W, H);
            RawImage bg = Kit.Raw("Background", backgroundCanvas.transform, W / 2f, H / 2f, W, H);
            // A clear tint makes the image fully transparent; the 4 by 3 white texture below is
            // its starting texture.
            bg.color = Color.clear;
            bg.texture = Kit.Blank("Background", 4, 3, Color.white);
            cameraSetup.backGround43 = bg;
            // The cast throws InvalidCastException if Kit.Ui gives a plain Transform; the same
            // holds for every RectTransform cast in this file.
            cameraSetup.canvas = (RectTransform)backgroundCanvas.transform;
            cameraSetup.setAltezzaSoffitto = 1f;
            // Writes into the cameraShift that BuildWorld assigned, so BuildWorld must run before
            // this method.
            rooms.cameraShift.rawPlane = bg.transform;

            GameObject menu = Kit.Ui("MainMenu", canvas, W / 2f, H / 2f, W, H);
            device.mainMenu = menu;
            Kit.Button("CameraButton", menu.transform, cameraSetup, "TakePictureFromCamera", null, "CAMERA", W / 2f - 150, H / 2f + 60);
            Kit.Button("AlbumButton", menu.transform, cameraSetup, "TakePictureFromAlbum", null, "ALBUM", W / 2f, H / 2f + 60);
            // The panel starts inactive; the TEMPLATES button shows it with SetActive(true).
            GameObject templates = Kit.Ui("TemplatePanel", menu.transform, W / 2f, H / 2f - 150, W - 100, 180, false);
            Button showTemplates = Kit.Button("TemplatesButton", menu.transform, templates, "SetActive", true, "TEMPLATES", W / 2f + 150, H / 2f + 60);
            // Kept in the static openSaved because BuildScenes adds its clicks later. BuildScenes
            // also uses its parent, this MainMenu object, to hide the menu when a scene is opened.
            openSaved = Kit.Button("OpenSavedButton", menu.transform, null, null, null, "OPEN", W / 2f, H / 2f);

            Transform content = Kit.Scroll("TemplateScroll", templates.transform, W / 2f, H / 2f - 150, W - 120, 160, true);
            rooms.templateScrollParent = content;
            // This single row object is what room_grid_template stores below; it is 140 square.
            Button row = Kit.Button("TemplateRow", content, null, null, null, null, W / 2f, H / 2f - 150, 140, 140, false);
            var item = row.gameObject.AddComponent<UI_ContentItemBehaviour>();
            item.content_text = Kit.Label("TemplateRowText", row.transform, "", W / 2f, H / 2f - 200);
            item.content_image = Kit.Raw("TemplateRowImage", row.transform, W / 2f, H / 2f - 140, 120, 90);
            item.receiver = rooms.gameObject;
            item.functionName = "CreateTemplate";
            // A click goes to SendMessageTo first, with receiver and functionName set above to the
            // rooms object and CreateTemplate, and then hides the whole menu, so choosing a
            // template leaves the start screen.
            Kit.Call(row, item, "SendMessageTo");
            Kit.Call(row, menu, "SetActive", false);
            rooms.room_grid_template = row.gameObject;
            rooms.roomTemplateOBJ = templates;
            // Runs only after room_grid_template and roomTemplateOBJ are set on rooms.
            Templates.Configure(rooms);

            // The steps of a photo room: choose, then set the room; the third is the templates hint.
            GameObject choose = Kit.Label("StepChoose", menu.transform, "Take a picture of your room or choose a template", W / 2f, H / 2f + 150, 500, 40).gameObject;
            // StepRoom hangs from `canvas`, not from the menu. Hiding MainMenu from a template row
            // therefore leaves it alone, while StepChoose and StepTemplatesHint disappear with the
            // menu.
            GameObject set = Kit.Ui("StepRoom", canvas, W / 2f, 160, W, 120, false);
            GameObject hint = Kit.Label("StepTemplatesHint", menu.transform, "or start from a 3D room", W / 2f, H / 2f - 40, 400, 30).gameObject;
            device.goFirstStep = new[] { choose, set, hint };
            // A full-screen Shade object that starts inactive.
            device.transparent = Kit.Ui("Shade", canvas, W / 2f, H / 2f, W, H, false);
            Kit.Button("PerspectiveButton", set.transform, cameraSetup, "SetPerspective", null, "PERSPECTIVE", W / 2f - 300, 160);
            Kit.Button("RotateButton", set.transform, cameraSetup, "LoadCompleted2D", null, "ROTATE", W / 2f - 150, 160);
            Kit.Button("HeightOpenButton", set.transform, gui, "SetNewHeight", true, "HEIGHT", W / 2f, 160);
            // DONE calls RoomHSetted and then hides the whole StepRoom bar, handles included.
            Button done = Kit.Button("DoneButton", set.transform, cameraSetup, "RoomHSetted", null, "DONE", W / 2f + 150, 160);
            Kit.Call(done, set, "SetActive", false);

            // Handles of the room box on screen (ObjectModify.UpdateGUIRoom).
            Transform handles = Kit.Ui("Handles", set.transform, W / 2f, H / 2f, W, H).transform;
            // Four handles in the order left, right, top, bottom, each 30 square and placed at (0,
            // 0) here.
            objectModify.positionRotation = new[]
            {
                (RectTransform)Kit.Ui("HandleLeft", handles, 0, 0, 30, 30).transform, (RectTransform)Kit.Ui("HandleRight", handles, 0, 0, 30, 30).transform,
                (RectTransform)Kit.Ui("HandleTop", handles, 0, 0, 30, 30).transform, (RectTransform)Kit.Ui("HandleBottom", handles, 0, 0, 30, 30).transform,
            };
        }

        /// <summary>
        /// Builds the room-height panel as two columns, metres at x 120 and centimetres at x 280.
        /// Each column has its field, its unit label, a scroll area under it and a scrollbar 50 to
        /// its right (170, 330). The starting values, 3 m and 0 cm, agree with the 3 m ceiling that
        /// BuildWorld gives the room box.
        /// </summary>
        static void BuildHeight(GUIManager gui, CameraSetup cameraSetup)
        {
            GameObject panel = Kit.Ui("HeightPanel", canvas, 220, H / 2f, 400, 400, false);
            Transform p = panel.transform;
            gui.hGamepbject = panel;
            // Chained assignment: curreMTINPUT and height_inputbox hold the same field, and the
            // centimetres pair below works the same way. Edits go to RoomHMain and RoomHSecond.
            gui.curreMTINPUT = gui.height_inputbox = Kit.Field("MetresField", p, gui, "RoomHMain", "3", 120, H / 2f + 120, 80, 40);
            gui.currentCMINPUT = gui.second_height_inputbox = Kit.Field("CentimetresField", p, gui, "RoomHSecond", "0", 280, H / 2f + 120, 80, 40);
            gui.curreMTEXT = Kit.Label("MetresUnit", p, " m", 180, H / 2f + 120, 40, 40);
            gui.currentCMTEXT = Kit.Label("CentimetresUnit", p, " cm", 340, H / 2f + 120, 40, 40);
            gui.hLabel = Kit.Label("HeightLabel", p, "3 m", 220, H / 2f + 170);
            gui.current = Kit.Label("CurrentHeight", p, "", 220, H / 2f + 70);
            // The unit toggle starts on and calls ChangeUnityToM.
            Kit.Toggle("UnitToggle", p, gui, "ChangeUnityToM", null, true, 220, H / 2f + 20);
            // SET calls SetRoomValueNOW and then hides the panel.
            Button close = Kit.Button("HeightSetButton", p, gui, "SetRoomValueNOW", null, "SET", 220, H / 2f - 160);
            Kit.Call(close, panel, "SetActive", false);

            gui.scrollMAIN = Kit.Ui("HeightMain", p, 120, H / 2f - 60, 80, 200).transform;
            gui.scrollSecond = Kit.Ui("HeightSecond", p, 280, H / 2f - 60, 80, 200).transform;
            gui.mainScroll = Kit.Ui("HeightMainBar", p, 170, H / 2f - 60, 10, 200).AddComponent<Scrollbar>();
            gui.secondScroll = Kit.Ui("HeightSecondBar", p, 330, H / 2f - 60, 10, 200).AddComponent<Scrollbar>();
            // Both rows are placed at (0, 0) and switched off at once, so neither shows at that
            // corner while inactive.
            gui.nullScrollable = Kit.Label("NullRow", p, "", 0, 0).gameObject;
            gui.scrollHValue = Kit.Label("ValueRow", p, "", 0, 0).gameObject;
            gui.nullScrollable.SetActive(false);
            gui.scrollHValue.SetActive(false);

            // Both hint labels start inactive.
            gui.helpCreateFurniture = Kit.Label("HintFurniture", canvas, "Tap ADD to place furniture", W / 2f, H / 2f + 200, 400, 40).gameObject;
            gui.helpCreateFurniture.SetActive(false);
            gui.helpMove = Kit.Label("HintMove", canvas, "Drag with one finger to move, twist with two to turn", W / 2f, H / 2f + 160, 500, 40).gameObject;
            gui.helpMove.SetActive(false);
            // DisableBar covers the bottom 120 pixels of the screen (centre y 60) and starts
            // inactive.
            gui.disableBar = Kit.Ui("DisableBar", canvas, W / 2f, 60, W, 120, false);
        }

        /// <summary>A catalogue column: scroll view, content and the row template, with the GridOBJ
        /// handler that highlights the clicked row.</summary>
        static Button CatalogueRow(string name, Transform column, float x, GestioneListiniModelloVersione catalogue, string send, string highlight, bool thumb)
        {
            // The scroll is named name + "Scroll", the name BuildCatalogue looks up with Find. It
            // spans H - 200 of the column height, centred at H / 2.
            Transform content = Kit.Scroll(name + "Scroll", column, x, H / 2f, 110, H - 200);
            // A row with a thumbnail is 110 high so it can hold the image; a text-only row is 40
            // high.
            Button row = Kit.Button(name + "Row", content, null, null, null, null, x, H - 150, 110, thumb ? 110 : 40, false);
            var item = row.gameObject.AddComponent<UI_ContentItemBehaviour>();
            item.content_text = Kit.Label(name + "RowText", row.transform, "", x, H - 170, 110, 30);
            // Without a thumbnail, content_image stays unset, and so does the GridOBJ's mainThumb
            // that is taken from it below.
            if (thumb) item.content_image = Kit.Raw(name + "RowThumb", row.transform, x, H - 130, 100, 75);
            item.receiver = catalogue.gameObject;
            item.functionName = send;
            Kit.Call(row, item, "SendMessageTo");
            // A null highlight, which only the Version column passes, skips the GridOBJ, so those
            // rows get only the SendMessageTo call.
            if (highlight != null)
            {
                GridOBJ grid = row.gameObject.AddComponent<GridOBJ>();
                grid.myButton = row;
                grid.textLabelMain = item.content_text;
                grid.mainThumb = item.content_image;
                grid.myV = new GammaVersione();
                grid.toActiveOnSelected = new GameObject[0];
                grid.selectedColor = Highlight;
                // Registered after SendMessageTo, with the argument true.
                Kit.Call(row, grid, highlight, true);
            }
            return row;
        }

        /// <summary>
        /// Builds the catalogue as list, category and model columns at x 70, 190 and 310 inside
        /// BrandPanel, which is 400 wide from x 0, plus a version column in its own panel at 470.
        /// Each row sends its *FromButton message to the catalogue. A model click also shows
        /// VersionPanel, and a version click runs CreateTemplate and then closes both panels.
        /// </summary>
        static void BuildCatalogue(GUIManager gui, GestioneListiniModelloVersione catalogue)
        {
            GameObject brand = Kit.Ui("BrandPanel", canvas, 200, H / 2f, 400, H - 160, false);
            GameObject version = Kit.Ui("VersionPanel", canvas, 470, H / 2f, 130, H - 160, false);
            catalogue.BRAND = brand;
            catalogue.VERSION = version;
            catalogue.ListTemplate = CatalogueRow("List", brand.transform, 70, catalogue, "GenerateCategoryFromButton", "LoadModelli", false).gameObject;
            catalogue.CategoryTemplate = CatalogueRow("Category", brand.transform, 190, catalogue, "GenerateModelsFromButton", "CreateModelliOnGrid", false).gameObject;
            Button model = CatalogueRow("Model", brand.transform, 310, catalogue, "GenerateSchematicFromButton", "LoadVersioni", true);
            Kit.Call(model, version, "SetActive", true);
            catalogue.ModelTemplate = model.gameObject;
            Button variant = CatalogueRow("Version", version.transform, 470, catalogue, "CreateTemplate", null, true);
            Kit.Call(variant, brand, "SetActive", false);
            Kit.Call(variant, version, "SetActive", false);
            // Both ways out, picking a version or pressing CLOSE, call DisableOnCatalogue(false),
            // which matches the true that ADD passes when it opens the catalogue.
            Kit.Call(variant, gui, "DisableOnCatalogue", false);
            catalogue.VersionTemplate = variant.gameObject;
            // Both are set to empty arrays rather than left unset.
            catalogue.gridParents = new Transform[0];
            catalogue.gridObjectTemplate = new GameObject[0];

            // Transform.Find without a slash searches only direct children. This lookup therefore
            // needs the object named "Category" + "Scroll" by CatalogueRow to sit right under
            // BrandPanel. If Find returns null, GetComponent throws a NullReferenceException.
            gui.catScrollRect = brand.transform.Find("CategoryScroll").GetComponent<ScrollRect>();
            gui.modelScrollRect = brand.transform.Find("ModelScroll").GetComponent<ScrollRect>();
            gui.versionScrollRect = version.transform.Find("VersionScroll").GetComponent<ScrollRect>();
            gui.selectedLast = Kit.Label("SelectedPath", brand.transform, "", 200, 100, 380, 30);
            Button close = Kit.Button("CatalogueClose", brand.transform, brand, "SetActive", false, "CLOSE", 200, 60);
            Kit.Call(close, version, "SetActive", false);
            Kit.Call(close, gui, "DisableOnCatalogue", false);

            // ADD, made in BuildHeader, opens the catalogue through AddItemForNew and then
            // DisableOnCatalogue(true).
            Kit.Call(gui.addItemButton, catalogue, "AddItemForNew");
            Kit.Call(gui.addItemButton, gui, "DisableOnCatalogue", true);
        }

        /// <summary>
        /// Builds the list of placed pieces at the top right, with one selectable row template, and
        /// the info button that BuildSideBar later wires to open the side bar.
        /// </summary>
        static void BuildSceneList(GUIManager gui, UI_Inspector inspector, ObjectModify objectModify)
        {
            GameObject list = Kit.Ui("SceneList", canvas, W - 120, H - 250, 220, 300);
            UI_Selection selection = list.AddComponent<UI_Selection>();
            gui.mainGUISelection = selection;
            gui.selectionColor = new Color(1f, 0.85f, 0.4f);
            Button row = Kit.Button("SceneRow", list.transform, null, null, null, null, W - 130, H - 130, 200, 50, false);
            var item = row.gameObject.AddComponent<UI_ContentItemSelectable>();
            item.content_text = Kit.Label("SceneRowName", row.transform, "", W - 150, H - 120, 150, 25);
            item.content_detail = Kit.Label("SceneRowDetail", row.transform, "", W - 150, H - 140, 150, 20);
            // A click runs SendObjectTo on the row's item and then SelectButton on the list's
            // UI_Selection, with this row as the argument.
            Kit.Call(row, item, "SendObjectTo");
            Kit.Call(row, selection, "SelectButton", row);
            // The X button sits inside the row and calls DeleteCurrent on that row's own item.
            Kit.Button("DeleteButton", row.transform, item, "DeleteCurrent", null, "X", W - 40, H - 130, 30, 30);
            inspector.rowTemplate = item;

            Button info = Kit.Button("InfoButton", canvas, null, null, null, "i", 60, H - 120, 50, 50, false);
            // BuildSideBar gets the Button back through this field, so this method must run before
            // it.
            objectModify.buttonInfo = (RectTransform)info.transform;
        }

        /// <summary>
        /// Builds the item side bar at the right edge, with labels, a thumbnail, a covering list
        /// with its row template, and the info button's call that opens the bar.
        /// </summary>
        static void BuildSideBar(GUIManager gui, InfoBar infoBar, ObjectModify objectModify)
        {
            // Bar sizes are in InfoBar's 2048x1536 reference units.
            float width = 500f * W / 2048f;
            // Worked example: with W = 1024, width is 250 and the bar's centre x is 1024 - 125 =
            // 899, which puts its right edge on the screen's right edge.
            GameObject bar = Kit.Ui("SideBar", canvas, W - width / 2f, H / 2f, 500, H, false);
            Transform b = bar.transform;
            infoBar.infoBarRect = (RectTransform)b;
            infoBar.sidebarGameobject = bar;
            gui.sidebarInfo = bar;
            float x = W - width / 2f;
            infoBar._nome = Kit.Label("SideName", b, "", x, H - 120, width, 30);
            infoBar.description = Kit.Label("SideDescription", b, "", x, H - 160, width, 40);
            infoBar.descriptionVER = Kit.Label("SideDescriptionVer", b, "", x, H - 200, width, 30);
            infoBar.thumb = Kit.Raw("SideThumb", b, x, H - 290, 100, 75);
            // contentTab holds one toggle, which has no click call.
            infoBar.contentTab = new List<Toggle> { Kit.Toggle("SideTab", b, null, null, null, true, x, H - 80) };
            Kit.Button("LinkButton", b, infoBar, "OpenURL", null, "LINK", x, H - 360);
            infoBar.coveringGroup = Kit.Ui("CoveringGroup", b, x, H / 2f - 120, width, 300).transform;
            Button row = Kit.Button("CoveringRow", infoBar.coveringGroup, null, null, null, null, x, H / 2f - 40, width - 20, 40, false);
            // The covering row template gets a CoveringButton; a click on the row calls
            // SetToCovering(true).
            var cb = row.gameObject.AddComponent<CoveringButton>();
            cb.myButton = row;
            cb.coveringName = Kit.Label("CoveringName", row.transform, "", x, H / 2f - 40, width - 20, 40);
            cb.toActiveOnSelected = new GameObject[0];
            cb.selectedColor = Highlight;
            Kit.Call(row, cb, "SetToCovering", true);
            infoBar.coveringTemplate = row.gameObject;

            // The info button, shown while a piece is selected, opens the side bar.
            Button open = objectModify.buttonInfo.GetComponent<Button>();
            // UI_ClickViaScript is added to the same info button and kept in objectModify.openBar;
            // the click itself calls OpenSideBar on infoBar.
            objectModify.openBar = open.gameObject.AddComponent<UI_ClickViaScript>();
            gui.openBar = open;
            Kit.Call(open, infoBar, "OpenSideBar");
        }

        /// <summary>
        /// Builds the bottom paint bar: the colour and texture tabs, the material category column
        /// on the left, the thumbnail strip on the right, and the row that floor and wall finishes
        /// share.
        /// </summary>
        static void BuildCoveringBar(GUIManager gui, CoveringManagement covering, CustomizableRoomLogic rooms, InfoBar infoBar)
        {
            // Scales 300 from the 1536 reference height to the screen: with H = 768, height is 150
            // and the bar's centre sits at 75.
            float height = 300f * H / 1536f;
            GameObject bottom = Kit.Ui("BottomBar", canvas, W / 2f, height / 2f, W, 300);
            infoBar.bottomBarRect = (RectTransform)bottom.transform;

            // The bar's clips slide it into view on "start" and below the screen on "out"; CloseBar is its top edge.
            GameObject bar = Kit.Ui("FloorWallBar", bottom.transform, W / 2f, height / 2f, W, height);
            gui.floorWall = bar.AddComponent<Animator>();
            SlidingBar slide = bar.AddComponent<SlidingBar>();
            // shown and hidden are plus and minus half the height, so with height 150 they are 75
            // and -75, one bar height apart.
            slide.shown = height / 2f;
            slide.hidden = -height / 2f;
            gui.closeBar = (RectTransform)Kit.Ui("CloseBar", bar.transform, W / 2f, height, W, 4).transform;
            GridOBJ colour = Tab("ColourTab", bar.transform, "COLOURS", 80, height - 20);
            GridOBJ texture = Tab("TextureTab", bar.transform, "TEXTURES", 210, height - 20);
            Kit.Call(colour.myButton, gui, "CreateColorList", true);
            Kit.Call(texture.myButton, gui, "CreateTextureList", true);
            // paintTextureGrid, tabImage, tabTex, tabNames and normalSprite are parallel arrays:
            // index 0 is the colour tab and 1 is the texture tab.
            gui.paintTextureGrid = new[] { colour, texture };
            gui.tabImage = new[] { colour.GetComponent<Image>(), texture.GetComponent<Image>() };
            gui.tabTex = new[] { colour.textLabelMain, texture.textLabelMain };
            gui.tabNames = new[] { "COLOURS", "TEXTURES" };
            gui.normalSprite = new[] { Kit.BlankSprite("tab_colour", Color.white), Kit.BlankSprite("tab_texture", Color.white) };
            // The second entries equal the widths given below to ThumbScroll (W - 260) and
            // TextureBar (W - 40).
            gui.barsizeRivestimenti = new[] { 100f, W - 260f };
            gui.barsizeMuri = new[] { 0f, W - 40f };
            gui.toDisables = new GameObject[0];
            gui.toDisablesOnReset = new GameObject[0];
            gui.toggleMainBar = new Toggle[0];

            GameObject textureBar = Kit.Ui("TextureBar", bar.transform, W / 2f, height / 2f - 20, W - 40, height - 50);
            covering.tetxureBarSize = (RectTransform)textureBar.transform;
            // SecondC, which holds the library name and the category list, starts inactive.
            GameObject second = Kit.Ui("SecondC", textureBar.transform, 110, height / 2f - 20, 200, height - 50, false);
            covering.secondC = second;
            var library = Kit.Ui("MaterialLibrary", second.transform, 110, height - 40, 200, 24).AddComponent<UI_ContentItem>();
            library.content_text = Kit.Label("MaterialLibraryName", library.transform, "", 110, height - 40, 200, 24);
            covering.materialLibraryData = library;
            Transform categories = Kit.Scroll("MaterialCategoryScroll", second.transform, 110, height / 2f - 30, 200, height - 80);
            Button category = Kit.Button("MaterialCategoryRow", categories, null, null, null, null, 110, height - 70, 180, 30, false);
            var categoryItem = category.gameObject.AddComponent<UI_ContentItemCategory>();
            categoryItem.content_text = Kit.Label("MaterialCategoryRowText", category.transform, "", 110, height - 70, 180, 30);
            // A category row calls DoClick on its own UI_ContentItemCategory.
            Kit.Call(category, categoryItem, "DoClick");
            // The same row object is stored as both MaterialCategoryTemplate and categoryTemplate.
            covering.MaterialCategoryTemplate = category.gameObject;
            covering.categoryParents = categories;
            covering.categoryTemplate = category.gameObject;

            // ThumbScroll holds both row templates below, the material thumbnail and the finish
            // row.
            Transform thumbs = Kit.Scroll("ThumbScroll", textureBar.transform, W / 2f + 100, height / 2f - 20, W - 260, height - 50, true);
            Button thumb = Kit.Button("ThumbRow", thumbs, null, null, null, null, 300, height / 2f - 20, 80, 90, false);
            var thumbItem = thumb.gameObject.AddComponent<UI_ContentItemBehaviour>();
            thumbItem.receiver = gui.gameObject;
            thumbItem.functionName = "SetLabelMat";
            // A thumbnail click first forwards SetLabelMat to the GUIManager's object, and
            // CallsItsFunction then adds SetFunction(true) after it.
            Kit.Call(thumb, thumbItem, "SendMessageTo");
            thumbItem.content_image = Kit.Raw("ThumbRowImage", thumb.transform, 300, height / 2f - 10, 64, 64);
            thumbItem.content_text = Kit.Label("ThumbRowText", thumb.transform, "", 300, height / 2f - 50, 80, 20);
            CallsItsFunction(thumb);
            // The same thumbnail object serves as both MaterialThumbTemplate and
            // gridObjectTemplate.
            covering.MaterialThumbTemplate = thumb.gameObject;
            covering.gridParents = thumbs;
            covering.gridObjectTemplate = thumb.gameObject;
            // RegisterResources later registers this name as Materials/default_white.
            covering.defaulMaterials = new List<string> { "default_white" };
            covering.materialCategoryList = new List<GameObject>();
            covering.materialThumbList = new List<GameObject>();
            covering.coveringFade = Kit.Go("CoveringFade", textureBar.transform).AddComponent<UI_FadeManager>();

            // The floor and wall finishes share the bar: a root image, a thumbnail image and a label.
            Button finish = Kit.Button("FinishRow", thumbs, null, null, null, null, 300, height / 2f - 20, 80, 90, false);
            // FinishThumb gets a plain Image, not the RawImage that the material thumbnails use.
            Kit.Ui("FinishThumb", finish.transform, 300, height / 2f - 10, 64, 64).AddComponent<Image>();
            Kit.Label("FinishText", finish.transform, "", 300, height / 2f - 50, 80, 20);
            CallsItsFunction(finish);
            // The finish row and the thumbnail strip go to rooms, not to the covering manager.
            rooms.textureColorTemplate = finish.gameObject;
            rooms.textureScrollBar = thumbs;
        }

        /// <summary>A thumbnail's click runs the function CoveringManagement or CustomizableRoomLogic names.</summary>
        static void CallsItsFunction(Button b)
        {
            // Added after the row's other calls, so SetFunction(true) is the last call registered
            // on the button.
            var click = b.gameObject.AddComponent<ButtonBehaviorOnClick>();
            click.myButton = b;
            click.toActiveOnSelected = new GameObject[0];
            Kit.Call(b, click, "SetFunction", true);
        }

        /// <summary>
        /// Builds the confirm window, which starts inactive; OK calls OkProcedure and CANCEL calls
        /// HideModal.
        /// </summary>
        static void BuildModal(ModalHandler modal)
        {
            GameObject window = Kit.Ui("Modal", canvas, W / 2f, H / 2f, 500, 250, false);
            Transform m = window.transform;
            modal.modal = window;
            modal.modelTittle = Kit.Label("ModalTitle", m, "", W / 2f, H / 2f + 90, 460, 30);
            modal.modalDescription = Kit.Label("ModalDescription", m, "", W / 2f, H / 2f + 30, 460, 60);
            // okButton and cancellButton hold each button's Text, not the Button itself. They are
            // found with includeInactive true because the window starts inactive.
            modal.okButton = Kit.Button("ModalOK", m, modal, "OkProcedure", null, "OK", W / 2f + 100, H / 2f - 80).GetComponentInChildren<Text>(true);
            modal.cancellButton = Kit.Button("ModalCancel", m, modal, "HideModal", null, "CANCEL", W / 2f - 100, H / 2f - 80).GetComponentInChildren<Text>(true);
        }

        /// <summary>
        /// Builds the save-name panel and the saved-scene browser. It runs last among the UI
        /// builders because it reads backGround43 and openSaved from BuildMainMenu and the save
        /// button from BuildHeader.
        /// </summary>
        static void BuildScenes(GUIManager gui, UI_SceneManager scenes, CameraSetup cameraSetup)
        {
            scenes.canvas = canvas.gameObject;
            scenes.rawImageInfo = cameraSetup.backGround43;
            GameObject save = Kit.Ui("SavePanel", canvas, W / 2f, H / 2f + 100, 400, 150, false);
            Kit.Field("SceneNameField", save.transform, scenes, "SetSceneName", "", W / 2f, H / 2f + 120, 300, 40);
            Button confirm = Kit.Button("SaveConfirmButton", save.transform, scenes, "SaveScene", null, "SAVE", W / 2f, H / 2f + 60);
            // Confirming runs SaveScene and then hides the panel; the header's SAVE button shows
            // it.
            Kit.Call(confirm, save, "SetActive", false);
            Kit.Call(gui.buttonSaveScene.GetComponent<Button>(), save, "SetActive", true);

            GameObject screen = Kit.Ui("OpenScreen", canvas, W / 2f, H / 2f, W - 200, H - 200, false);
            GameObject list = Kit.Ui("OpenList", screen.transform, W / 2f, H / 2f, W - 240, H - 280);
            gui.openList = list;
            Transform content = Kit.Scroll("OpenScroll", list.transform, W / 2f, H / 2f, W - 260, H - 300);
            Button row = Kit.Button("OpenRow", content, null, null, null, null, W / 2f, H - 200, W - 280, 80, false);
            var item = row.gameObject.AddComponent<UI_ContentItemBehaviour>();
            item.content_image = Kit.Raw("OpenRowImage", row.transform, 200, H - 200, 80, 60);
            item.content_text = Kit.Label("OpenRowName", row.transform, "", W / 2f, H - 190, 300, 30);
            item.content_detail = Kit.Label("OpenRowTime", row.transform, "", W / 2f, H - 215, 300, 20);
            item.receiver = scenes.gameObject;
            item.functionName = "OpenScene";
            Kit.Call(row, item, "SendMessageTo");
            Kit.Call(row, screen, "SetActive", false);
            // openSaved's parent is MainMenu, because BuildMainMenu created it there, so opening a
            // scene also hides the start screen.
            Kit.Call(row, openSaved.transform.parent.gameObject, "SetActive", false);
            // DELETE passes the row's own item to DeleteScene.
            Kit.Button("OpenDeleteButton", row.transform, scenes, "DeleteScene", item, "DELETE", W - 220, H - 200, 80, 40);
            scenes.open_grid_template = item;
            gui.backButtonFromOpen = Kit.Button("OpenBackButton", screen.transform, screen, "SetActive", false, "BACK", W / 2f, 140);

            // Both OPEN buttons, the one on the start menu and the one in the header bar at x 460,
            // run PopulateSceneGrid before they show the screen.
            Kit.Call(openSaved, scenes, "PopulateSceneGrid");
            Kit.Call(openSaved, screen, "SetActive", true);
            Kit.Call(Kit.Button("OpenButton", gui.buttonSaveScene.transform.parent, scenes, "PopulateSceneGrid", null, "OPEN", 460, H - 30), screen, "SetActive", true);
        }
    }
}
