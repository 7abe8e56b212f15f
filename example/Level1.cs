/*
 * Creates the whole main scene from code. Build puts each manager component on its own GameObject,
 * then builds the world (cameras, lights, the room box and its edge lines), then the canvas UI,
 * then registers the resources the scripts load by name. It fills the static W, H and canvas that
 * the builders in both parts of Level1 read. Its call order keeps each builder after the builders
 * whose stored fields it reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// Level 1, the main scene: the managers, cameras and lights, the room box, and the UI objects
    /// the managers' fields name, wired as their names say. Registers the resources the scripts load
    /// by name. Screen positions are worked out from the screen size.
    /// </summary>
    public static partial class Level1
    {
        /// <summary>
        /// Screen size in pixels, assigned only at the start of Build; every position in Level1 is
        /// derived from it.
        /// </summary>
        static int W, H;
        /// <summary>
        /// The main canvas root, set in Build before any UI builder runs.
        /// </summary>
        static Transform canvas;
        /// <summary>
        /// The start menu's OPEN button, kept here so BuildScenes can reach what BuildMainMenu
        /// created.
        /// </summary>
        static Button openSaved;

        public static void Build(Settings settings)
        {
            W = Screen.width;
            H = Screen.height;

            // Managers whose Update must see a tap before ObjectModify opens the side bar on it come first.
            var infoBar = Kit.Go("InfoBar").AddComponent<InfoBar>();
            var objectModify = Kit.Go("ObjectModify").AddComponent<ObjectModify>();
            var cameraSetup = Kit.Go("CameraSetup").AddComponent<CameraSetup>();
            var roomCube = Kit.Go("RoomCube").AddComponent<RoomCube>();
            var gui = Kit.Go("GUIManager").AddComponent<GUIManager>();
            var covering = Kit.Go("CoveringManagement").AddComponent<CoveringManagement>();
            var catalogue = Kit.Go("GestioneListini").AddComponent<GestioneListiniModelloVersione>();
            var rooms = Kit.Go("CustomizableRoomLogic").AddComponent<CustomizableRoomLogic>();
            Kit.Go("ObjectInformation").AddComponent<ObjectInformation>();
            Kit.Go("InputLogic").AddComponent<InputLogic>();
            var device = Kit.Go("DeviceHandler").AddComponent<DeviceHandler>();
            var scenes = Kit.Go("SceneManager").AddComponent<UI_SceneManager>();
            var inspector = Kit.Go("Inspector").AddComponent<UI_Inspector>();
            var modal = Kit.Go("ModalHandler").AddComponent<ModalHandler>();
            Kit.Go("ShareLogic").AddComponent<ShareLogic>();
            var header = Kit.Go("HeaderManager").AddComponent<HeaderSceneButton>();
            Kit.Go("EasyTouch").AddComponent<EasyTouch>();

            // Runs before the canvas exists; it assigns rooms.cameraShift, which BuildMainMenu
            // reads.
            BuildWorld(cameraSetup, roomCube, rooms, objectModify, device);
            canvas = Kit.Ui("Canvas", null, W / 2f, H / 2f, W, H).transform;
            // The dialog is built on the canvas before the other panels, but its mainObject goes
            // to gui only after all of them are built.
            UI_Dialog dialog = Dialogs.BuildDialog(canvas);
            BuildHeader(gui, modal, scenes, header, roomCube);
            BuildMainMenu(gui, cameraSetup, rooms, device, objectModify);
            BuildHeight(gui, cameraSetup);
            BuildCatalogue(gui, catalogue);
            BuildSceneList(gui, inspector, objectModify);
            BuildSideBar(gui, infoBar, objectModify);
            BuildCoveringBar(gui, covering, rooms, infoBar);
            BuildTemplates(gui, rooms);
            BuildModal(modal);
            BuildScenes(gui, scenes, cameraSetup);
            gui.dialogActive = dialog.mainObject;
            // Runs last because it reads covering.defaulMaterials, which BuildCoveringBar sets.
            RegisterResources(covering, rooms);
        }

        // ---- world: cameras, lights, room box ----

        static void BuildWorld(CameraSetup cameraSetup, RoomCube roomCube, CustomizableRoomLogic rooms, ObjectModify objectModify, DeviceHandler device)
        {
            GameObject camGo = Kit.Go("Main Camera");
            camGo.tag = "MainCamera";
            Camera cam = camGo.AddComponent<Camera>();
            camGo.transform.position = new Vector3(0, 1.4f, 0.45f);
            // This rotation matches the Demo preset's cameraRotation, (8, 180, 0).
            camGo.transform.eulerAngles = new Vector3(8, 180, 0);
            var orbit = camGo.AddComponent<MouseOrbitImproved>();
            var lines = camGo.AddComponent<DrawRoomCubeLine>();
            camGo.AddComponent<UI_RoomUtility>();

            GameObject background = Kit.Go("Background Camera");
            // Depth -1 renders before the main camera's default depth 0, so this camera's picture
            // lies behind the scene.
            background.AddComponent<Camera>().depth = -1;
            GameObject sun = Kit.Go("Sun");
            sun.AddComponent<Light>();
            sun.transform.position = new Vector3(2, 4, 2);
            sun.transform.eulerAngles = new Vector3(50, -30, 0);
            // The fill light starts inactive.
            GameObject fill = Kit.Go("FillLight", null, false);
            fill.AddComponent<Light>().intensity = 0.6f;

            cameraSetup.camera = cam;
            cameraSetup.sun = sun.transform;
            // Shader.Find returns null when the shader is not included in the build.
            cameraSetup.skyboxShader = Shader.Find("Skybox/6 Sided");
            cameraSetup.shadowShader = Shader.Find("Shadow/Plane");
            cameraSetup.refProbes = Kit.Go("ReflectionProbe").AddComponent<ReflectionProbe>();
            cameraSetup.occlusionMaterial = Kit.Blank("OcclusionMaterial", Color.white);
            cameraSetup.occlusionMaterialNoLights = Kit.Blank("OcclusionNoLights", Color.white, "Unlit/Occlusion");
            cameraSetup.stitchingMaterial = Kit.Blank("StitchingMaterial", Color.white, "Transparent/Stitching");
            cameraSetup.metalMaterial = Kit.Blank("MetalMaterial", Color.gray);
            cameraSetup.editorTextures = new Texture2D[0];

            orbit.orbitCamera = cam;
            orbit.fillLight = fill;
            orbit.sunLight = sun;
            orbit.backgroundCamera = background;

            objectModify.viewCamera = cam;
            objectModify.selectionShader = Shader.Find("Outlined/Selection");
            objectModify.outlineColor = new Color(1f, 0.6f, 0f);

            rooms.sceneCamera = cam;
            rooms.genericReflectionProbe = cameraSetup.refProbes;

            // The room box: its object carries the room's pose; the floor plate under it is what a tap
            // on empty floor hits.
            Material boxMaterial = Kit.Blank("RoomBoxMaterial", new Color(1, 1, 1, 0.2f));
            // The box sits at the origin with unit scale, so the #ROOM child's local values below
            // are also world values.
            GameObject box = Kit.Mesh("RoomBox", null, Vector3.zero, Vector3.one, boxMaterial);
            GameObject floor = Kit.Go("#ROOM", box.transform);
            // The plate is 0.02 thick and centred at y = -0.01, so its top face lies at y = 0, the
            // altezzaPavimento given below; it spreads 30 by 30.
            floor.transform.localPosition = new Vector3(0, -0.01f, 0);
            floor.transform.localScale = new Vector3(30, 0.02f, 30);
            floor.AddComponent<BoxCollider>();
            Material handle = Kit.Blank("HandleMaterial", Color.cyan);
            roomCube.cubeMesh = box;
            roomCube.topSphere = Kit.Mesh("TopSphere", null, Vector3.zero, Vector3.one * 0.1f, handle);
            roomCube.bottomSphere = Kit.Mesh("BottomSphere", null, Vector3.zero, Vector3.one * 0.1f, handle);
            roomCube.rotationControllerSX = Kit.Mesh("RotationSX", null, Vector3.zero, Vector3.one * 0.1f, handle);
            roomCube.rotationControllerDX = Kit.Mesh("RotationDX", null, Vector3.zero, Vector3.one * 0.1f, handle);
            roomCube.debugSphere = Kit.Mesh("DebugSphere", null, Vector3.zero, Vector3.one * 0.1f, handle);
            // These are the same bounds as the Demo preset: 5 wide (-2.5 to 2.5), 4 deep and 3
            // high.
            roomCube.altezzaSoffitto = 3f;
            roomCube.altezzaPavimento = 0f;
            roomCube.pareteSinistra = -2.5f;
            roomCube.pareteDestra = 2.5f;
            roomCube.distanzaFondo = -4f;
            // Living differs from Demo: 6 wide (-3 to 3), 5 deep and 2.8 high.
            roomCube.roomTemplate = new[]
            {
                Preset("Demo", 3f, 0f, -2.5f, 2.5f, -4f, new Vector3(8, 180, 0), new Vector3(0, 0, -2.5f)),
                Preset("Living", 2.8f, 0f, -3f, 3f, -5f, new Vector3(10, 180, 0), new Vector3(0.5f, 0, -2f)),
            };

            device.room = box;
            device.camera = camGo;

            // The twelve edges: corner i is right when bit 0 is set, ceiling when bit 1 is, the open
            // side when bit 2 is (RoomCube.DrawList).
            lines.allSegments = new[]
            {
                Segment("A", 0, 1), Segment("B", 2, 3), Segment("C", 0, 2), Segment("D", 1, 3),
                Segment("E", 4, 5), Segment("F", 6, 7), Segment("G", 4, 6), Segment("H", 5, 7),
                Segment("I", 0, 4), Segment("J", 1, 5), Segment("K", 2, 6), Segment("L", 3, 7),
            };
            // Each group keeps the four edges whose corners share one bit. Frontale has bit 2
            // clear at both ends, for example A (0, 1) and D (1, 3). Pavimento has bit 1 clear,
            // Soffitto bit 1 set, LatoSX bit 0 clear and LatoDX bit 0 set.
            lines.segmentiFrontale = new[] { "A", "B", "C", "D" };
            lines.segmentiPavimento = new[] { "A", "E", "I", "J" };
            lines.segmentiSoffitto = new[] { "B", "F", "K", "L" };
            lines.segmentiLatoSX = new[] { "C", "G", "I", "K" };
            lines.segmentiLatoDX = new[] { "D", "H", "J", "L" };
            // The single edges are taken from Frontale's four: B is its ceiling edge, A its floor
            // edge, C its left edge and D its right edge.
            lines.segmentoSuperiore = new[] { "B" };
            lines.segmentoInferiore = new[] { "A" };
            lines.segmentoSinistro = new[] { "C" };
            lines.segmentoDestro = new[] { "D" };
            lines.lineMaterial = Kit.Blank("LineMaterial", Color.white);
            lines.lineMaterialYellow = Kit.Blank("LineMaterialYellow", Color.yellow);

            // The background camera is the only camera in the shift list.
            rooms.cameraShift = new CustomizableRoomLogic.CameraShif { cameras = new List<Camera> { background.GetComponent<Camera>() } };
        }

        /// <summary>
        /// Every preset is marked active; the floor argument becomes altezzaPavimento.
        /// </summary>
        static TemplateRoom Preset(string name, float ceiling, float floor, float left, float right, float back, Vector3 cameraRotation, Vector3 createPosition)
        {
            return new TemplateRoom
            {
                _name = name, _active = true, altezzaSoffitto = ceiling, altezzaPavimento = floor, pareteSinistra = left,
                pareteDestra = right, distanzaFondo = back, cameraRotation = cameraRotation, createPosition = createPosition
            };
        }

        static DrawRoomCubeLine.Segments Segment(string name, int a, int b)
        {
            return new DrawRoomCubeLine.Segments { _name = name, point = new[] { a, b } };
        }

        // ---- resources the scripts load by name ----

        static void RegisterResources(CoveringManagement covering, CustomizableRoomLogic rooms)
        {
            Resources.HostRegister("#MultyPlane", MultyPlane("#MultyPlane"));
            // Each finish material takes the colour of its thumbnail's bottom-left pixel (0, 0);
            // GetPixel needs a readable texture.
            foreach (CustomizableRoomLogic.MaterialWithThumb finish in rooms.floorMaterials.Concat(rooms.wallMaterials).Concat(rooms.fwcolors))
                Resources.HostRegister(finish._name, Kit.Blank(finish._name, finish.thumb.texture.GetPixel(0, 0)));
            // Names from defaulMaterials and from the library file are registered as white
            // materials under the Materials/ prefix, so default_white becomes
            // Materials/default_white.
            foreach (string name in covering.defaulMaterials.Concat(LibraryMaterialNames()))
                Resources.HostRegister("Materials/" + name, Kit.Blank(name, Color.white));
            Templates.Register();
        }

        /// <summary>The material names the downloaded library lists, read as CoveringManagement does.</summary>
        static IEnumerable<string> LibraryMaterialNames()
        {
            string path = Path.Combine(Application.persistentDataPath, "JSON_Material_Full.Json");
            // A missing file yields no names instead of an error.
            if (!File.Exists(path)) return new string[0];
            var library = JsonMapper.ToObject<Dictionary<string, CoveringManagement.MaterialObject>>(File.ReadAllText(path));
            // Each asset path keeps its last segment without the extension, so "a/b/wood.mat"
            // gives "wood"; Distinct drops repeats across entries.
            return library.Values.SelectMany(m => m.assetPath).Select(p => Path.GetFileNameWithoutExtension(p.Split('/').Last())).Distinct();
        }

        internal static GameObject MultyPlane(string name)
        {
            // A near-flat plane, 1 by 0.001 by 1, in translucent black (alpha 0.3).
            return Kit.Mesh(name, null, Vector3.zero, new Vector3(1, 0.001f, 1), Kit.Blank("MultyPlaneMaterial", new Color(0, 0, 0, 0.3f)));
        }
    }
}
