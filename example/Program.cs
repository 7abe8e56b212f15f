/*
 * Starts the host from the command line. Main sets the invariant culture, turns the arguments into
 * Settings, hands them to App.Start and then passes each input line to Commands.Run. Parse
 * overwrites only the defaults that are named. A bad argument prints its message and the usage and
 * exits with code 2. Otherwise reading ends at end of input or when Commands.Run returns false,
 * and Main returns 0.
 */
using System;
using System.Globalization;
using System.IO;

namespace RoomHost
{
    /// <summary>
    /// The program: starts level 0 with the settings given, then runs one typed command a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The invariant culture is set both as the default for new threads and for this
            // thread, so culture-dependent formatting and parsing do not follow the machine's
            // locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Settings settings;
            try { settings = Settings.Parse(args); }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Settings.Usage);
                return 2;
            }
            App.Start(settings);
            Commands.Run("wait 0.1", Console.Out);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines, and lines whose first non-space character is #, are skipped without
                // being echoed.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                // Each line that runs is echoed trimmed with a "> " prefix ahead of its output,
                // and a false result from Commands.Run ends the loop.
                Console.WriteLine("> " + line.Trim());
                if (!Commands.Run(line, Console.Out)) break;
            }
            return 0;
        }
    }

    public class Settings
    {
        public const string Usage = "usage: configurator [--data DIR] [--app DIR] [--screen WxH] [--server URL] [--store-version URL] [--camera-image FILE] [--album-image FILE] [--quiet]";

        public string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "run", "data");
        public string AppPath = Path.Combine(Directory.GetCurrentDirectory(), "run", "app");
        public int Width = 1024, Height = 768;
        /// <summary>The content server's address; the library lives under android/, the store version under configurator/.</summary>
        public string Server = "http://127.0.0.1:8765/";
        public string StoreVersionUrl;
        public string CameraImage, AlbumImage;
        public bool Quiet;

        public string LibraryUrl { get { return Server.TrimEnd('/') + "/android/"; } }
        public string StoreUrl { get { return StoreVersionUrl ?? Server.TrimEnd('/') + "/configurator/storeversion.v"; } }

        public static Settings Parse(string[] args)
        {
            var s = new Settings();
            for (int i = 0; i < args.Length; i++)
            {
                // Value consumes the next argument by advancing the loop index, so a setting and
                // its value take two slots; a setting in last place with no value throws.
                string Value() { if (i + 1 >= args.Length) throw new ArgumentException("missing value for " + args[i]); return args[++i]; }
                switch (args[i])
                {
                    case "--data": s.DataPath = Path.GetFullPath(Value()); break;
                    case "--app": s.AppPath = Path.GetFullPath(Value()); break;
                    case "--server": s.Server = Value(); break;
                    case "--store-version": s.StoreVersionUrl = Value(); break;
                    case "--camera-image": s.CameraImage = Path.GetFullPath(Value()); break;
                    case "--album-image": s.AlbumImage = Path.GetFullPath(Value()); break;
                    case "--quiet": s.Quiet = true; break;
                    case "--screen":
                        string[] wh = Value().ToLowerInvariant().Split('x');
                        // For --screen 800X600 the value lowercases to 800x600 and splits into 800
                        // and 600, which set Width and Height. 800 alone or 800x600x2 splits to a
                        // length other than 2 and throws, and because i has been advanced the
                        // message shows the value, not the setting.
                        if (wh.Length != 2 || !int.TryParse(wh[0], out s.Width) || !int.TryParse(wh[1], out s.Height))
                            throw new ArgumentException("bad screen size: " + args[i]);
                        break;
                    // Any argument not matched, including a stray value, throws; a setting given
                    // twice keeps its last value.
                    default: throw new ArgumentException("unknown setting: " + args[i]);
                }
            }
            return s;
        }
    }
}
