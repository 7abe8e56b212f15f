/*
 * xUnit tests that drive the game through the Game helper's scripted commands (click, wait, drag,
 * pinch, doubletap) and then read state from singletons such as CustomizableRoomLogic.Instance,
 * RoomCube.Instance, MouseOrbitImproved.instance and HeaderSceneButton.Instance. Every test except
 * the pure ClampAngle check begins with Game.StartLevel1, so the scene state checked is produced
 * inside that test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TemplateTests
    {
        /// <summary>
        /// Floor reads only the first floor renderer, while Walls reduces all wall renderers to
        /// their distinct material names, so a one-element result means every wall carries the same
        /// finish.
        /// </summary>
        static string Floor() { return CustomizableRoomLogic.Instance.myRoomTemplate.floorRenderers[0].sharedMaterial.name; }
        static string[] Walls() { return CustomizableRoomLogic.Instance.myRoomTemplate.wallRenderers.Select(r => r.sharedMaterial.name).Distinct().ToArray(); }
        static Transform Scene() { return CustomizableRoomLogic.Instance.sceneCamera.transform; }
        /// <summary>
        /// While the camera is shifted the tests expect this local height to be 150; after a reset
        /// it returns to its earlier value.
        /// </summary>
        static float Plane() { return CustomizableRoomLogic.Instance.cameraShift.rawPlane.localPosition.y; }

        [Fact]
        public void FixedAndOrbitTemplatesWithTheirFinishesAndViews()
        {
            Game.StartLevel1();
            // The text returned by Run is searched for template names, and Loft must not be
            // listed.
            string grid = Game.Run("click TemplatesButton", "show TemplatePanel");
            Assert.Contains("Living", grid);
            Assert.Contains("Studio", grid);
            Assert.DoesNotContain("Loft", grid);

            // Clicking the first cloned row loads a fixed template, checked by its background
            // texture, its ceiling height of 2.8 and a visible save button.
            Game.Run("click TemplateRow(Clone)", "wait 1");
            Assert.Equal("living_bg", Game.Find<RawImage>("Background").texture.name);
            Assert.Equal(2.8f, RoomCube.Instance.altezzaSoffitto);
            Assert.True(Game.Active("SaveSceneButton"));

            Game.Run("click FloorButton", "click TextureTab", "click Floor_Marble");
            Assert.Equal("Floor_Marble", Floor());
            // The colour tab replaces the floor's marble with Color_Sand, and only after
            // WallButton do later picks go to the walls.
            Game.Run("click ColourTab", "click Color_Sand", "click WallButton", "click TextureTab", "click Wall_Brick");
            Assert.Equal("Color_Sand", Floor());
            Assert.Equal(new[] { "Wall_Brick" }, Walls());
            Game.Run("click ColourTab", "click Color_Grey", "wait 1");
            Assert.Equal(new[] { "Color_Grey" }, Walls());
            Assert.Equal("Color_Sand", Floor());
            // With the bar open, the scene camera sits at -0.1, the plane at 150 and the home
            // button is hidden; CloseBar restores all three.
            Assert.Equal(-0.1f, Scene().localPosition.y, 3);
            Assert.Equal(150f, Plane(), 1);
            Assert.False(Game.Active("HomeButton"));

            Game.Run("click CloseBar", "wait 1");
            Assert.Equal(0f, Scene().localPosition.y, 3);
            Assert.Equal(0f, Plane(), 1);
            Assert.True(Game.Active("HomeButton") && Game.Active("SaveSceneButton"));

            Game.StartLevel1();
            // The row indexed [2] loads an orbit template, in which the save button stays hidden
            // and the orbit camera aims at CAMERA_TARGET.
            Game.Run("click TemplatesButton", "click TemplateRow(Clone)[2]", "wait 1");
            Game.Place("casa", "sofas", "linea", "L01");
            MouseOrbitImproved orbit = MouseOrbitImproved.instance;
            Assert.False(Game.Active("SaveSceneButton"));
            Assert.Equal("CAMERA_TARGET", orbit.target.name);
            float yaw = orbit.transform.eulerAngles.y;
            Game.Run("drag 300 400 700 600");
            Assert.NotEqual(yaw, orbit.transform.eulerAngles.y, 1);
            // An upward drag of 200 pixels pushes the pitch until it stops at yMaxLimit.
            Game.Run("drag 500 300 500 100");
            Assert.Equal(orbit.yMaxLimit, orbit.transform.eulerAngles.x, 1);
            // The first double tap on the placed sofa zooms to 1.5 and the second goes back to
            // distanceMax.
            Game.Run("doubletap @linea_l01(Clone)", "wait 1");
            Assert.Equal(1.5f, orbit.distance, 2);
            Game.Run("doubletap @linea_l01(Clone)", "wait 1");
            Assert.Equal(orbit.distanceMax, orbit.distance, 2);
            // Two pinches each way are enough to pin the distance at distanceMin when spreading
            // and at distanceMax when closing.
            Game.Run("pinch 512 400 50 1000", "pinch 512 400 50 1000");
            Assert.Equal(orbit.distanceMin, orbit.distance);
            Game.Run("pinch 512 400 1000 50", "pinch 512 400 1000 50");
            Assert.Equal(orbit.distanceMax, orbit.distance);
            // Opening the floor panel lowers the orbit target to -0.6 and CloseBar puts it back at
            // 0.
            Game.Run("click FloorButton", "wait 1");
            Assert.Equal(-0.6f, orbit.target.localPosition.y, 3);
            Game.Run("click CloseBar", "wait 1");
            Assert.Equal(0f, orbit.target.localPosition.y, 3);
            Assert.True(Game.Active("HomeButton"));
            Assert.False(Game.Active("SaveSceneButton"));
            Assert.Empty(Game.Errors());
        }

        /// <summary>
        /// Builds a throwaway ButtonBehaviorOnClick and fires SetFunction(true) directly, so a
        /// finish can be applied without the UI.
        /// </summary>
        static void Send(string function, string finish)
        {
            var b = new GameObject("FinishProbe").AddComponent<ButtonBehaviorOnClick>();
            b.funtionName = function;
            b.objName = finish;
            b.SetFunction(true);
        }

        [Fact]
        public void FinishesAreLookedUpInTheirOwnListThenInTheColours()
        {
            Game.StartLevel1();
            Game.Run("click TemplatesButton", "click TemplateRow(Clone)", "wait 1");
            // A wall finish sent to the floor loader and a floor finish sent to the wall loader
            // leave the template's plain material in place.
            Send("LoadFloorTexture", "Wall_Brick");
            Send("LoadWallTexture", "Floor_Oak");
            Assert.Equal("3DTemplate_01_plain", Floor());
            Assert.Equal(new[] { "3DTemplate_01_plain" }, Walls());
            Send("LoadFloorTexture", "Floor_Oak");
            // Color_White is not a wall texture, yet the wall loader accepts it from the colours.
            Send("LoadWallTexture", "Color_White");
            Assert.Equal("Floor_Oak", Floor());
            Assert.Equal(new[] { "Color_White" }, Walls());
        }

        [Fact]
        public void ClampAngleTurnsBackOnceBeyondAFullTurnThenClamps()
        {
            // ClampAngle adds or removes one full turn before clamping: -370 becomes -10, 400
            // becomes 40, and 800 becomes 440, which is then clamped to 80.
            Assert.Equal(30f, MouseOrbitImproved.ClampAngle(30f, -20f, 80f));
            Assert.Equal(-20f, MouseOrbitImproved.ClampAngle(-30f, -20f, 80f));
            Assert.Equal(-10f, MouseOrbitImproved.ClampAngle(-370f, -20f, 80f));
            Assert.Equal(40f, MouseOrbitImproved.ClampAngle(400f, -20f, 80f));
            Assert.Equal(80f, MouseOrbitImproved.ClampAngle(800f, -20f, 80f));
        }

        [Fact]
        public void ShiftTargetsFollowTheScreenRatioAndResetBack()
        {
            Game.StartLevel1();
            // At 4:3 the shift is expected to be -0.1 and 10 degrees, and at 16:9 it is -0.13 and
            // 14.5 degrees.
            foreach (var s in new[] { new { w = 1024, h = 768, pos = -0.1f, rot = 10f }, new { w = 1920, h = 1080, pos = -0.13f, rot = 14.5f } })
            {
                Screen.SetResolution(s.w, s.h, true);
                float plane = Plane();
                CustomizableRoomLogic.Instance.ShiftCamera(false);
                Game.Run("wait 1");
                Assert.Equal(s.pos, Scene().localPosition.y, 3);
                Assert.Equal(s.rot, Scene().localEulerAngles.x, 2);
                Assert.Equal(150f, Plane(), 1);
                CustomizableRoomLogic.Instance.ShiftCamera(true);
                Game.Run("wait 1");
                Assert.Equal(0f, Scene().localPosition.y, 3);
                Assert.Equal(0f, Scene().localEulerAngles.x, 2);
                Assert.Equal(plane, Plane(), 1);
            }
        }

        [Fact]
        public void HeaderFadeEndsHiddenOrShownAndKeepsSaveHiddenInOrbit()
        {
            Game.StartLevel1();
            HeaderSceneButton header = HeaderSceneButton.Instance;
            Button home = Game.Find<Button>("HomeButton");
            // The fade keeps the home button active at 0.3 seconds, and by 0.9 seconds it has
            // turned off both buttons and left the alpha at 0.
            header.HideButtons();
            Game.Run("wait 0.3");
            Assert.True(Game.Active("HomeButton"));
            Game.Run("wait 0.6");
            Assert.False(Game.Active("HomeButton") || Game.Active("SaveSceneButton"));
            Assert.Equal(0f, home.colors.normalColor.a);

            // ShowButtons turns the buttons on within one frame, before the alpha has faded back
            // to 1.
            header.ShowButtons();
            Game.Run("frames 1");
            Assert.True(Game.Active("HomeButton") && Game.Active("SaveSceneButton"));
            Game.Run("wait 1");
            Assert.Equal(1f, home.colors.normalColor.a);

            // While a RoomTemplate with orbit set exists, ShowButtons brings back the home and
            // picture buttons but not the save button.
            new GameObject("OrbitRoom").AddComponent<RoomTemplate>().orbit = true;
            header.HideButtons();
            Game.Run("wait 1");
            header.ShowButtons();
            Game.Run("wait 1");
            Assert.True(Game.Active("HomeButton") && Game.Active("PictureButton"));
            Assert.False(Game.Active("SaveSceneButton"));
        }

        [Fact]
        public void DoubleTapOnEmptySpaceTogglesTheOrbitZoom()
        {
            Game.StartLevel1();
            Game.Run("click TemplatesButton", "click TemplateRow(Clone)[2]", "wait 1");
            Game.Place("casa", "sofas", "linea", "L01");
            // A double tap on empty space still zooms the orbit camera to 1.5.
            Game.Run("doubletap 512 760", "wait 1");
            Assert.Equal(1.5f, MouseOrbitImproved.instance.distance, 2);
            Assert.Empty(Game.Errors());
        }
    }
}
