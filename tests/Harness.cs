/*
 * Runs the program inside the test process. ContentServer serves a content folder over HTTP
 * through a python3 http.server child process. Game starts the app on fresh temporary folders,
 * steps frames, feeds typed input commands and reads back scene objects and the log. On the first
 * start Game records every writable static field of the game and input assemblies, and it writes
 * those values back before each later start. Because that state and the host are global, test
 * parallelism is turned off for the assembly. StartLevel1 downloads the sample library once and
 * copies it into each later run's data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RoomHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The content server's replacement (stubs/server, or a copy the test changed) served by
    /// python3 -m http.server on a free port of 127.0.0.1.
    /// </summary>
    public sealed class ContentServer : IDisposable
    {
        /// <summary>
        /// Two directories above this source file's compile-time path: for …/repo/tests/Harness.cs
        /// this gives …/repo.
        /// </summary>
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Created lazily on first use, giving one server for the whole test process.
        /// </summary>
        static ContentServer shared;
        readonly Process process;
        public readonly string Url;
        public readonly string Folder;

        public static ContentServer Shared
        {
            get
            {
                if (shared != null) return shared;
                shared = new ContentServer(Path.Combine(Root, "stubs", "server"));
                // The child server is killed when the test process exits.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => shared.Dispose();
                return shared;
            }
        }

        public ContentServer(string folder)
        {
            Folder = folder;
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            // The folder is quoted so that paths with spaces reach http.server as one argument.
            process = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port + " --directory \"" + folder + "\"")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
            });
            // Both redirected streams are read asynchronously so the child cannot block on a full
            // pipe. Error lines are discarded.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            // Polls up to 100 times, 50 ms apart (about 5 s), and returns on the first successful
            // TCP connect.
            for (int i = 0; i < 100; i++)
            {
                try { using (var c = new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { System.Threading.Thread.Sleep(50); }
            }
            throw new InvalidOperationException("content server did not start");
        }

        /// <summary>A copy of the sample library that a test may change.</summary>
        public static string CopyOfLibrary()
        {
            // Each call makes a new temporary folder, so a test can edit its copy without
            // affecting the shared server.
            string dir = Game.TempDir("server");
            Game.CopyDir(Path.Combine(Root, "stubs", "server"), dir);
            return dir;
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
            // the server can bind that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            return Path.GetDirectoryName(Path.GetDirectoryName(source));
        }

        public void Dispose()
        {
            // Kill(true) ends the process tree. The exception raised for an already exited process
            // is ignored.
            try { process.Kill(true); } catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// Starts the program as its command line does, in this process: the scripts' static state is
    /// put back as it was at the first start, so each test begins as a fresh run would.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Field and value pairs recorded at the first start, then written back at every later
        /// start.
        /// </summary>
        static List<KeyValuePair<FieldInfo, object>> statics;
        /// <summary>
        /// Data folder of the first level-1 run, used as the template that later runs copy.
        /// </summary>
        static string library;
        /// <summary>
        /// Every log message in arrival order. Non-plain types get a prefix, e.g. an error becomes
        /// "Error: text", which is what Errors() matches on.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        static Game()
        {
            // Invariant culture keeps number parsing and formatting (such as "2.5 m") the same on
            // any machine locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Application.logMessageReceived += (text, stack, type) => Log.Add((type == LogType.Log ? "" : type + ": ") + text);
        }

        public static string TempDir(string name)
        {
            // Produces e.g. <temp>/configurator-tests/run-1a2b3c4d, where the suffix is the first
            // 8 hex digits of a new GUID.
            string dir = Path.Combine(Path.GetTempPath(), "configurator-tests", name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void CopyDir(string from, string to)
        {
            // Directories are created first so the file copies have targets. Each path's source
            // prefix is swapped for the target, and existing files are overwritten.
            foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(d.Replace(from, to));
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(f, f.Replace(from, to), true);
        }

        static void RestoreStatics()
        {
            // Collects static fields declared on each type, skipping constants and readonly
            // fields. Generic type definitions are skipped because their statics cannot be read
            // without type arguments.
            IEnumerable<FieldInfo> fields = new[] { typeof(UpdateLogic).Assembly, typeof(EasyTouch).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            // The first call only records the values. Later calls put back the recorded values, so
            // reference fields again point to the same instances they held at the first start.
            if (statics == null) statics = fields.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
            else foreach (var s in statics) s.Key.SetValue(null, s.Value);
        }

        /// <summary>
        /// Each call gets a new temporary root with data and app folders, and by default points at
        /// the shared server.
        /// </summary>
        public static Settings Settings(string data = null, string server = null, int width = 1024, int height = 768)
        {
            string root = TempDir("run");
            return new Settings
            {
                DataPath = data ?? Path.Combine(root, "data"), AppPath = Path.Combine(root, "app"), Width = width, Height = height,
                Server = server ?? ContentServer.Shared.Url, Quiet = true
            };
        }

        /// <summary>Starts level 0 with these settings.</summary>
        public static void Start(Settings settings)
        {
            // Statics are restored before the log is cleared and the app starts, so the new run
            // sees first-start state and an empty log.
            RestoreStatics();
            Log.Clear();
            App.Start(settings);
        }

        /// <summary>Runs frames until the level is loaded, at most the seconds given.</summary>
        public static bool RunUntilLevel(int level, float seconds = 30)
        {
            // Allows 60 frames per second of budget, e.g. 1800 frames for 30 s, and stops as soon
            // as the level matches.
            for (int i = 0; i < seconds * 60 && Host.LoadedLevel != level; i++) Host.Frame();
            return Host.LoadedLevel == level;
        }

        /// <summary>Level 1 on a data folder that holds the downloaded sample library (downloaded
        /// once from the replacement server, then copied), after a second of frames.</summary>
        public static Settings StartLevel1(int width = 1024, int height = 768)
        {
            // Only the first call pays for the download; its data folder then becomes the
            // template.
            if (library == null)
            {
                Settings first = Settings();
                Start(first);
                Assert.True(RunUntilLevel(1), "level 1 did not load after the first download");
                library = first.DataPath;
            }
            Settings s = Settings(width: width, height: height);
            CopyDir(library, s.DataPath);
            Start(s);
            Assert.True(RunUntilLevel(1), "level 1 did not load");
            // One more second of host time lets level 1 settle before the test acts.
            Host.Run(1f);
            return s;
        }

        /// <summary>The typed clicks that place a variant from the catalogue.</summary>
        public static string[] Variant(string list, string category, string model, string version)
        {
            // Each click is followed by a wait. For example, casa/sofas/linea/L01 clicks
            // CreateListFromJSON_casa, CreateCategoryFromJSON_sofas, PRODUCT_linea and
            // VERSION_L01, then waits 3 s.
            return new[] { "click AddItemButton", "wait 1", "click CreateListFromJSON_" + list, "wait 1", "click CreateCategoryFromJSON_" + category,
                           "wait 1", "click PRODUCT_" + model, "wait 1", "click VERSION_" + version, "wait 3" };
        }

        public static void Place(string list, string category, string model, string version) { Run(Variant(list, category, model, version)); }

        /// <summary>
        /// Runs the commands in order into one writer and returns everything they printed.
        /// </summary>
        public static string Run(params string[] commands)
        {
            var output = new StringWriter();
            foreach (string c in commands) Commands.Run(c, output);
            return output.ToString();
        }

        public static T Find<T>(string name) where T : Component { return Commands.Find(name).GetComponent<T>(); }
        public static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }
        /// <summary>
        /// True when any active object under the scene roots has exactly this name.
        /// </summary>
        public static bool Active(string name) { return Show.Roots().SelectMany(Show.Active).Any(g => g.name == name); }
        public static IEnumerable<string> Errors() { return Log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception")); }
    }
}
