/*
 * Looks up a setup action by bench name and runs it through Host.BuildLevel, so the objects it
 * creates join the level already loaded. Run lowercases the name before the lookup; an unknown
 * name throws an ArgumentException that lists every name. Setups build objects either with Cube, a
 * named and placed primitive cube, or with Kit. They then fill the public fields of the components
 * they add so those fields point at objects made in the same setup. Only the thumbs setup uses the
 * TextWriter, writing one line for each thumb name it tries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// "bench NAME": adds to the loaded level a small setup for components that no level uses: an
    /// object with the component and the objects its fields name, built with messages held back as a
    /// scene's are. Then frames and input run them.
    /// </summary>
    public static class Bench
    {
        /// <summary>
        /// Keys must be lowercase, because Run lowercases the typed name before TryGetValue. Each
        /// value receives the command's output writer, though only thumbs writes to it.
        /// </summary>
        static readonly Dictionary<string, Action<TextWriter>> setups = new Dictionary<string, Action<TextWriter>>
        {
            { "fly", o => Cube("FlyCamera", new Vector3(0, 1, 0)).AddComponent<CameraFlyController>() },
            { "drag", o => Drag() },
            { "motion", o => { Cube("Mover", new Vector3(0, 1, -3)).AddComponent<MovementController>().moveX = true; Cube("Rotator", new Vector3(1, 1, -3)).AddComponent<RotationController>(); } },
            { "highlight", o => Highlight() },
            { "normals", o => Cube("Reversed", new Vector3(0, 1, -3)).AddComponent<ReverseNormals>() },
            { "ui", o => Ui() },
            { "steps", o => Steps() },
            { "info", o => { Kit.Go("FPS").AddComponent<FPSCounter>(); Kit.Go("Leaks").AddComponent<DetectLeaksv>(); Kit.Go("Quality").AddComponent<QualitySwitch>(); } },
            { "swap", o => Kit.Go("Swap").AddComponent<GammaSwapLevel>() },
            { "reset", o => Kit.Go("ResetDownload").AddComponent<ResetDownload>() },
            { "pan", o => CustomizableRoomLogic.Instance.SendMessage("ShiftInTime", 0.2f) },
            { "debugvalue", o => DeviceHandler.Instance.DebugValue() },
            { "draw", o => Draw() },
            { "thumbs", o => Thumbs(o) },
        };

        /// <summary>
        /// Space-separated list of every key, used in the error that Run throws.
        /// </summary>
        public static string Names { get { return string.Join(" ", setups.Keys); } }

        public static void Run(string name, TextWriter output)
        {
            Action<TextWriter> setup;
            // Commands.Run catches this ArgumentException and prints it as "error: benches: …", so
            // a mistyped name shows the valid ones.
            if (!setups.TryGetValue(name.ToLowerInvariant(), out setup)) throw new ArgumentException("benches: " + Names);
            // The setup is not run directly but handed to Host.BuildLevel inside a lambda, which
            // also carries output so thumbs can report through it.
            Host.BuildLevel(() => setup(output));
        }

        static GameObject Cube(string name, Vector3 position)
        {
            // CreatePrimitive gives the cube a mesh, a renderer and a BoxCollider; Drag removes
            // the collider where it wants none.
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            go.transform.position = position;
            return go;
        }

        static void Drag()
        {
            // Floor is 0.1 high centred at y -0.05, so its top is at y 0. The walls are 1 high
            // centred at 0.5, so they span y 0 to 1. The side walls at x -2 and 2 and the front
            // wall at z -1 close in the area around z -3.
            Cube("DragFloor", new Vector3(0, -0.05f, -3)).transform.localScale = new Vector3(10, 0.1f, 10);
            Cube("DragWallLeft", new Vector3(-2, 0.5f, -3)).transform.localScale = new Vector3(0.1f, 1, 10);
            Cube("DragWallRight", new Vector3(2, 0.5f, -3)).transform.localScale = new Vector3(0.1f, 1, 10);
            Cube("DragWallFront", new Vector3(0, 0.5f, -1)).transform.localScale = new Vector3(10, 1, 0.1f);
            GameObject sphere = Cube("DragSphere", new Vector3(0, 0, -3));
            // DestroyImmediate removes the collider at once, not at the end of the frame, so it is
            // already gone when DragLogic receives the object.
            UnityEngine.Object.DestroyImmediate(sphere.GetComponent<BoxCollider>());
            Kit.Go("DragLogic").AddComponent<DragLogic>().debugSphere = sphere;
        }

        static void Highlight()
        {
            // Unit cubes are spaced one unit apart on x, from -2 to 2, at the same height and
            // depth, so they touch but don't overlap.
            Cube("CSHighlight", new Vector3(-2, 1, -3)).AddComponent<CSHighlighterController>();
            Cube("ConstantHighlight", new Vector3(-1, 1, -3)).AddComponent<ConstantHighlighting>();
            Cube("FlashingHighlight", new Vector3(0, 1, -3)).AddComponent<FlashingController>();
            Cube("SpectrumHighlight", new Vector3(1, 1, -3)).AddComponent<SpectrumController>();
            Cube("Occluder", new Vector3(2, 1, -3)).AddComponent<HighlighterOccluder>().seeThrough = true;
        }

        static void Ui()
        {
            int w = Screen.width, h = Screen.height;
            // Kit.Ui places elements by their centre, so centre (w/2, h/2) with size (w, h) covers
            // the screen. For example, 1920x1080 gives a centre of 960,540.
            Transform root = Kit.Ui("BenchCanvas", null, w / 2f, h / 2f, w, h).transform;
            var pulse = Kit.Button("PulseButton", root, null, null, null, "PULSE", 100, 100).gameObject.AddComponent<UI_Animation>();
            pulse.startAnimation = UI_Animation.AnimationType.PULSE;
            pulse.pulseDelay = 10f;
            GameObject fadeGo = Kit.Ui("FadePanel", root, 300, 100, 200, 100);
            var fade = fadeGo.AddComponent<UI_Animation>();
            fade.startAnimation = UI_Animation.AnimationType.FADEIN;
            // The fade arrays hold one item each: the panel's own Image, the FADE label, and that
            // label's Outline.
            fade.images = new[] { fadeGo.AddComponent<Image>() };
            fade.texts = new[] { Kit.Label("FadeText", fadeGo.transform, "FADE", 300, 100) };
            fade.outlines = new[] { fade.texts[0].gameObject.AddComponent<Outline>() };
            // These three buttons call the fade component's methods by name through persistent
            // listeners.
            Kit.Button("FadeOutButton", root, fade, "StartFadeOUT", null, "FADE OUT", 300, 200);
            Kit.Button("SlideDownButton", root, fade, "SlideDown", null, "DOWN", 450, 200);
            Kit.Button("SlideUpButton", root, fade, "SlideUp", null, "UP", 600, 200);

            // The scroll panel starts inactive; the SCROLL button's fixed argument true makes its
            // SetActive call show it.
            GameObject scrollPanel = Kit.Ui("ScrollPanel", root, 600, 400, 200, 200, false);
            Transform content = Kit.Scroll("BenchScroll", scrollPanel.transform, 600, 400, 200, 200);
            // content.parent is the view object that Kit.Scroll gave the ScrollRect; 0.5, 0.5 puts
            // the scroll in the middle on both axes.
            content.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0.5f);
            scrollPanel.AddComponent<UI_ScrollRectTools>().scrollRect = content.parent.GetComponent<ScrollRect>();
            Kit.Button("ScrollShowButton", root, scrollPanel, "SetActive", true, "SCROLL", 750, 200);

            var ratio = Kit.Ui("RatioList", root, 100, 400, 150, 200).AddComponent<UI_RatioPosition>();
            ratio.vlg = ratio.gameObject.AddComponent<VerticalLayoutGroup>();
            ratio.padding4 = new RectOffset(4, 4, 4, 4);
            ratio.padding16 = new RectOffset(16, 16, 16, 16);
            // The two markers differ only in which destroyOn flag is set to false.
            Kit.Ui("Only16_9", root, 100, 600, 50, 50).AddComponent<DestroyOnNotPlatform>().destroyOn_16_9_10 = false;
            Kit.Ui("Only4_3", root, 200, 600, 50, 50).AddComponent<DestroyOnNotPlatform>().destroyOn_4_3 = false;

            GameObject holder = Kit.Ui("SizeHolder", root, 400, 600, 100, 40);
            var size = holder.AddComponent<UpdateSize>();
            size.myElement = holder.AddComponent<LayoutElement>();
            // The child is 80 high inside a holder that is 40 high, so their sizes differ from the
            // start. The cast holds because Kit.Ui always creates a RectTransform.
            size.myChilder = (RectTransform)Kit.Ui("SizeChild", holder.transform, 400, 600, 100, 80).transform;
            size.checkOBJ = size.myChilder.gameObject;
            Kit.Ui("Catcher", root, 600, 600, 100, 100).AddComponent<EmptyGraphic>();
        }

        static void Steps()
        {
            int w = Screen.width, h = Screen.height;
            Transform root = Kit.Ui("StepCanvas", null, w / 2f, h / 2f, w, h).transform;
            // Only Step1 starts active; Step2 and Step3 are created inactive.
            UI_Step first = Kit.Ui("Step1", root, w / 2f, h / 2f, 300, 300).AddComponent<UI_Step>();
            UI_Step second = Kit.Ui("Step2", root, w / 2f, h / 2f, 300, 300, false).AddComponent<UI_Step>();
            UI_Step other = Kit.Ui("Step3", root, w / 2f, h / 2f, 300, 300, false).AddComponent<UI_Step>();
            // Step1 opens a dialog about itself and links Step2 as next and Step3 as alternative.
            // Step2 goes back to Step1, goes forward to Step3 and moves on with a click. Step3
            // links only back to Step1.
            first.opendialog = true;
            first.dialogTitle = "STEP";
            first.dialogMessage = "Go on?";
            first.dialogAnswer = "next";
            first.dialogObject = first.gameObject;
            first.nextStep = second;
            first.alternativeStep = other;
            second.previousStep = first;
            second.nextStep = other;
            second.nextOnClick = true;
            other.previousStep = first;
            // The BACK button sits inside Step3, 100 pixels below the centre, and calls Previous
            // on Step3.
            Kit.Button("StepBackButton", other.transform, other, "Previous", null, "BACK", w / 2f, h / 2f - 100);
        }

        static void Draw()
        {
            // Draws directly through static calls, with no component. The two DrawRect calls use
            // different argument lists: three points with two colours, and two points with two
            // numbers, two colours and a flag.
            Valnomex_LL_Draw.DrawFloorGrid(4, 0.5f, 0f, Color.white, Color.gray);
            Valnomex_LL_Draw.DrawRect(new[] { Vector3.zero, Vector3.right, Vector3.one }, Color.red, Color.blue);
            Valnomex_LL_Draw.DrawRect(new[] { Vector3.zero, Vector3.right }, 0.1f, 0.2f, Color.green, Color.blue, true);
            Valnomex_LL_Draw.DrawLine(Vector3.zero, Vector3.up, 0.1f, 0.1f, Color.yellow, false);
        }

        static void Thumbs(TextWriter o)
        {
            // Writes a 48x32 red PNG into the thumb folder and registers a 40x30 texture and an
            // 8x8 sprite under resource paths. It then loads thumbs for "bench", which has all
            // three, and for "missing", which has none.
            string folder = StaticData.dataPATH + "thumb/";
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(folder + "bench.png", Kit.Blank("bench", 48, 32, Color.red).EncodeToPNG());
            Resources.HostRegister("VersioneThumb/bench", Kit.Blank("bench_version", 40, 30, Color.green));
            Resources.HostRegister("ModelloThumb/bench", Kit.BlankSprite("bench_model", Color.blue));
            foreach (string name in new[] { "bench", "missing" })
            {
                var covering = new GammaRivestimenti { thumbName = name };
                var version = new GammaVersione { thumbName = name };
                var model = new GammaModello { thumbName = name };
                string c;
                // The covering's size prints as width x height, for example 48x32 if it loaded the
                // PNG written above. An IOException prints its type name instead.
                try { covering.LoadThumb(); c = covering.thumb.texture.width + "x" + covering.thumb.texture.height; }
                catch (IOException e) { c = e.GetType().Name; }
                version.LoadThumb();
                model.LoadThumb();
                // A null version or model thumb prints as "none"; otherwise the asset's name is
                // printed.
                o.WriteLine(name + ": covering " + c + ", version " + (version.thumb == null ? "none" : version.thumb.name) + ", model " + (model.thumb == null ? "none" : model.thumb.name));
            }
        }
    }
}
