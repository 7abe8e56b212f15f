/*
 * Supplies level 1's room data without art. Configure fills CustomizableRoomLogic's templates,
 * finishes and wall colours. Register puts prefabs under Resources keys that match those
 * templates' resourcesName values; Room builds them from blank textures and plain box meshes.
 * Register also adds an empty template with no floor or wall renderers.
 */
using UnityEngine;

namespace RoomHost
{
    /// <summary>
    /// The 3D room templates and finishes of level 1: CustomizableRoomLogic's lists, and the template
    /// prefabs and finish materials registered in Resources (blank placeholders for the art).
    /// </summary>
    public static class Templates
    {
        public static void Configure(CustomizableRoomLogic rooms)
        {
            rooms.templates = new[]
            {
                new CustomizableRoomLogic.Template { _name = "Living", resourcesName = "3DTemplate_01", thumb = Kit.Blank("living_thumb", 160, 120, Color.white) },
                new CustomizableRoomLogic.Template { _name = "Studio", resourcesName = "3DTemplate_02", orbit = true, thumb = Kit.Blank("studio_thumb", 160, 120, Color.gray) },
                new CustomizableRoomLogic.Template { _name = "Loft", resourcesName = "3DTemplate_03", isAvailable = false, thumb = Kit.Blank("loft_thumb", 160, 120, Color.black) },
            };
            rooms.floorMaterials = new[] { Finish("Floor_Oak", "Oak", new Color(0.6f, 0.4f, 0.2f)), Finish("Floor_Marble", "Marble", new Color(0.9f, 0.9f, 0.85f)) };
            rooms.wallMaterials = new[] { Finish("Wall_Plaster", "Plaster", new Color(0.95f, 0.93f, 0.88f)), Finish("Wall_Brick", "Brick", new Color(0.7f, 0.3f, 0.2f)) };
            rooms.fwcolors = new[] { Finish("Color_White", "White", Color.white), Finish("Color_Sand", "Sand", new Color(0.85f, 0.75f, 0.55f)), Finish("Color_Grey", "Grey", new Color(0.5f, 0.5f, 0.5f)) };
            rooms.wallColors = new[] { Color.white, new Color(0.85f, 0.75f, 0.55f) };
        }

        /// <summary>
        /// Each finish thumbnail is a blank sprite in the finish's colour, named after it plus
        /// _thumb, such as Floor_Oak_thumb.
        /// </summary>
        static CustomizableRoomLogic.MaterialWithThumb Finish(string name, string display, Color c)
        {
            return new CustomizableRoomLogic.MaterialWithThumb { _name = name, displayName = display, thumb = Kit.BlankSprite(name + "_thumb", c) };
        }

        public static void Register()
        {
            Resources.HostRegister("3DTemplate_01", Room("3DTemplate_01", false, 1, Kit.Blank("living_bg", 1600, 1200, new Color(0.8f, 0.8f, 0.75f))));
            // The orbit room uses preset 0 and a 1024x768 picture, while the boxed rooms use
            // preset 1 and 1600x1200; RoomTemplate.CreateBackground hands both on to CameraSetup.
            Resources.HostRegister("3DTemplate_02", Room("3DTemplate_02", true, 0, Kit.Blank("studio_bg", 1024, 768, new Color(0.95f, 0.95f, 0.95f))));
            Resources.HostRegister("3DTemplate_03", Room("3DTemplate_03", false, 1, Kit.Blank("loft_bg", 1600, 1200, Color.gray)));
            // Its renderer arrays are empty, so RoomTemplate's Apply methods change nothing on it.
            var empty = Kit.Go("3DTemplate_Empty").AddComponent<RoomTemplate>();
            empty.floorRenderers = new Renderer[0];
            empty.wallRenderers = new Renderer[0];
            Resources.HostRegister("3DTemplate_Empty", empty.gameObject);
        }

        static GameObject Room(string name, bool orbit, int preset, Texture2D picture)
        {
            var t = Kit.Go(name).AddComponent<RoomTemplate>();
            t.is3D = true;
            t.orbit = orbit;
            t.templateDataIndex = preset;
            t.pictureBG = picture;
            // Every floor and wall mesh of one room starts on this single white material;
            // ApplyFloorMaterial and ApplyWallMaterial later replace it renderer by renderer.
            Material plain = Kit.Blank(name + "_plain", Color.white);
            // The floor box is 6 by 6 and 0.01 thick, centred 0.005 below zero, so its top is at y
            // 0 and it spans x -3 to 3 and z -5 to 1.
            t.floorRenderers = new Renderer[] { Kit.Mesh("Floor", t.transform, new Vector3(0, -0.005f, -2), new Vector3(6, 0.01f, 6), plain).GetComponent<Renderer>() };
            if (orbit)
            {
                t.wallRenderers = new Renderer[0];
                // An orbit room gets no walls; a MultyPlane is parented in their place and keeps
                // its local pose.
                Level1.MultyPlane("#MultyPlane").transform.SetParent(t.transform, false);
            }
            else
            {
                // The walls are 2.8 high and centred at 1.4, so they rise from the floor at 0. The
                // back wall stands at the floor's far edge, z -5, and the side walls at its x
                // edges, -3 and 3.
                t.wallRenderers = new Renderer[]
                {
                    Kit.Mesh("WallBack", t.transform, new Vector3(0, 1.4f, -5), new Vector3(6, 2.8f, 0.01f), plain).GetComponent<Renderer>(),
                    Kit.Mesh("WallLeft", t.transform, new Vector3(-3, 1.4f, -2), new Vector3(0.01f, 2.8f, 6), plain).GetComponent<Renderer>(),
                    Kit.Mesh("WallRight", t.transform, new Vector3(3, 1.4f, -2), new Vector3(0.01f, 2.8f, 6), plain).GetComponent<Renderer>(),
                };
            }
            return t.gameObject;
        }
    }
}
