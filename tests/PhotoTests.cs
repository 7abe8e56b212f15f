/*
 * Tests the photo-based room set-up. A camera or album picture becomes the background, room cube
 * lines and a GL grid are drawn over it, and the typed room height sets a scale for placed pieces.
 * Jpeg writes a blank JPEG of a given size for the EtceteraAndroid picture paths. Lines and Grid
 * count the active vector lines and the GL line primitives the host recorded. PhotoRoom starts
 * level 1 at 1920x1080, takes a camera picture and types a height. The metres/feet toggle is
 * checked for its rounding and for keeping the height when input does not parse.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RoomHost;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

namespace Tests
{
    public class PhotoTests
    {
        static string Jpeg(int w, int h)
        {
            string path = Path.Combine(Game.TempDir("photo"), w + "x" + h + ".jpg");
            // The encoded image is a freshly created texture; only its size matters to the tests.
            File.WriteAllBytes(path, new Texture2D(w, h).EncodeToJPG());
            return path;
        }

        /// <summary>
        /// Only active lines are counted, because liveLines can also hold inactive ones.
        /// </summary>
        static List<VectorLine> Lines() { return VectorLine.liveLines.Where(l => l.active).ToList(); }
        static List<GLPrimitive> Grid() { return Host.GLPrimitives.Where(p => p.mode == GL.LINES).ToList(); }
        static Vector2 BackgroundSize() { return Game.Find<RawImage>("Background").rectTransform.sizeDelta; }

        static void PhotoRoom(string metres, string centimetres)
        {
            Game.StartLevel1(1920, 1080);
            EtceteraAndroid.cameraImagePath = Jpeg(400, 300);
            Game.Run("click CameraButton", "frames 2", "click HeightOpenButton", "type MetresField " + metres, "type CentimetresField " + centimetres);
        }

        [Fact]
        public void RoomFromACameraPictureThroughLevel1()
        {
            Game.StartLevel1(1920, 1080);
            EtceteraAndroid.cameraImagePath = Jpeg(400, 300);
            Game.Run("click CameraButton", "frames 2");
            // The picture is fitted by width: 1920 / 400 = 4.8, and 300 × 4.8 = 1440.
            Assert.Equal(new Vector2(1920, 1440), BackgroundSize());
            // The picture brings up 42 grid lines and 12 cube lines, four of them yellow.
            Assert.Equal(42, Grid().Count);
            Assert.Equal(12, Lines().Count);
            Assert.Equal(4, Lines().Count(l => l.color == Color.yellow));

            Game.Run("click PerspectiveButton", "frames 1");
            Assert.Equal(13, Lines().Count);
            Game.Run("click HeightOpenButton");
            Assert.True(Game.Active("HeightPanel"));
            Game.Run("type MetresField 2", "type CentimetresField 50");
            // 2 m plus 50 cm shows as "2.5 m".
            Assert.Equal("2.5 m", Game.Text("HeightLabel"));

            Game.Run("click HeightSetButton", "click DoneButton");
            Game.Place("casa", "tables", "tavolo", "T01");
            Assert.False(Game.Find<MeshRenderer>("RoomBox").enabled);
            Assert.Empty(Lines());
            // The scaler is 1.2 for 2.5 m and 1 for 3 m (as in a later test), both equal to 3
            // divided by the height. The placed piece takes the same scale.
            Assert.Equal(1.2f, CameraSetup.Instance.customScaler, 3);
            Assert.Equal(1.2f, Object.FindObjectOfType<SelectableObject>().transform.localScale.x, 3);
            Assert.True(Game.Active("HintFurniture"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void AlbumPictureFitsByHeightAndRotateTurnsTheRoomContainer()
        {
            Game.StartLevel1(1920, 1080);
            EtceteraAndroid.albumImagePath = Jpeg(600, 300);
            Game.Run("click AlbumButton", "frames 2");
            // The picture is fitted by height: 1080 / 300 = 3.6, and 600 × 3.6 = 2160.
            Assert.Equal(new Vector2(2160, 1080), BackgroundSize());
            Assert.Equal(450, Game.Find<RawImage>("Background").texture.width);

            RoomCube.Instance.cubeMesh.transform.eulerAngles = new Vector3(0, 30, 0);
            // With the cube at 30°, the container ends at 150°, and the camera and sun are moved
            // under it.
            Game.Run("click RotateButton");
            Transform container = RoomCube.Instance.cubeMesh.transform.parent;
            Assert.StartsWith("ROOM_CONTAINER_", container.name);
            Assert.Equal(150f, container.eulerAngles.y, 3);
            Assert.Same(container, Camera.main.transform.parent);
            Assert.Same(container, CameraSetup.Instance.sun.parent);
        }

        [Fact]
        public void HeightUnitsConvertAndBadInputKeepsTheHeight()
        {
            PhotoRoom("2", "50");
            Assert.Equal("2.5 m", Game.Text("HeightLabel"));
            Game.Run("click UnitToggle");
            // 2.5 m is 8.20 ft, which gives 8 ft and 0.20 × 12 = 2.4, so 2 in.
            Assert.Equal(new[] { "8", "2", " ft", " in" }, new[] { "MetresField", "CentimetresField", "MetresUnit", "CentimetresUnit" }
                .Select(n => n.EndsWith("Field") ? Game.Find<InputField>(n).text : Game.Text(n)));
            // Converting back, 98 in × 0.0254 = 2.489 m shows as 2 m 49 cm.
            Game.Run("click UnitToggle");
            Assert.Equal("2", Game.Find<InputField>("MetresField").text);
            Assert.Equal("49", Game.Find<InputField>("CentimetresField").text);

            // 9 ft 10 in is 118 in × 0.0254 = 2.997 m.
            Game.Run("click UnitToggle", "type MetresField 9", "type CentimetresField 10");
            Assert.Equal("9'10''", Game.Text("HeightLabel"));
            Assert.Equal(2.997f, GUIManager.Instance.heightInM, 3);

            Game.Log.Clear();
            // An empty field and "ab" each log one FormatException, and the label and camera
            // height keep their last values.
            Game.Run("type MetresField", "type CentimetresField ab", "click HeightSetButton");
            Assert.Equal(2, Game.Errors().Count(e => e.Contains("FormatException")));
            Assert.Equal("9'10''", GUIManager.Instance.hLabel.text);
            Assert.Equal(2.997f, CameraSetup.Instance.heightBasedOnScreen, 3);
        }

        [Fact]
        public void CustomScalerIsOneForThreeMetresAndFollowsANewHeight()
        {
            PhotoRoom("3", "0");
            Game.Run("click HeightSetButton", "click DoneButton");
            Assert.Equal(1f, CameraSetup.Instance.customScaler, 3);

            var piece = new GameObject("Piece").AddComponent<SelectableObject>();
            piece.transform.localScale = new Vector3(2, 1, 2);
            Game.Run("click HeightButton", "type MetresField 2", "type CentimetresField 50", "click HeightSetButton");
            Assert.Equal(1.2f, CameraSetup.Instance.customScaler, 3);
            Assert.Equal(1.2f, piece.transform.localScale.x, 3);
            Assert.Equal(1.2f, piece.transform.localScale.y, 3);
        }

        [Fact]
        public void GridDrawsSizeOverStepLinesEachWayOnceEnabled()
        {
            // The server URL points at a free port with nothing listening, so only level 0 starts.
            Game.Start(Game.Settings(server: "http://127.0.0.1:" + ContentServer.FreePort() + "/"));
            // After one EnableGrid call no grid is drawn; a second call makes it draw.
            UI_RoomUtility.EnableGrid();
            var grid = new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<UI_RoomUtility>();
            Game.Run("frames 1");
            Assert.Empty(Grid());

            UI_RoomUtility.EnableGrid();
            Game.Run("frames 1");
            // 42 is 21 lines each way and 22 is 11 each way. A step of 0 draws nothing.
            Assert.Equal(42, Grid().Count);
            Assert.Equal(6, Grid().Count(p => p.color == grid.mainColor));
            grid.gridStep = 1f;
            Game.Run("frames 1");
            Assert.Equal(22, Grid().Count);
            grid.gridStep = 0f;
            Game.Run("frames 1");
            Assert.Empty(Grid());
        }

        [Fact]
        public void SideEdgesLightTheirOwnLineAndARebuildLeavesOneSet()
        {
            Game.StartLevel1(1920, 1080);
            EtceteraAndroid.cameraImagePath = Jpeg(400, 300);
            Game.Run("click CameraButton", "frames 2");
            VectorLine[] lines = DrawRoomCubeLine.Instance.sspline;
            // Slot 2 is segment C (segmentoSinistro), slot 3 segment D (segmentoDestro).
            RoomCube.Instance.actualWall = RoomCube.Pareti.LatoDestro;
            Game.Run("frames 1");
            Assert.Equal(new[] { lines[3] }, Lines().Where(l => l.color == Color.yellow));
            RoomCube.Instance.actualWall = RoomCube.Pareti.LatoSinistro;
            Game.Run("frames 1");
            Assert.Equal(new[] { lines[2] }, Lines().Where(l => l.color == Color.yellow));

            // After a rebuild there are 13 live lines with 12 active, so one set of lines is
            // shown, not a second set added.
            DrawRoomCubeLine.Instance.Recalculate();
            Game.Run("frames 2");
            Assert.Equal(13, VectorLine.liveLines.Count);
            Assert.Equal(12, Lines().Count);
        }

        [Fact]
        public void WholeFeetConvertAndOneFieldEditKeepsTheOtherInTheNewUnit()
        {
            // 2.44 m is 8.005 ft, which gives 8 ft 0 in.
            PhotoRoom("2", "44");
            Game.Run("click UnitToggle");
            Assert.Equal(new[] { "8", "0" }, new[] { "MetresField", "CentimetresField" }.Select(n => Game.Find<InputField>(n).text));
            // 8 ft 1 in is 97 in × 0.0254 = 2.464 m.
            Game.Run("type CentimetresField 1");
            Assert.Equal("8'1''", Game.Text("HeightLabel"));
            Assert.Equal(2.464f, GUIManager.Instance.heightInM, 3);
            // The metres field is kept in the new unit, so typing 50 cm gives 2.5 m.
            Game.Run("click UnitToggle", "type CentimetresField 50");
            Assert.Equal("2.5 m", Game.Text("HeightLabel"));
        }
    }
}
