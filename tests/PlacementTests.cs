/*
 * Tests how furniture pieces are placed and dressed in the room, and how the room box behaves, by
 * driving the host with Game.Run command scripts and then inspecting the resulting
 * SelectableObject pieces. Each test starts level 1 with Game.StartLevel1 before anything else.
 * The small helpers find pieces by the name of their rotable transform, read a named part's shared
 * material, and compare vectors within a tolerance. Place loads an asset bundle through
 * CameraSetup's LoadAssets coroutine and returns the one piece that it added.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using RoomHost;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlacementTests
    {
        /// <summary>
        /// Each array is a command script from Game.Variant and is passed whole to Game.Run to add
        /// that variant to the scene.
        /// </summary>
        static readonly string[] Linea = Game.Variant("casa", "sofas", "linea", "L01"), Piuma = Game.Variant("studio", "chairs", "piuma", "P01");

        static SelectableObject[] Pieces() { return Object.FindObjectsOfType<SelectableObject>(); }
        /// <summary>
        /// Single throws when no piece matches or when several do, so a model placed twice or not
        /// at all fails the test here.
        /// </summary>
        static SelectableObject Piece(string model) { return Pieces().Single(p => p.rotableTransform.name.StartsWith(model)); }
        /// <summary>
        /// Find returns null for an unknown child name, so a misspelt part name fails with a
        /// NullReferenceException rather than a false assertion.
        /// </summary>
        static Material Part(SelectableObject p, string name) { return p.rotableTransform.Find(name).GetComponent<Renderer>().sharedMaterial; }
        /// <summary>
        /// A distance under 1e-3 counts as equal; the message prints both vectors so a failure
        /// shows how far off the position was.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

        /// <summary>
        /// Loads the bundle at path with the given version data and returns the single piece that
        /// was not in the scene beforehand.
        /// </summary>
        static SelectableObject Place(string path, GammaVersione gv)
        {
            // The snapshot has to be taken before the coroutine starts, or the new piece could
            // already be in it and Except would return nothing.
            var before = Pieces();
            CameraSetup.Instance.StartCoroutine(CameraSetup.Instance.LoadAssets(path, gv));
            // The two-second wait lets the coroutine finish; Single then fails if the load
            // produced no piece or more than one.
            Game.Run("wait 2");
            return Pieces().Except(before).Single();
        }

        [Fact]
        public void TwoVariantsComeInOnTheDemoRoomFloorWithTheirMaterialsAndRows()
        {
            Game.StartLevel1();
            Game.Run(Linea);
            Game.Run(Piuma);

            // After two placements the room exists, and the floor/wall, template and photo headers
            // are all hidden.
            Assert.True(RoomCube.Instance.isRoomCreated);
            Assert.False(Game.Active("FloorWallHeader") || Game.Active("TemplateHeader") || Game.Active("PhotoHeader"));
            SelectableObject linea = Piece("linea_l01"), piuma = Piece("piuma_p01");
            // Both pieces come in at the same spot: x 0, the height of the room's bottom sphere,
            // and z -2.5.
            foreach (SelectableObject p in new[] { linea, piuma })
                Near(new Vector3(0, RoomCube.Instance.bottomSphere.transform.position.y, -2.5f), p.transform.position);
            Assert.Equal("cotone_blu_diffuse", Part(linea, "seat 1").mainTexture.name);
            Assert.Equal("cotone_blu_diffuse", Part(linea, "seat 2").mainTexture.name);
            // The expected colour is read straight from the burt bundle file under
            // persistentDataPath/materials, so the piece must carry that bundle's burt_cuoio
            // material.
            var burt = AssetBundle.LoadFromMemory(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "materials", "burt.valnomex")));
            Assert.Equal(((Material)burt.LoadAsset("burt_cuoio", typeof(Material))).color, Part(linea, "back_part 1").color);
            Assert.Equal("cotone_rosso_diffuse", Part(piuma, "seat 1").mainTexture.name);
            // The feet of both variants share the colour of CoveringManagement's "feet" custom
            // material.
            Color feet = CoveringManagement.Instance.customMaterials["feet"].color;
            Assert.Equal(feet, Part(linea, "feet").color);
            Assert.Equal(feet, Part(piuma, "feet").color);
            Assert.Equal(CameraSetup.Instance.stitchingMaterial.shader, Part(linea, "stitch").shader);
            Assert.Equal("L01", Game.Text("ROW_L01/SceneRowName"));
            Assert.Equal("Piuma P01 dining chair", Game.Text("ROW_P01/SceneRowDetail"));
            // Each placement opens one progress dialog and hides it once, so two placements log
            // two of each.
            Assert.Equal(2, Game.Log.Count(l => l.StartsWith("Progress dialog:")));
            Assert.Equal(2, Game.Log.Count(l => l == "Progress dialog hidden"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void PlacementTakesTheSavedPoseThenTheTemplateThenTheDefault()
        {
            Game.StartLevel1();
            // Opens the templates list and picks the first template row, so the next placement
            // follows that template.
            Game.Run("click TemplatesButton", "wait 1", "click TemplateRow(Clone)", "wait 2");
            Game.Run(Linea);
            SelectableObject byTemplate = Piece("linea_l01");
            Near(new Vector3(0.5f, 0, -2), byTemplate.transform.position);

            // The piece's own version data is reused, and the saved position and rotation arrays
            // set on it take precedence over the template.
            GammaVersione gv = byTemplate.furniture.myVersione;
            gv.assetPosition = new[] { 1f, 0.2f, -3f };
            gv.assetRotation = new[] { 0f, 90f, 0f };
            SelectableObject byFile = Place(byTemplate.assetPath, gv);
            Near(new Vector3(1, 0.2f, -3), byFile.transform.position);
            Assert.Equal(90f, byFile.rotableTransform.eulerAngles.y, 2);

            // With no saved position and fromTemplate off, neither of the first two rules applies,
            // so the default placement is used.
            gv.assetPosition = null;
            RoomCube.Instance.fromTemplate = false;
            SelectableObject byDefault = Place(byTemplate.assetPath, gv);
            Vector3 floor = RoomCube.Instance.bottomSphere.transform.position;
            // Default z is halfway between the camera and the floor centre, pushed toward the
            // camera by the piece's depth; e.g. floor z -4 and camera z 0 give (0 - -4) / 2 + -4 +
            // 0.9 = -1.1.
            float z = (Camera.main.transform.position.z - floor.z) / 2f + floor.z + byDefault.getDeepSize;
            Near(new Vector3(floor.x, floor.y, z), byDefault.transform.position);
            Assert.Equal(0.9f, byDefault.getDeepSize, 3);
            // One scene-list row per placed piece: template, saved pose and default make three.
            Assert.Equal(3, Game.Find<UI_Selection>("SceneList").GetComponentsInChildren<UI_ContentItemSelectable>().Length);
        }

        /// <summary>
        /// Writes a zip at path holding a prefab entry, with one part per line as a name followed
        /// by two space-separated triples, and a material entry whose name starts with the
        /// occlusion prefix. The folder is created first because ZipFile.Open in Create mode does
        /// not create missing directories.
        /// </summary>
        static void Bundle(string path, string occlusion)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var e in new Dictionary<string, string>
                {
                    { "m/test_t1.prefab", "Seat 1;0 0.2 0;1 0.4 1;\nseat 2;1 0.2 0;1 0.4 1;\nFEET x;0 0.05 0;2 0.1 1;\nstitch;0 0.4 0.5;2 0.01 0.01;" },
                    { "m/" + occlusion + "test_t1.mat", "shader Standard\n_UVSec 1" },
                })
                    using (var w = zip.CreateEntry(e.Key).Open()) w.Write(Encoding.UTF8.GetBytes(e.Value));
        }

        [Fact]
        public void PartsMatchOnTheirFirstWordAndTheOcclusionMaterialIsFoundInEitherCase()
        {
            Game.StartLevel1();
            // A covering block whose mesh list holds only "seat", with cotone_blu as its default
            // material.
            var part = new GammaBloccoRivestimenti { default_mat_category = "cotone", default_mat_name = "cotone_blu" };
            part.allBlockMesh.Add("seat");
            var gv = new GammaVersione { _name = "T1", assetName = "test_t1" };
            gv.partiDaRivestire.Add(part);
            // Runs once with each casing of the occlusion prefix, each bundle in its own folder so
            // the second run does not read the first one's files.
            foreach (string occlusion in new[] { "_Material_occlusion_", "_material_occlusion_" })
            {
                Bundle(Path.Combine(Application.persistentDataPath, occlusion, "t1.bundle"), occlusion);
                SelectableObject p = Place(occlusion + "/t1.bundle", gv);
                // The null-conditional keeps a missing texture as a failed comparison with null
                // instead of an exception. Lower-case "seat 2" gets the default covering, while
                // capitalised "Seat 1" gets none, and "FEET x" still takes the feet colour.
                Assert.Equal("cotone_blu_diffuse", Part(p, "seat 2").mainTexture?.name);
                Assert.Null(Part(p, "Seat 1").mainTexture);
                Assert.Equal(CoveringManagement.Instance.customMaterials["feet"].color, Part(p, "FEET x").color);
                Assert.Equal(CameraSetup.Instance.stitchingMaterial.shader, Part(p, "stitch").shader);
            }
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void LimitsKeepThePieceInsideTheBox()
        {
            Game.StartLevel1();
            Game.Run(Linea);
            SelectableObject p = Piece("linea_l01");
            // The piece is turned a quarter turn and UpdateEdges is called before any limit is
            // read, so the limits must reflect the rotated extents.
            p.rotableTransform.Rotate(0, 90, 0);
            p.UpdateEdges();
            // For each side: the axis to check (0 x, 1 y, 2 z), the coordinate of that box face,
            // and whether the piece's minimum or maximum bound should touch it.
            foreach (var (side, axis, face, low) in new[] { (SideNames.LatoSX, 0, -2.5f, true), (SideNames.LatoDX, 0, 2.5f, false), (SideNames.Pavimento, 1, 0f, true),
                                                             (SideNames.Soffitto, 1, 3f, false), (SideNames.Frontale, 2, -4f, true), (SideNames.Dietro, 2, 0.5f, false) })
            {
                p.transform.position = p.XYZLimit(side);
                // The bounds start from a real part rather than a default Bounds, which would sit
                // at the origin and stretch the box to include it.
                Bounds b = p.rotableTransform.Find("back_part 1").GetComponent<Renderer>().bounds;
                // The shadow renderer is left out, so only the visible parts must fit inside the
                // box.
                foreach (MeshRenderer r in p.rotableTransform.GetComponentsInChildren<MeshRenderer>()) if (r.name != "shadow") b.Encapsulate(r.bounds);
                Assert.Equal(face, low ? b.min[axis] : b.max[axis], 3);
            }
        }

        [Fact]
        public void InAnOrbitTemplateASecondPieceReplacesTheFirstOnOk()
        {
            Game.StartLevel1();
            // This template row sets up an orbit room, where only one piece can stay in the scene.
            Game.Run("click TemplatesButton", "wait 1", "click TemplateRow(Clone)[2]", "wait 2");
            Game.Run(Linea);
            Game.Run(Piuma);
            // Adding a second piece asks whether to remove the first one, and until the answer
            // only one piece exists.
            Assert.Equal("Do you want to remove L01 - Linea L01 two-seat sofa from scene?", Game.Text("DialogMessage"));
            Assert.Single(Pieces());
            // After OK only the Piuma piece remains, with a single scene-list row for it.
            Game.Run("click DialogOK", "wait 3");
            Assert.Equal("piuma_p01(Clone)", Pieces().Single().rotableTransform.name);
            Assert.Single(Game.Find<UI_Selection>("SceneList").GetComponentsInChildren<UI_ContentItemSelectable>());
            Assert.True(Game.Active("ROW_P01"));
        }

        [Fact]
        public void BoxCornersFollowItsValuesAndPose()
        {
            Game.StartLevel1();
            RoomCube c = RoomCube.Instance;
            // Left -1, right 2, floor 0, ceiling 3 and back -4, then the box is moved to x 10 and
            // turned 90 degrees about y.
            c.pareteSinistra = -1; c.pareteDestra = 2; c.altezzaPavimento = 0; c.altezzaSoffitto = 3; c.distanzaFondo = -4;
            c.cubeMesh.transform.position = new Vector3(10, 0, 0);
            c.cubeMesh.transform.eulerAngles = new Vector3(0, 90, 0);
            List<Vector3> p = c.DrawList(new[] { 0, 1, 2, 4, 7 });
            // Corner 0 is local (-1, 0, -4); a 90-degree turn about y maps (x, y, z) to (z, y,
            // -x), giving (-4, 0, 1), plus (10, 0, 0) gives (6, 0, 1). Corners 4 and 7 lie at
            // local z 0.5, which is why their world x is 10.5.
            Vector3[] expected = { new Vector3(6, 0, 1), new Vector3(6, 0, -2), new Vector3(6, 3, 1), new Vector3(10.5f, 0, 1), new Vector3(10.5f, 3, -2) };
            for (int i = 0; i < expected.Length; i++) Near(expected[i], p[i]);
            // The spheres move after a frame has run; each sits at the centre of its face: x (6 +
            // 10.5) / 2 = 8.25, z (1 + -2) / 2 = -0.5.
            Game.Run("frames 1");
            Near(new Vector3(8.25f, 0, -0.5f), c.bottomSphere.transform.position);
            Near(new Vector3(8.25f, 3, -0.5f), c.topSphere.transform.position);
        }

        [Fact]
        public void RoomEntryPointsDoTheirJobsThroughTheirCallers()
        {
            Settings s = Game.StartLevel1();
            string photo = Path.Combine(s.DataPath, "room.jpg");
            // A blank 64x48 JPG stands for the photo, and EtceteraAndroid is pointed at it, so
            // CameraButton picks it up.
            File.WriteAllBytes(photo, Kit.Blank("room", 64, 48, Color.gray).EncodeToJPG());
            EtceteraAndroid.cameraImagePath = photo;
            // Lines that were already live are counted and skipped, so only the lines created by
            // the photo room are checked.
            int before = Vectrosity.VectorLine.liveLines.Count;
            Game.Run("click CameraButton", "frames 2");
            var lines = Vectrosity.VectorLine.liveLines.Skip(before).ToList();
            // The photo room adds 13 lines: of the first 12, four are yellow, and the last starts
            // out hidden.
            Assert.Equal(13, lines.Count);
            Assert.Equal(4, lines.Take(12).Count(l => l.color == Color.yellow));
            Assert.False(lines[12].active);
            Vector2 bottom = Camera.main.WorldToScreenPoint(RoomCube.Instance.bottomSphere.transform.position);
            // The control at positionRotation[3] is anchored at the bottom sphere's screen point,
            // moved down by the screen height.
            Assert.Equal(new Vector2(bottom.x, bottom.y - Screen.height), ObjectModify.Instance.positionRotation[3].anchoredPosition);
            Game.Run("click PerspectiveButton", "frames 1");
            // Perspective shows the last line in yellow, running from (0, 0, -4) to (0, 3, -4)
            // through its first and third points.
            Assert.True(lines[12].active && lines[12].color == Color.yellow);
            Near(new Vector3(0, 0, -4), lines[12].points3[0]);
            Near(new Vector3(0, 3, -4), lines[12].points3[2]);

            RoomCube first = RoomCube.Instance;
            // Going home with OK leaves a new RoomCube instance behind, so the template branch is
            // checked against a fresh room.
            Game.Run("click HomeButton", "click ModalOK", "wait 1");
            Assert.NotSame(first, RoomCube.Instance);
            Assert.True(Game.Active("MainMenu"));
            Assert.False(Game.Active("StepRoom"));

            Game.Run("click TemplatesButton", "wait 1", "click TemplateRow(Clone)", "wait 1");
            RoomCube c = RoomCube.Instance;
            // The first template sets ceiling 2.8, floor 0, left -3, right 3 and back -5, and
            // turns the camera to (10, 180, 0).
            Assert.Equal(new[] { 2.8f, 0f, -3f, 3f, -5f }, new[] { c.altezzaSoffitto, c.altezzaPavimento, c.pareteSinistra, c.pareteDestra, c.distanzaFondo });
            Near(new Vector3(10, 180, 0), Camera.main.transform.eulerAngles);

            var info = new UI_SceneManager.RoomInformation
            {
                altezzaSoffitto = 2.5f, pareteSinistra = -2, pareteDestra = 1, distanzaFondo = -3, roomPosition = new[] { 0f, 0f, 1f },
                roomRotation = new float[3], cameraRotation = new[] { 5f, 180f, 0f }, createPosition = new[] { 0f, 0f, -1f }, createRotation = new float[3]
            };
            // Builds a template straight from room data and a blank 8x8 background, without going
            // through the template list.
            CustomizableRoomLogic.Instance.CreateTemplateFromFile(info, Kit.Blank("bg", 8, 8, Color.gray));
            Game.Run("frames 1");
            Assert.Equal(new[] { 2.5f, 0f, -2f, 1f, -3f }, new[] { c.altezzaSoffitto, c.altezzaPavimento, c.pareteSinistra, c.pareteDestra, c.distanzaFondo });
            // The floor centre takes x from (-2 + 1) / 2 = -0.5; for z, the back face is at 1 + -3
            // = -2 and the front face at 1 + 0.5 = 1.5, which gives -0.25.
            Near(new Vector3(-0.5f, 0, -0.25f), c.bottomSphere.transform.position);
            Near(new Vector3(0, 0, -1), c.createPosition);
        }
    }
}
