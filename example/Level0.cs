/*
 * Builds level 0's objects. These are a main camera and a full-screen canvas holding the splash
 * screen and the looping splash, which share one set of blank 4:3 and 16:9 textures. The canvas
 * also holds the dialog and the progress dialog. An UpdateLogic object gets the two server URLs
 * from the settings and a level loader. The dialog comes from the public Dialogs.BuildDialog,
 * which returns the finished component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// Level 0, the start-up scene: the splash screens, UpdateLogic with the content server's
    /// addresses from the settings, the dialog and the progress dialog.
    /// </summary>
    public static class Level0
    {
        public static void Build(Settings settings)
        {
            int w = Screen.width, h = Screen.height;
            // Tagged MainCamera so that Camera.main, which ScreenPoint uses, finds it.
            Kit.Go("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Transform canvas = Kit.Ui("Canvas", null, w / 2f, h / 2f, w, h).transform;

            var splash = Kit.Ui("Splash", canvas, w / 2f, h / 2f, w, h).AddComponent<UI_Splash>();
            splash.splash = Kit.Raw("SplashImage", splash.transform, w / 2f, h / 2f, w, h);
            // Two 1024x768 textures for 4:3 and two 1920x1080 textures for 16:9, white and grey.
            splash.splashes = new List<Texture> { Kit.Blank("splash_4_3_a", 1024, 768, Color.white), Kit.Blank("splash_4_3_b", 1024, 768, Color.gray) };
            splash.splashesMobile = new List<Texture> { Kit.Blank("splash_16_9_a", 1920, 1080, Color.white), Kit.Blank("splash_16_9_b", 1920, 1080, Color.gray) };
            splash.changeSplash = true;

            var loop = Kit.Ui("SplashLoop", canvas, w / 2f, h / 2f, w, h).AddComponent<UI_SplashLoop>();
            loop.splash = Kit.Raw("SplashLoopBottom", loop.transform, w / 2f, h / 2f, w, h);
            loop.splashTop = Kit.Raw("SplashLoopTop", loop.transform, w / 2f, h / 2f, w, h);
            // The loop gets the same List objects as the splash, not copies.
            loop.splashes = splash.splashes;
            loop.splashesMobile = splash.splashesMobile;

            Dialogs.BuildDialog(canvas);
            BuildProgress(canvas);

            var update = Kit.Go("UpdateLogic").AddComponent<UpdateLogic>();
            update.URL = settings.LibraryUrl;
            update.URL_STORE_VERSION = settings.StoreUrl;
            update.loader = Kit.Go("LevelLoader").AddComponent<UI_LevelLoader>();
        }

        static void BuildProgress(Transform canvas)
        {
            int w = Screen.width, h = Screen.height;
            var p = Kit.Ui("ProgressManager", canvas, w / 2f, h / 2f, 10, 10).AddComponent<UI_ProgressDialog>();
            // The window starts inactive; the manager itself is a 10x10 active element at the
            // centre.
            p.mainObject = Kit.Ui("ProgressWindow", p.transform, w / 2f, h / 2f, 600, 300, false);
            // Relative to the screen centre: the title is 100 px above, the message 40 above, the
            // step text 40 below and the bar 100 below.
            p.title = Kit.Label("ProgressTitle", p.mainObject.transform, "", w / 2f, h / 2f + 100);
            p.message = Kit.Label("ProgressMessage", p.mainObject.transform, "", w / 2f, h / 2f + 40, 560, 60);
            p.message_progress = Kit.Label("ProgressStep", p.mainObject.transform, "", w / 2f, h / 2f - 40);
            p.progressBar = Kit.Ui("ProgressBar", p.mainObject.transform, w / 2f, h / 2f - 100, 500, 20).AddComponent<Scrollbar>();
            // The bar starts empty.
            p.progressBar.size = 0;
        }
    }

    /// <summary>The dialog that both levels hold: OK calls Confirm, CANCEL calls Cancel.</summary>
    public static class Dialogs
    {
        public static UI_Dialog BuildDialog(Transform canvas)
        {
            int w = Screen.width, h = Screen.height;
            var d = Kit.Ui("DialogManager", canvas, w / 2f, h / 2f, 10, 10).AddComponent<UI_Dialog>();
            // The full-screen shade and the window both start inactive.
            d.transparency = Kit.Ui("DialogShade", d.transform, w / 2f, h / 2f, w, h, false);
            d.mainObject = Kit.Ui("DialogWindow", d.transform, w / 2f, h / 2f, 600, 300, false);
            Transform win = d.mainObject.transform;
            d.title = Kit.Label("DialogTitle", win, "", w / 2f, h / 2f + 110, 560, 40);
            d.message = Kit.Label("DialogMessage", win, "", w / 2f, h / 2f + 30, 560, 100);
            // OK is 120 px right of centre and CANCEL 120 px left, both 100 px below the centre.
            Button ok = Kit.Button("DialogOK", win, d, "Confirm", null, "OK", w / 2f + 120, h / 2f - 100);
            Button cancel = Kit.Button("DialogCancel", win, d, "Cancel", null, "CANCEL", w / 2f - 120, h / 2f - 100);
            d.okButton = ok.gameObject;
            d.cancelButton = cancel.gameObject;
            // GetChild(0) is the label that Kit.Button added as the button's only child.
            d.okText = ok.transform.GetChild(0).GetComponent<Text>();
            d.cancelText = cancel.transform.GetChild(0).GetComponent<Text>();
            return d;
        }
    }
}
