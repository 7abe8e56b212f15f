/*
 * End-to-end tests of selecting a placed piece and choosing its covering in level 1, driven
 * through the Game harness. Each test starts level 1 from its own copy of the sample library,
 * places catalogue variants or bare cube parts, runs typed input commands in order, and then reads
 * renderers, button colours, UI texts and the captured log. The waits between commands let
 * coroutines and panel animations finish before the assertions read the scene. Part builds loose
 * named renderers so that name-driven material and label rules can be checked without a catalogue
 * piece.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CoveringTests
    {
        /// <summary>
        /// Expected colour of the grey linen material in the sample library. It is compared with ==
        /// rather than Assert.Equal because Unity's Color == accepts tiny float differences.
        /// </summary>
        static readonly Color Grigio = new Color(0.55f, 0.55f, 0.53f, 1f);

        /// <summary>
        /// Creates a standalone cube primitive with the given name and returns its renderer. The
        /// stitching, shadow and covering-label rules checked below act on that name.
        /// </summary>
        static MeshRenderer Part(string name)
        {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.name = name;
            return go.GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// Reads the first Text under each row in list order, so an assertion checks both the
        /// labels and their order.
        /// </summary>
        static string[] Texts(IEnumerable<GameObject> rows)
        {
            return rows.Select(r => r.GetComponentInChildren<Text>().text).ToArray();
        }

        [Fact]
        public void TapSelectsAPieceAndDoubleTapOpensItsInfoBar()
        {
            Game.StartLevel1();
            // Two pieces are placed so that selecting one can be checked against the other staying
            // plain.
            Game.Place("studio", "chairs", "piuma", "P01");
            Game.Place("casa", "sofas", "linea", "L01");

            // One tap selects the linea piece: its seat gets an emission material and its list row
            // takes the selected colour. The piuma piece and its row stay plain, and the info
            // button appears.
            Game.Run("tap @linea_l01(Clone)", "wait 0.5");
            Assert.StartsWith("_Emission", Game.Find<MeshRenderer>("linea_l01(Clone)/seat 1").material.name);
            Assert.DoesNotContain("_Emission", Game.Find<MeshRenderer>("piuma_p01(Clone)/seat 1").material.name);
            Assert.Equal(GUIManager.selectedCOLOR, Game.Find<Button>("ROW_L01").colors.normalColor);
            Assert.Equal(Color.white, Game.Find<Button>("ROW_P01").colors.normalColor);
            Assert.True(Game.Active("InfoButton"));

            // A double tap opens the side info bar. The link button's URL shows up in Game.Log
            // because the host logs OpenURL calls.
            Game.Run("doubletap @linea_l01(Clone)", "wait 0.5", "click LinkButton");
            Assert.Equal("L01", Game.Text("SideName"));
            Assert.Equal(100, Game.Find<RawImage>("SideThumb").texture.width);
            // Covering labels are derived from the piece's part names, and the trailing space is
            // part of each label.
            Assert.Equal(new[] { "SEAT ", "BACK COVERING " }, InfoBar.Instance.allCoveringButton.Select(b => b.coveringName.text));
            Assert.Contains("OpenURL: http://www.catalog.example/?sceltalingua=IT", Game.Log);

            // Tapping an empty spot of the screen closes the side bar, hides the info button and
            // clears the selection.
            Game.Run("tap 100 150", "wait 1");
            Assert.False(Game.Active("SideBar"));
            Assert.False(Game.Active("InfoButton"));
            Assert.Null(ObjectModify.Instance.selected);
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ChoosingAThumbnailCoversThePart()
        {
            Game.StartLevel1();
            Game.Place("casa", "sofas", "linea", "L01");
            // Opening the first covering row loads the fabric library with its categories and the
            // first category's thumbnails, and fires the floorWall "start" trigger.
            Game.Run("doubletap @linea_l01(Clone)", "wait 1", "click CoveringRow(Clone)", "wait 1");
            CoveringManagement cm = CoveringManagement.Instance;
            Assert.Equal("TESSUTI", Game.Text("MaterialLibraryName"));
            Assert.Equal(new[] { "COTONE", "LINO" }, Texts(cm.materialCategoryList));
            Assert.Equal(new[] { "BLU", "ROSSO", "VERDE" }, Texts(cm.materialThumbList));
            Assert.True(GUIManager.Instance.floorWall.GetTriggerState("start"));

            // Picking another category replaces the thumbnail list with that category's materials.
            Game.Run("click MAT_LINO", "wait 1");
            Assert.Equal(new[] { "GRIGIO", "SABBIA" }, Texts(cm.materialThumbList));
            // The first thumbnail (GRIGIO) is applied to every seat part, setting both colour and
            // diffuse texture.
            Game.Run("click ThumbRow(Clone)", "wait 1");
            foreach (string part in new[] { "seat 1", "seat 2" })
            {
                Material m = Game.Find<MeshRenderer>(part).material;
                Assert.True(m.color == Grigio);
                Assert.Equal("lino_grigio_diffuse", m.mainTexture.name);
            }
            // The covering stores its choice as "category material", e.g. "lino lino_grigio".
            Assert.Equal("lino lino_grigio", InfoBar.Instance.allCoveringButton[0].myCoveringOBJ.material_name);
            Assert.Equal("GRIGIO", Game.Text("ColourTabText"));

            // Tapping away closes the side bar, fires "out", and leaves no covering button in its
            // selected colour.
            Game.Run("tap 300 600", "wait 1");
            Assert.False(Game.Active("SideBar"));
            Assert.True(GUIManager.Instance.floorWall.GetTriggerState("out"));
            Assert.All(InfoBar.Instance.allCoveringButton, b => Assert.NotEqual(b.selectedColor, b.myButton.colors.normalColor));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void ApplyNewMaterialFindsTheMaterialByNameOrTheDefault()
        {
            Game.StartLevel1();
            CoveringManagement cm = CoveringManagement.Instance;
            ObjectModify om = ObjectModify.Instance;
            MeshRenderer[] seat = { Part("seat") };
            // Loads the lino bundle so that its materials can be found by name. The five frames
            // let the coroutine finish.
            cm.StartCoroutine(cm.LoadThumbForMaterial("lino"));
            Game.Run("frames 5");

            // The loaded bundle's material comes first, then Materials/<name>; "null" is the first default.
            om.ApplyNewMaterial(null, seat, "LINO_GRIGIO");
            Assert.True(seat[0].material.color == Grigio);
            // After an unknown name, the seat still reads grey.
            om.ApplyNewMaterial(null, seat, "unknown_name");
            Assert.True(seat[0].material.color == Grigio);
            om.ApplyNewMaterial(null, seat, "null");
            Assert.True(seat[0].material.color == ((Material)Resources.Load("Materials/default_white")).color);
            // The cotone bundle was not loaded in this test, so cotone_blu ends white even after
            // lino_grigio.
            om.ApplyNewMaterial(null, seat, "lino_grigio");
            om.ApplyNewMaterial(null, seat, "cotone_blu");
            Assert.True(seat[0].material.color == Color.white);
            // An explicit material takes precedence over the name.
            om.ApplyNewMaterial(new Material(Shader.Find("Standard")) { color = Color.red }, seat, "custom");
            Assert.True(seat[0].material.color == Color.red);
        }

        [Fact]
        public void AStitchingMaterialStartsFromTheStitchingBaseAndABareShadowIsHidden()
        {
            Game.StartLevel1();
            // The names matter here: "stitch" selects the stitching path and "SHADOW" is the
            // renderer that gets hidden.
            MeshRenderer stitch = Part("stitch"), seat = Part("seat"), shadow = Part("SHADOW");
            Material thread = new Material(Shader.Find("Standard")) { color = Color.black };
            // The non-zero _Mode set here must be carried over onto the stitching material.
            thread.SetFloat("_Mode", 2);

            // The stitch part gets the Transparent/Stitching shader with the thread's colour and
            // mode, while the bare SHADOW renderer is disabled.
            ObjectModify.Instance.ApplyNewMaterial(thread, new[] { stitch, shadow }, "custom");
            Assert.Equal("Transparent/Stitching", stitch.material.shader.name);
            Assert.Equal(Color.black, stitch.material.color);
            Assert.Equal(2, stitch.material.GetFloat("_Mode"));
            Assert.False(shadow.enabled);

            // With _Mode back at 0, an ordinary part keeps the Standard shader and only takes the
            // colour.
            thread.SetFloat("_Mode", 0);
            ObjectModify.Instance.ApplyNewMaterial(thread, new[] { seat }, "custom");
            Assert.Equal("Standard", seat.material.shader.name);
            Assert.Equal(Color.black, seat.material.color);
        }

        [Fact]
        public void TheCoveringListShowsOnlyTheCategoriesAndMaterialsThePartMayUse()
        {
            Game.StartLevel1();
            CoveringManagement cm = CoveringManagement.Instance;
            // Maps each category to the material names a part may use.
            var usable = new Dictionary<string, List<string>> { { "cotone", new List<string> { "cotone_verde", "cotone_blu" } } };
            var parts = new List<MeshRenderer> { Part("seat") };

            // With the flag false, every category in the map is listed. Thumbnails come out
            // sorted: BLU comes before VERDE although the list holds verde first.
            cm.CreateCoveringList("none", string.Empty, false, null, parts, usable);
            Game.Run("frames 10");
            Assert.Equal(new[] { "COTONE" }, Texts(cm.materialCategoryList));
            Assert.Equal(new[] { "BLU", "VERDE" }, Texts(cm.materialThumbList));

            usable.Add("lino", new List<string> { "lino_sabbia" });
            // With the flag true, only categories that are both named in the array and present in
            // the map are kept. "burt" is missing from the map and cotone is not named, so only
            // LINO remains.
            cm.CreateCoveringList("none", string.Empty, true, new[] { "lino", "burt" }, parts, usable);
            Game.Run("frames 10");
            Assert.Equal(new[] { "LINO" }, Texts(cm.materialCategoryList));
            Assert.Equal(new[] { "SABBIA" }, Texts(cm.materialThumbList));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void CoveringLabelsComeFromThePartNames()
        {
            Game.StartLevel1();
            // The part names mix underscores, spaces and digits. Their labels come out as "SEAT
            // COVERING ", "BACK COVERING " and "CUSHION ".
            var coverings = new[] { "seat_part_2", "back_part 1", "cushion" }
                .Select(n => new CoveringOBJ { allRenderer = new List<MeshRenderer> { Part(n) } }).ToList();

            InfoBar.Instance.CreateCoveringList(coverings);
            Assert.Equal(new[] { "SEAT COVERING ", "BACK COVERING ", "CUSHION " }, InfoBar.Instance.allCoveringButton.Select(b => b.coveringName.text));
            // Each button keeps a reference to its own CoveringOBJ, not a copy.
            Assert.Same(coverings[2], InfoBar.Instance.allCoveringButton[2].myCoveringOBJ);

            // Underscores become spaces and the label is upper-cased.
            GUIManager.Instance.SetLabelMat("lino_grigio");
            Assert.Equal("LINO GRIGIO", Game.Text("ColourTabText"));
        }
    }
}
