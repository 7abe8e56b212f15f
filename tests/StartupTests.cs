/*
 * Tests startup: downloading the content library, checking a known library against the server,
 * store-version prompts, and retrying without a connection. Tests start the host with
 * Game.Settings, pointing it at ContentServer's shared library or at a local server over a changed
 * copy of it, and then run frames until level 1 loads. LibraryCopy runs one full start and copies
 * the resulting data folder, so later tests begin with a complete library on disk.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RoomHost;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartupTests
    {
        /// <summary>
        /// The library's files sit under android/1_1 below the server root.
        /// </summary>
        static string Lib(string root) { return Path.Combine(root, "android", "1_1"); }

        static string LibraryCopy()
        {
            // A full start to level 1 fills a data folder, which is then copied to a temp folder
            // so a test can change it without touching the original.
            string data = Game.TempDir("data");
            Game.CopyDir(Game.StartLevel1().DataPath, data);
            return data;
        }

        [Fact]
        public void FirstRunDownloadsTheWholeLibraryThenLoadsLevel1()
        {
            Settings s = Game.Settings();
            Game.Start(s);
            var progress = new List<float>();
            bool shown = false;
            // Runs one frame at a time, at most 600 frames, recording whether the progress window
            // was ever shown and each new progress value.
            for (int i = 0; i < 600 && Host.LoadedLevel != 1; i++)
            {
                Game.Run("frames 1");
                shown |= Game.Active("ProgressWindow");
                // Only changed values are kept, so the list holds one entry per step of progress.
                if (progress.Count == 0 || progress.Last() != UI_ProgressDialog.progress) progress.Add(UI_ProgressDialog.progress);
            }

            Assert.Equal(1, Host.LoadedLevel);
            Assert.True(shown);
            Assert.Contains(progress, p => p > 0 && p < 1);
            Assert.True(progress.Last() >= 1f);
            // OrderBy is stable, so the list equals its sorted form only if progress never went
            // down.
            Assert.Equal(progress.OrderBy(p => p), progress);
            string lib = Lib(ContentServer.Shared.Folder);
            // Each file in the server library must be copied byte for byte to the same relative
            // path under the data folder.
            foreach (string f in Directory.GetFiles(lib, "*", SearchOption.AllDirectories))
                Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(Path.Combine(s.DataPath, Path.GetRelativePath(lib, f))));
            Assert.Equal("1_1/", PlayerPrefs.GetString("LOCAL_VERSION"));
            Assert.Empty(Game.Errors());
        }

        [Fact]
        public void KnownLibraryLoadsLevel1UnlessTheServerChangedThenAsks()
        {
            string data = LibraryCopy();
            Game.Start(Game.Settings(data));
            Game.Run("wait 3");
            Assert.Equal(1, Host.LoadedLevel);
            // With an unchanged library, level 1 loads without the update-all step.
            Assert.DoesNotContain("LOAD LEVEL AFTER UPDATE ALL", Game.Log);

            string root = ContentServer.CopyOfLibrary();
            string list = Path.Combine(Lib(root), "fullList.JSON"), mats = Path.Combine(Lib(root), "JSON_Material_Full.Json");
            // Every "20260101" in the list copy becomes "20260901", so the server now reports
            // changed entries.
            File.WriteAllText(list, File.ReadAllText(list).Replace("\"20260101\"", "\"20260901\""));
            string m = File.ReadAllText(mats);
            // Searching from "burt" changes only the burt material's value; eight characters is
            // the length of "20260101".
            int at = m.IndexOf("20260101", m.IndexOf("\"burt\""));
            File.WriteAllText(mats, m.Remove(at, 8).Insert(at, "20260901"));
            string[] changed = { "casa/linea/linea.json", "casa/linea/linea_l02.bundle", "materials/burt.valnomex" };
            string[] same = { "casa/nuvola/nuvola_n01.bundle", "studio/ampio/ampio.json", "materials/lino.valnomex" };
            using (var server = new ContentServer(root))
            {
                // This copy is used to check Cancel, so the main data folder stays as it was for
                // the OK run below.
                string skip = Game.TempDir("data");
                Game.CopyDir(data, skip);
                Game.Start(Game.Settings(skip, server.Url));
                Game.Run("wait 3");
                Assert.Equal("UPDATE FOUND", Game.Text("DialogTitle"));
                Game.Run("click DialogCancel");
                Assert.True(Game.RunUntilLevel(1, 2));
                // After Cancel the local list is left as it was.
                Assert.DoesNotContain("20260901", File.ReadAllText(Path.Combine(skip, "fullList.JSON")));

                // Both the changed and the unchanged files are deleted, so the OK run shows which
                // ones the update fetches.
                foreach (string f in changed.Concat(same)) File.Delete(Path.Combine(data, f));
                Game.Start(Game.Settings(data, server.Url));
                Game.Run("wait 3", "click DialogOK");
                Assert.True(Game.RunUntilLevel(1, 5));
            }
            // Only the changed files are fetched again; the unchanged ones stay missing, and both
            // local JSON files end up matching the server's copies.
            Assert.All(changed, f => Assert.True(File.Exists(Path.Combine(data, f)), f));
            Assert.All(same, f => Assert.False(File.Exists(Path.Combine(data, f)), f));
            Assert.Equal(File.ReadAllText(list), File.ReadAllText(Path.Combine(data, "fullList.JSON")));
            Assert.Equal(File.ReadAllText(mats), File.ReadAllText(Path.Combine(data, "JSON_Material_Full.Json")));
        }

        [Fact]
        public void NewerStoreVersionOffersTheStoreThenGoesOn()
        {
            string root = ContentServer.CopyOfLibrary();
            // The server's store version is set to 2.1.0, which the app treats as newer, so it
            // offers the store.
            File.WriteAllText(Path.Combine(root, "configurator", "storeversion.v"), "2.1.0");
            string data = LibraryCopy();
            using (var server = new ContentServer(root))
                foreach (string button in new[] { "DialogOK", "DialogCancel" })
                {
                    Game.Start(Game.Settings(data, server.Url));
                    Game.Run("wait 0.5");
                    Assert.Equal("UPDATE AVAILABLE", Game.Text("DialogTitle"));
                    Assert.Equal("OPEN APP STORE", Game.Text("DialogOKText"));
                    Assert.Equal("LATER", Game.Text("DialogCancelText"));
                    Game.Run("click " + button);
                    Assert.Equal(button == "DialogOK", Game.Log.Any(l => l.StartsWith("OpenURL: https://")));
                    Assert.True(Game.RunUntilLevel(1, 4), button);
                }
        }

        [Fact]
        public void AStoreVersionThatIsNoVersionIsPassedOver()
        {
            string root = ContentServer.CopyOfLibrary();
            // A store-version file that is not a version still lets startup go on to level 1.
            File.WriteAllText(Path.Combine(root, "configurator", "storeversion.v"), "<html>down for maintenance</html>");
            string data = LibraryCopy();
            using (var server = new ContentServer(root))
            {
                Game.Start(Game.Settings(data, server.Url));
                Assert.True(Game.RunUntilLevel(1, 4));
            }
        }

        [Fact]
        public void NoConnectionOnAnEmptyFolderAsksAndTriesAgain()
        {
            // A free port has nothing listening on it, so an empty data folder cannot download
            // anything.
            Settings s = Game.Settings(server: "http://127.0.0.1:" + ContentServer.FreePort() + "/");
            Game.Start(s);
            Game.Run("wait 3");
            Assert.Equal("Check internet connection", Game.Text("DialogMessage"));
            // The connection prompt has no cancel button, only a retry.
            Assert.False(Game.Active("DialogCancel"));

            // Changing s.Server after Start lets the next retry reach the shared server, as the
            // final assertions show.
            s.Server = ContentServer.Shared.Url;
            // With reachability off, a retry fails even though the server is now up; it is
            // restored in the finally block for the tests that follow.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Game.Run("click DialogOK", "wait 3");
                Assert.Equal(0, Host.LoadedLevel);
                Assert.Equal("Check internet connection", Game.Text("DialogMessage"));
            }
            finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
            Game.Run("click DialogOK");
            // Once reachable, the retry downloads the library and loads level 1.
            Assert.True(Game.RunUntilLevel(1, 6));
            Assert.True(File.Exists(Path.Combine(s.DataPath, "fullList.JSON")));
        }

        [Fact]
        public void ProgressDialogClosesWithoutAReceiverAndFollowsALaterOpening()
        {
            Game.Start(Game.Settings(server: "http://127.0.0.1:" + ContentServer.FreePort() + "/"));
            Game.Run("wait 0.1");
            // A dialog opened with a null receiver still closes when the step reaches 1.
            UI_ProgressDialog.Open("FIRST", "one", "first", null);
            UI_ProgressDialog.SetStep(1);
            Assert.False(Game.Active("ProgressWindow"));
            // A later Open shows the window again, and steps move its bar until 1 closes it.
            UI_ProgressDialog.Open("SECOND", "two", "second", null);
            UI_ProgressDialog.SetStep(0.5f);
            Assert.Equal(0.5f, Game.Find<UnityEngine.UI.Scrollbar>("ProgressBar").size);
            UI_ProgressDialog.SetStep(1);
            Assert.False(Game.Active("ProgressWindow"));
        }
    }
}
