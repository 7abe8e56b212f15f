/*
 * Tests saving scenes to folders, listing them, reopening them in a fresh level, deleting them,
 * and the Home and Picture confirmations. Saves live under the data folder's SAVE directory, one
 * folder per scene named after the scene, a '#' and a timestamp, holding image.jpg and
 * descriptor.txt. PhotoRoom builds a photo room, Save goes through the save dialog, and Reopen
 * restarts the host on the same settings and opens the first saved row, so a test saves in one run
 * and checks the result in the next. MakeSave writes a bare folder so listing and deleting can be
 * tested without a real save.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using RoomHost;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SceneTests
    {
        static readonly string[] AddL01 = Game.Variant("casa", "sofas", "linea", "L01");

        static string Saves(Settings s) { return Path.Combine(s.DataPath, "SAVE"); }

        /// <summary>Level 1 with a photo room of 2 m 70 cm.</summary>
        static Settings PhotoRoom()
        {
            Settings s = Game.StartLevel1();
            string photo = Path.Combine(s.AppPath, "photo.jpg");
            File.WriteAllBytes(photo, Kit.Blank("photo", 400, 300, Color.red).EncodeToJPG());
            EtceteraAndroid.cameraImagePath = photo;
            // Takes the photo, rotates, enters a height of 2 m and 70 cm, and confirms it before
            // the room is used.
            Game.Run("click CameraButton", "wait 1", "click RotateButton", "click HeightOpenButton", "type MetresField 2", "type CentimetresField 70", "click HeightSetButton", "click DoneButton", "wait 0.5");
            return s;
        }

        static void Save(string name)
        {
            // The four-second wait gives the save time to write its folder before the test reads
            // it.
            Game.Run("click SaveSceneButton", "type SceneNameField " + name, "click SaveConfirmButton", "wait 4");
        }

        static void MakeSave(Settings s, string folder)
        {
            // The folder gets only an image.jpg, with no descriptor, which is enough for it to
            // appear as a row in the open list.
            string dir = Path.Combine(Saves(s), folder);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "image.jpg"), Kit.Blank("t", 8, 6, Color.blue).EncodeToJPG());
        }

        static SelectableObject Piece(string asset)
        {
            return Pieces(asset).Single();
        }

        static SelectableObject[] Pieces(string asset)
        {
            // Contains matches substrings, so "linea" catches every Linea model; the demo part of
            // the save test has only one piece, so Piece("linea") still finds exactly one.
            return Object.FindObjectsOfType<SelectableObject>().Where(o => o.assetPath.Contains(asset)).ToArray();
        }

        static void Reopen(Settings s)
        {
            // Restarting with the same settings reuses the same data folder, so the saves written
            // before are the ones that get listed.
            Game.Start(s);
            Assert.True(Game.RunUntilLevel(1));
            Game.Run("wait 1", "click OpenSavedButton", "click OpenRow(Clone)", "wait 4");
            Assert.False(Game.Active("OpenScreen"));
        }

        [Fact]
        public void SavedRoomsComeBackInAFreshLevel()
        {
            // A photo room with a custom-layout piece, whose stitch part has a one-word material
            // group, and two pieces of one variant: one re-covered, one moved.
            Settings s = PhotoRoom();
            Game.Run(AddL01);
            Game.Place("casa", "sofas", "linea", "L02");
            Game.Run(AddL01);
            Game.Run("click ROW_L01", "click InfoButton", "wait 0.5", "click CoveringRow(Clone)", "wait 1", "click MAT_LINO", "wait 1", "click ThumbRow(Clone)", "wait 1", "tap 300 450");
            // The re-covering changes one L01 piece; the other keeps "none" on its first part and
            // is the one moved and turned.
            SelectableObject moved = Pieces("linea_l01").Single(p => p.furniture.coveringParts.allAvailablePart[0].material_name == "none");
            moved.transform.position = new Vector3(1, 0, -2);
            moved.rotableTransform.eulerAngles = new Vector3(0, 30, 0);
            // The stitch colour is recorded before saving so the reopened piece can be compared
            // with it.
            Color stitch = Piece("linea_l02").furniture.coveringParts.allAvailablePart[1].allRenderer[0].material.color;
            Save("Kitchen");

            string folder = Directory.GetDirectories(Saves(s)).Single();
            // The folder name is the scene name, '#', then the date and time joined by
            // underscores.
            Assert.Matches(@"[/\\]Kitchen#\d{4}_\d\d_\d\d \d\d_\d\d_\d\d$", folder);
            Assert.True(File.Exists(Path.Combine(folder, "image.jpg")));
            Assert.Contains("\"scene_ID\":\"Kitchen\"", File.ReadAllText(Path.Combine(folder, "descriptor.txt")));

            Reopen(s);
            // The 400x300 photo comes back as a 300x225 background, the same 4:3 shape, since 300
            // * 0.75 = 225.
            Assert.Equal((300, 225), (CameraSetup.Instance.backGround43.texture.width, CameraSetup.Instance.backGround43.texture.height));
            Assert.Equal(180f, RoomCube.Instance.cubeMesh.transform.eulerAngles.y, 2);
            Assert.Equal(0.9f, CameraSetup.Instance.heightBasedOnScreen, 3);
            Assert.Equal("2.7 m", GUIManager.Instance.hLabel.text);
            Assert.Equal(3, Object.FindObjectsOfType<SelectableObject>().Length);
            // Unity's Vector3 == compares approximately, so a position that went through a save
            // and a load can still match exactly (1, 0, -2).
            Assert.Contains(Pieces("linea_l01"), p => p.transform.position == new Vector3(1, 0, -2) && Mathf.Abs(p.rotableTransform.eulerAngles.y - 30) < 0.01f);
            // Exactly one L01 piece must carry lino_grigio as its default, and each of its
            // renderers must show the lino_grigio texture.
            CoveringOBJ part = Pieces("linea_l01").Select(p => p.furniture.coveringParts.allAvailablePart[0]).Single(c => c.default_mat_name == "lino_grigio");
            Assert.All(part.allRenderer, r => Assert.Equal("lino_grigio_diffuse", r.material.mainTexture.name));
            CoveringOBJ stitching = Piece("linea_l02").furniture.coveringParts.allAvailablePart[1];
            Assert.Equal(("stitching", "stitching_bianco", stitch), (stitching.default_mat_category, stitching.default_mat_name, stitching.allRenderer[0].material.color));
            Assert.Empty(Game.Errors());

            // A demo room (a piece placed from the main page, no picture) keeps its pieces' scale.
            s = Game.StartLevel1();
            Game.Run(AddL01);
            Vector3 scale = Piece("linea").transform.localScale;
            Save("Demo");
            Reopen(s);
            Assert.Equal(scale, Piece("linea").transform.localScale);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void VectorArraysShortOrNullReadAsZero()
        {
            float[] v = UI_SceneManager.Vector3ToFloat(new Vector3(1, 2, 3));
            Assert.Equal(new[] { 1f, 2f, 3f }, v);
            Assert.Equal(new Vector3(1, 2, 3), UI_SceneManager.FloatToVector(v));
            // A null array, or one shorter than three values, reads as a zero vector.
            Assert.Equal(Vector3.zero, UI_SceneManager.FloatToVector(null));
            Assert.Equal(Vector3.zero, UI_SceneManager.FloatToVector(new[] { 1f, 2f }));
            // Index 1 holds the y Euler angle, so a 90-degree turn about y reads back as 90.
            Assert.Equal(90f, UI_SceneManager.QuaternionToFloat(Quaternion.Euler(0, 90, 0))[1], 3);
        }

        [Fact]
        public void SaveFolderNamesListAsNameAndTime()
        {
            Settings s = Game.StartLevel1();
            MakeSave(s, "Kitchen#2020_01_02 10_11_12");
            MakeSave(s, "Plain");
            Game.Run("click OpenSavedButton");
            // Rows are ordered by key so the order of the assertions does not depend on how the
            // folders were listed.
            var rows = Object.FindObjectsOfType<UI_ContentItemBehaviour>().Where(r => r.name == "OpenRow(Clone)").OrderBy(r => r.key).ToArray();
            Assert.Equal(new[] { "KITCHEN", "PLAIN" }, rows.Select(r => r.content_text.text));
            // The part after '#' becomes the detail text with underscores turned into dashes; a
            // folder with no '#' gets an empty detail.
            Assert.Equal(new[] { "2020-01-02 10-11-12", "" }, rows.Select(r => r.content_detail.text));
            Commands.Click(rows[0].transform.Find("OpenDeleteButton").gameObject);
            // The delete prompt shows the same timestamp with colons in place of underscores.
            Assert.Contains("Kitchen [2020:01:02 10:11:12]?", Game.Text("DialogMessage"));
        }

        [Fact]
        public void DialogsAnswerOverwriteAndDelete()
        {
            Settings s = PhotoRoom();
            MakeSave(s, "Kitchen#2020_01_02 10_11_12");
            Save("Other");
            Assert.False(Game.Active("DialogWindow"));
            // Saving under a name that already exists raises an ALERT dialog, while a new name
            // such as "Other" does not.
            Save("Kitchen");
            Assert.Equal("ALERT", Game.Text("DialogTitle"));
            // Cancel still hides the progress dialog, and no new folder is written, so there are
            // still two.
            Game.Run("click DialogCancel", "wait 4");
            Assert.Equal("Progress dialog hidden", Game.Log.Last(l => l.StartsWith("Progress dialog")));
            Assert.Equal(2, Directory.GetDirectories(Saves(s)).Length);
            Save("Kitchen");
            Game.Run("click DialogOK", "wait 4");
            // OK writes a new timestamped Kitchen folder next to the old one, giving two Kitchen
            // folders and three in all.
            Assert.Equal(2, Directory.GetDirectories(Saves(s), "Kitchen#*").Length);

            Game.Run("click OpenButton");
            Assert.Equal(3, Object.FindObjectsOfType<UI_ContentItemBehaviour>().Count(r => r.name == "OpenRow(Clone)"));
            // Cancelling a delete keeps all three folders.
            Game.Run("click OpenRow(Clone)/OpenDeleteButton", "click DialogCancel", "wait 0.5");
            Assert.Equal(3, Directory.GetDirectories(Saves(s)).Length);
            // Each confirmed delete removes one folder and one row; the open screen stays up while
            // rows remain.
            for (int left = 2; left >= 0; left--)
            {
                Assert.True(Game.Active("OpenScreen"));
                Game.Run("click OpenRow(Clone)/OpenDeleteButton", "click DialogOK", "wait 0.5");
                Assert.Equal(left, Directory.GetDirectories(Saves(s)).Length);
                Assert.Equal(left, Object.FindObjectsOfType<UI_ContentItemBehaviour>().Count(r => r.name == "OpenRow(Clone)"));
            }
            // Deleting the last save closes the open screen.
            Assert.False(Game.Active("OpenScreen"));
        }

        [Fact]
        public void HomeAsksThenGoesBackToTheMainPage()
        {
            Game.StartLevel1();
            Game.Run(AddL01);
            Game.Run("click HomeButton");
            Assert.Equal("Return to the main page? You'll lose the scene made.", Game.Text("ModalDescription"));
            // Cancel keeps the scene as it was: the piece and its row are still there.
            Game.Run("click ModalCancel", "wait 0.5");
            Assert.False(Game.Active("Modal"));
            Assert.Single(Object.FindObjectsOfType<SelectableObject>());
            Assert.True(Game.Active("ROW_L01"));
            // orbitRoom is set here only to check that going home with OK resets it to false.
            CustomizableRoomLogic.orbitRoom = true;
            Game.Run("click HomeButton", "click ModalOK", "wait 1");
            Assert.True(Game.Active("MainMenu"));
            Assert.Empty(Object.FindObjectsOfType<SelectableObject>());
            Assert.False(Game.Active("ROW_L01"));
            Assert.False(CustomizableRoomLogic.orbitRoom);
        }

        [Fact]
        public void PictureAsksThenWritesTheScreen()
        {
            Settings s = Game.StartLevel1(800, 600);
            // Screenshots go to a screenshots folder beside the app path, not inside it.
            string shots = Path.GetFullPath(Path.Combine(s.AppPath, "..", "screenshots"));
            Game.Run("click PictureButton");
            Assert.Equal("SAVE", Game.Text("ModalOKText"));
            Game.Run("click ModalCancel", "wait 0.5");
            // Cancelling the prompt writes nothing, so the folder is not even created.
            Assert.False(Directory.Exists(shots));
            Game.Run("click PictureButton", "click ModalOK", "wait 0.5");
            string shot = Directory.GetFiles(shots).Single();
            // The file name carries the screen size from StartLevel1(800, 600) and a timestamp.
            Assert.Matches(@"screen_800x600_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
            // The 2x2 size is only a starting point, because LoadImage resizes the texture to the
            // decoded PNG.
            var tex = new Texture2D(2, 2);
            Assert.True(tex.LoadImage(File.ReadAllBytes(shot)));
            Assert.Equal((800, 600), (tex.width, tex.height));
        }

        [Fact]
        public void RoomReopensWithItsHeightWhereTheDecimalMarkIsAComma()
        {
            Settings s = PhotoRoom();
            Game.Run(AddL01);
            Save("Kitchen");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under it-IT the decimal mark is a comma; the saved height must still read back as 2
            // m and 70 cm.
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            try { Reopen(s); }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.Equal((2f, 70f), (GUIManager.Instance.hMain, GUIManager.Instance.hSecond));
            Assert.Equal(2.7f, GUIManager.Instance.heightInM, 3);
            Assert.Equal(0.9f, CameraSetup.Instance.heightBasedOnScreen, 3);
            Assert.Single(Object.FindObjectsOfType<SelectableObject>());
        }
    }
}
