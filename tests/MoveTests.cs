/*
 * Tests moving, turning and removing placed pieces in level 1 through typed touch commands. Place
 * adds a linea variant from the catalogue and returns the SelectableObject above its model. Placed
 * also starts level 1 and taps the piece, so it is the selected object before the drag, twist and
 * wall-limit checks run. The removal tests go through the delete button and the confirmation
 * dialog, which must remove only the piece confirmed.
 */
using System.Linq;
using RoomHost;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MoveTests
    {
        /// <summary>
        /// Command target naming the placed model's scene object.
        /// </summary>
        const string Model = "@linea_l01(Clone)";

        /// <summary>Places a linea variant from the catalogue; the piece lands at (0, 0, -2.5).</summary>
        static SelectableObject Place(string version)
        {
            Game.Place("casa", "sofas", "linea", version);
            // The scene name is the version lower-cased, e.g. L01 gives linea_l01(Clone).
            // GetComponentInParent climbs to the SelectableObject that holds the model.
            return Commands.Find("linea_" + version.ToLower() + "(Clone)").GetComponentInParent<SelectableObject>();
        }

        static SelectableObject Placed()
        {
            Game.StartLevel1();
            SelectableObject piece = Place("L01");
            Game.Run("tap " + Model, "wait 0.5");
            Assert.Equal(piece.gameObject, ObjectModify.Instance.selected);
            return piece;
        }

        [Fact]
        public void PieceIsDraggedTwistedAndRemovedThroughLevel1()
        {
            SelectableObject piece = Placed();
            Transform model = piece.rotableTransform;

            // The piece follows the finger while the disable bar and move hint stay hidden. The
            // hint appears only after the piece has rested about a second.
            Game.Run("drag " + Model + " 350 300");
            Vector3 moved = piece.transform.position;
            Assert.True(moved.x > 0.5f && moved.x < 1.5f && moved.z != -2.5f, "the piece follows the finger: " + moved);
            Assert.False(Game.Active("DisableBar"));
            Assert.False(Game.Active("HintMove"));
            Game.Run("wait 1.1");
            Assert.True(Game.Active("HintMove"));

            // A 30° twist leaves the model at 330° about y and does not move the piece.
            Game.Run("twist " + Model + " 20 30");
            Assert.Equal(330f, model.eulerAngles.y, 1);
            Assert.Equal(moved, piece.transform.position);

            // A drag on an empty part of the screen leaves the piece in place, and the hint stays
            // hidden even after ten seconds.
            Game.Run("drag 150 400 300 400", "wait 10");
            Assert.Equal(moved, piece.transform.position);
            Assert.False(Game.Active("HintMove"));
            Game.Run("tap " + Model, "drag " + Model + " 500 300", "wait 1.5");
            Assert.False(Game.Active("HintMove"));

            Game.Run("click DeleteButton");
            Assert.Equal("REMOVE PRODUCT", Game.Text("DialogTitle"));
            Game.Run("click DialogOK", "wait 0.5");
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(piece == null);
            Assert.False(Game.Active("ROW_L01"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void DragStaysInsideTheWallsAndRefusesLongSteps()
        {
            SelectableObject piece = Placed();
            // Room x -2.5..2.5, z -4..0.5; the piece reaches 1 m to each side and 0.45 m back and front.
            var walls = new[] { ("0 300", 1.5f, 0), ("1023 300", -1.5f, 0), ("512 767", 0.05f, 2), ("512 0", -3.55f, 2) };
            foreach (var (to, limit, axis) in walls)
            {
                // The start position is reset so that each drag measures a single wall.
                piece.transform.position = new Vector3(0, 0, -2.5f);
                Game.Run("drag " + Model + " " + to + " 1");
                Assert.Equal(limit, piece.transform.position[axis], 2);
            }

            // A quarter turn leaves 0.45 m toward the side walls once the limits are taken again.
            piece.transform.position = new Vector3(0, 0, -2.5f);
            // After a 90° turn the side reach is 0.45 m, so x stops at 2.5 − 0.45 = 2.05.
            Game.Run("twist " + Model + " 20 90", "drag " + Model + " 0 300 1");
            Assert.Equal(2.05f, piece.transform.position.x, 2);

            // A step longer than maxValidStep leaves the piece where it is; short steps over the same way move it.
            InputLogic.Instance.maxValidStep = 0.5f;
            piece.transform.position = new Vector3(0, 0, -2.5f);
            // The same drag done in 0.01 is one step longer than 0.5 and is refused. Done over 1
            // it is split into short steps that move the piece.
            Game.Run("drag " + Model + " 200 300 0.01");
            Assert.Equal(new Vector3(0, 0, -2.5f), piece.transform.position);
            Game.Run("drag " + Model + " 200 300 1");
            Assert.True(piece.transform.position.x > 1f, "short steps move the piece: " + piece.transform.position);
        }

        [Fact]
        public void RemoveDialogCancelKeepsThePieceAndOkRemovesIt()
        {
            Game.StartLevel1();
            SelectableObject first = Place("L01");
            SelectableObject second = Place("L02");

            // Cancel keeps both pieces and their rows.
            Game.Run("click ROW_L01/DeleteButton", "click DialogCancel", "wait 0.5");
            Assert.True(first != null && second != null);
            Assert.True(Game.Active("ROW_L01") && Game.Active("ROW_L02"));

            Game.Run("click ROW_L01/DeleteButton", "click DialogOK", "wait 0.5");
            Assert.True(first == null && second != null);
            Assert.False(Game.Active("ROW_L01"));
            Assert.True(Game.Active("ROW_L02"));

            Game.Run("click ROW_L02/DeleteButton", "click DialogOK", "wait 0.5");
            Assert.True(second == null);
            // Once both pieces are removed, no list rows remain.
            Assert.Empty(GUIManager.Instance.mainGUISelection.GetComponentsInChildren<UI_ContentItemSelectable>());
            Assert.False(Game.Active("DialogWindow"));
        }
    }
}
