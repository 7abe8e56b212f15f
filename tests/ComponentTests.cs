/*
 * Runs the host's bench scenes and start-up flow, then checks the state of individual components
 * by object name after scripted input. Each test starts the game, sends commands through Game.Run
 * or time through Host.Run (clicks, taps, keys, drags, waits, bench scenes), and reads back
 * colours, positions, textures, settings, GUI labels or drawn primitives. Screen ratio is switched
 * by restarting with 1920x1080 settings, and the results depend on which ratio is in use.
 */
using System.IO;
using System.Linq;
using HighlightingSystem;
using RoomHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ComponentTests
    {
        /// <summary>
        /// Gives an address on a local port chosen by FreePort; these tests start no server on it.
        /// </summary>
        static string DeadServer() { return "http://127.0.0.1:" + ContentServer.FreePort() + "/"; }
        static GameObject Go(string name) { return Commands.Find(name); }

        [Fact]
        public void SplashesFollowTheScreenRatioAndAdvance()
        {
            Settings s = Game.Settings(server: DeadServer());
            Game.Start(s);
            Host.Run(0.1f);
            // With the default settings the 4:3 splash is chosen.
            Assert.Equal("splash_4_3_a", Game.Find<RawImage>("SplashImage").texture.name);
            Host.Run(3.5f);
            // After 3.6 s the top loop image is part way through a fade, and after 4.8 s it shows
            // the second image fully opaque.
            Assert.True(Game.Find<RawImage>("SplashLoopTop").color.a < 1f);
            Host.Run(1.2f);
            Assert.Equal("splash_4_3_b", Game.Find<RawImage>("SplashLoopTop").texture.name);
            Assert.Equal(1f, Game.Find<RawImage>("SplashLoopTop").color.a);
            // Restarting at 1920x1080 switches the splash to the 16:9 image.
            Game.Start(Game.Settings(s.DataPath, s.Server, 1920, 1080));
            Host.Run(0.1f);
            Assert.Equal("splash_16_9_a", Game.Find<RawImage>("SplashImage").texture.name);
        }

        [Fact]
        public void StepsGoOnThroughTheirDialog()
        {
            Game.Start(Game.Settings(server: DeadServer()));
            Host.Run(0.1f);
            Game.Run("click DialogOK", "bench steps", "wait 0.1");
            Assert.Equal("STEP", Game.Text("DialogTitle"));
            // Cancelling the step dialog jumps to Step3 rather than Step2.
            Game.Run("click DialogCancel");
            Assert.True(Game.Active("Step3") && !Game.Active("Step1"));
            Game.Run("click StepBackButton");
            Assert.True(Game.Active("Step1"));
            // The dialog is opened with Step1 as its receiver, and OK then moves on to Step2.
            UI_Dialog.Open("STEP", "again", "next", Go("Step1"));
            Game.Run("click DialogOK");
            Assert.True(Game.Active("Step2"));
            // On Step2 a tap anywhere advances to Step3.
            Game.Run("tap 10 10");
            Assert.True(Game.Active("Step3") && !Game.Active("Step2"));
        }

        [Fact]
        public void AnimationsPulseFadeAndSlide()
        {
            Game.StartLevel1();
            Game.Run("bench ui", "wait 0.2");
            // The fade panel starts transparent and fades in, so 0.2 s in its alpha is still below
            // half.
            Assert.True(Game.Find<Image>("FadePanel").color.a < 0.5f);
            Game.Run("wait 2");
            Assert.Equal(1f, Game.Find<Text>("FadeText").color.a);
            Assert.NotEqual(Color.white, Game.Find<Button>("PulseButton").colors.normalColor);
            Game.Run("click FadeOutButton", "click SlideDownButton", "wait 0.5");
            // Fading out clears the text outline's alpha, and in the same half second sliding down
            // lowers the panel by 168 units; both positions are compared to three decimal places.
            Assert.Equal(0f, Game.Find<Outline>("FadeText").effectColor.a);
            Assert.Equal(-168f, Go("FadePanel").transform.localPosition.y, 3);
            Game.Run("click SlideUpButton", "wait 0.5");
            Assert.Equal(0f, Go("FadePanel").transform.localPosition.y, 3);
        }

        [Fact]
        public void ScreenHelpersFollowTheRatio()
        {
            Game.StartLevel1();
            Game.Run("bench ui", "wait 0.1", "click ScrollShowButton");
            Assert.Equal(Vector2.one, Game.Find<ScrollRect>("BenchScroll").normalizedPosition);
            // The padding follows the ratio: 4 at 4:3 and 16 at 16:9, with only the matching
            // ratio's object active.
            Assert.Equal(4, Game.Find<VerticalLayoutGroup>("RatioList").padding.left);
            Assert.True(Game.Active("Only4_3") && !Game.Active("Only16_9"));
            Assert.Equal(80f, Game.Find<LayoutElement>("SizeHolder").preferredHeight);
            Game.StartLevel1(1920, 1080);
            Game.Run("bench ui", "wait 0.1");
            Assert.Equal(16, Game.Find<VerticalLayoutGroup>("RatioList").padding.left);
            Assert.True(!Game.Active("Only4_3") && Game.Active("Only16_9"));
        }

        [Fact]
        public void LevelSwapAndDownloadReset()
        {
            Settings s = Game.StartLevel1();
            new GameObject("Marker");
            // Swapping loads level 1, after which the object created before the swap is no longer
            // active.
            Game.Run("bench swap", "wait 0.2");
            Assert.False(Game.Active("Marker"));
            Assert.Equal(1, Host.LoadedLevel);
            // A download reset removes the LOCAL_VERSION preference, so the next start shows the
            // updating screen before it reaches level 1.
            Game.Run("bench reset", "wait 0.1");
            Assert.False(PlayerPrefs.HasKey("LOCAL_VERSION"));
            Game.Start(s);
            Host.Run(2.5f);
            Assert.Equal("UPDATING", Game.Text("ProgressTitle"));
            Assert.True(Game.RunUntilLevel(1));
        }

        [Fact]
        public void InfoComponentsReport()
        {
            Game.StartLevel1();
            int quality = QualitySettings.GetQualityLevel();
            Game.Run("bench info", "wait 0.5");
            Assert.False(Game.Active("Leaks"));
            // The quality goes one level lower at 800 MB of memory or less and one higher at 1600
            // MB or more, clamped to 0 to 5; for example, level 3 with 2048 MB gives 4.
            int expected = SystemInfo.systemMemorySize <= 800 ? quality - 1 : SystemInfo.systemMemorySize >= 1600 ? quality + 1 : quality;
            Assert.Equal(Mathf.Clamp(expected, 0, 5), QualitySettings.GetQualityLevel());
            // No FPS label is shown half a second in, but after another 0.6 s one is drawn with
            // two decimals, such as "FPS: 59.87".
            Assert.DoesNotContain(Host.GuiLabels, l => l.Value.StartsWith("FPS: "));
            Game.Run("wait 0.6");
            Assert.Contains(Host.GuiLabels, l => System.Text.RegularExpressions.Regex.IsMatch(l.Value, @"^FPS: \d+\.\d\d$"));
        }

        [Fact]
        public void FlyCameraMovesAndTurns()
        {
            Game.StartLevel1();
            Game.Run("bench fly", "key W 1");
            // Holding W for one second brings the camera to z 4.
            Assert.Equal(4f, Go("FlyCamera").transform.position.z, 1);
            Game.Run("key W+LeftShift 1", "key A 0.5");
            // With LeftShift the forward move doubles, taking z from 4 to 12 in one second, and
            // half a second of A gives x -2 at the plain rate.
            Assert.True(Vector3.Distance(new Vector3(-2, 1, 12), Go("FlyCamera").transform.position) < 0.01f);
            Game.Run("rdrag 0 384 512 384 0.5");
            // A right-button drag of 512 pixels over half a second turns the camera's yaw to 180
            // degrees.
            Assert.Equal(180f, Go("FlyCamera").transform.eulerAngles.y, 1);
        }

        [Fact]
        public void DragSphereIsHeldByTheWalls()
        {
            Game.StartLevel1();
            Game.Run("bench drag", "wait 0.1", "drag 512 300 100 300");
            // A drag to the left is stopped at x 1.45, and a drag towards the bottom of the screen
            // is stopped at z -0.55.
            Assert.Equal(1.45f, Go("DragSphere").transform.position.x, 2);
            Game.Run("drag 512 300 512 80");
            Assert.True(Go("DragSphere").transform.position.z <= -0.55f + 0.001f);
        }

        [Fact]
        public void MotionFollowsTime()
        {
            Game.StartLevel1();
            Game.Run("bench motion", "wait 1");
            Assert.Equal(Mathf.Sin(1.2f), Go("Mover").transform.position.x, 3);
            Quaternion q = Quaternion.identity;
            // The expected rotation is built as 60 steps of (20, 40, 80)/60 degrees applied in
            // order, which match the rotator's one second of motion.
            for (int i = 0; i < 60; i++) q = q * Quaternion.Euler(20f / 60, 40f / 60, 80f / 60);
            Assert.Equal(q.eulerAngles.ToString(), Go("Rotator").transform.eulerAngles.ToString());
        }

        [Fact]
        public void HighlightersKeepTheirModes()
        {
            Game.StartLevel1();
            Game.Run("bench highlight", "wait 1");
            // Looks up a highlighter on the object of the given name.
            Highlighter H(string n) { return Game.Find<Highlighter>(n); }
            Assert.Equal(Highlighter.Mode.Flashing, H("CSHighlight").mode);
            Assert.Equal(new Color(1, 0, 0, 1), H("CSHighlight").flashingEndColor);
            Assert.Equal(Color.cyan, H("ConstantHighlight").color);
            Assert.Equal(Highlighter.Mode.None, H("FlashingHighlight").mode);
            Assert.Equal("RGBA(1.000, 0.769, 0.000, 1.000)", H("SpectrumHighlight").color.ToString());
            Assert.True(H("Occluder").occluder && H("Occluder").seeThrough);
            // Turning seeThrough off on the occluder component shows up on its highlighter two
            // seconds later.
            Game.Find<HighlighterOccluder>("Occluder").seeThrough = false;
            Game.Run("wait 2");
            // After the longer wait the flashing highlighter has switched on at a frequency of 2,
            // and the spectrum colour has moved on.
            Assert.Equal(Highlighter.Mode.Flashing, H("FlashingHighlight").mode);
            Assert.Equal(2f, H("FlashingHighlight").flashingFrequency);
            Assert.False(H("Occluder").seeThrough);
            Assert.Equal("RGBA(0.000, 1.000, 0.337, 1.000)", H("SpectrumHighlight").color.ToString());
        }

        [Fact]
        public void ReverseNormalsSwapsEachTrianglesFirstTwoCorners()
        {
            Game.StartLevel1();
            int[] before = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<MeshFilter>().sharedMesh.triangles;
            Game.Run("bench normals", "wait 0.1");
            Mesh mesh = Game.Find<MeshFilter>("Reversed").sharedMesh;
            // Each triangle's first two indices are swapped and the third is kept, so (0, 1, 2)
            // becomes (1, 0, 2).
            for (int i = 0; i < before.Length; i += 3)
                Assert.Equal(new[] { before[i + 1], before[i], before[i + 2] }, mesh.triangles.Skip(i).Take(3));
            Assert.Equal(Vector3.forward, mesh.normals[0]);
        }

        [Fact]
        public void PanCameraShiftsTheProjection()
        {
            Game.StartLevel1();
            Camera scene = CustomizableRoomLogic.Instance.sceneCamera;
            Matrix4x4 before = scene.projectionMatrix;
            Game.Run("bench pan");
            // The pan raises the background camera's viewport by 0.2 and keeps the scene
            // projection's horizontal scale, but gives it a negative vertical off-centre term.
            Assert.Equal(0.2f, Game.Find<Camera>("Background Camera").rect.y);
            Assert.Equal(before.m00, scene.projectionMatrix.m00, 4);
            Assert.True(scene.projectionMatrix.m12 < -0.01f);
        }

        [Fact]
        public void DebugValueWritesTheRoom()
        {
            Game.StartLevel1();
            Game.Run("bench debugvalue");
            // The room is written as JSON_ROOM.txt under the data path, with values such as
            // ceiling height and camera rotation stored as strings.
            string json = File.ReadAllText(Path.Combine(Application.dataPath, "JSON_ROOM.txt"));
            Assert.Contains("\"altezzaSoffitto\":\"3\"", json);
            Assert.Contains("\"cameraRotation\":\"(8.0, 180.0, 0.0)\"", json);
        }

        [Fact]
        public void DrawHelpersKeepTheirLines()
        {
            Game.StartLevel1();
            Game.Run("bench draw");
            var lines = Host.GLPrimitives.Where(p => p.mode == GL.LINES).ToList();
            // The bench draws 21 lines, the last from Vector3.one to Vector3.zero, and three
            // triangle primitives of six vertices each.
            Assert.Equal(21, lines.Count);
            Assert.Equal(new[] { Vector3.one, Vector3.zero }, lines.Last().vertices);
            Assert.Equal(3, Host.GLPrimitives.Count(p => p.mode == GL.TRIANGLES && p.vertices.Length == 6));
        }

        [Fact]
        public void ThumbLoadersWithAndWithoutTheirImage()
        {
            Game.StartLevel1();
            string shown = Game.Run("bench thumbs");
            // The bench thumbs report lists each loader's result; a missing image reports a
            // FileNotFoundException for the covering and none for the version and model.
            Assert.Contains("bench: covering 48x32, version bench_version, model bench_model", shown);
            Assert.Contains("missing: covering FileNotFoundException, version none, model none", shown);
        }

        [Fact]
        public void DragSphereStopsBeforeTheFrontWallAndFollowsWithNoLeftWall()
        {
            Game.StartLevel1();
            Game.Run("bench drag", "wait 0.1");
            // With the left wall gone, a shorter drag leaves the sphere between its start and
            // 1.45, following the cursor instead of being held.
            Object.DestroyImmediate(Go("DragWallLeft"));
            Game.Run("drag 512 300 400 300");
            Vector3 p = Go("DragSphere").transform.position;
            Assert.True(p.x > 0.1f && p.x < 1.45f, "the sphere follows the cursor: " + p);
            Game.Run("drag 512 300 512 80");
            // The drag towards the bottom of the screen then stops at z -1.55, which is further
            // than the -0.55 of the other drag test.
            Assert.Equal(-1.55f, Go("DragSphere").transform.position.z, 2);
        }

        [Fact]
        public void FirstTimeFadeRunsOnceFromZeroAndLaterShowingsFlash()
        {
            Game.StartLevel1();
            var go = new GameObject("FirstFade");
            // The object is built while inactive, so every field of the animation is set before it
            // is switched on below.
            go.SetActive(false);
            var fade = go.AddComponent<UI_Animation>();
            fade.startAnimation = UI_Animation.AnimationType.FADEIN;
            fade.useFirstTimeAnimation = true;
            Image image = go.AddComponent<Image>();
            fade.images = new[] { image };
            fade.texts = new Text[0];
            fade.outlines = new Outline[0];
            go.SetActive(true);
            Game.Run("wait 0.2");
            // The first showing fades alpha in from zero and leaves the colour's red channel at 1.
            Assert.True(image.color.a < 0.5f);
            Assert.Equal(1f, image.color.r);
            Game.Run("wait 2");
            go.SetActive(false);
            go.SetActive(true);
            Game.Run("frames 1");
            // Showing the object again tints the colour, dropping the red channel below 1 within
            // one frame, and does not repeat the fade.
            Assert.True(image.color.r < 1f);
        }
    }
}
