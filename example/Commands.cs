/*
 * Turns one typed line into a verb and its arguments and drives the host with them. Click and type
 * act on an object that Find locates and then advance one frame. Gestures feed touches to Input
 * one frame at a time, and the first finger also drives the mouse. Waits and key holds run the
 * host for a number of seconds. Run returns false only for quit or exit. It prints argument,
 * format and invalid-operation errors instead of throwing them, and Guarded logs exceptions from
 * UI handlers so a failing handler doesn't end the command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RoomHost
{
    /// <summary>
    /// The typed input, one command a line. A point is "x y" in screen pixels (origin bottom left)
    /// or "@name", the screen point of an object. Clicks and typing reach the UI as the event system
    /// hands them on; taps, drags, twists and pinches are fingers on the screen, seen by the scripts
    /// through Input (the first finger also as the mouse).
    /// </summary>
    public static class Commands
    {
        public const string Help =
            "click NAME | type NAME TEXT | tap P | doubletap P | drag P P [s] | twist P RADIUS DEGREES [s] | pinch P FROM TO [s]\n" +
            "rdrag P P [s] | key KEY[+KEY] SECONDS | wait SECONDS | frames N | show [NAME] | bench NAME | help | quit";


        public static bool Run(string line, TextWriter output)
        {
            // A queue lets each helper consume its own arguments in order. A blank line gives no
            // tokens, is ignored, and keeps the loop going.
            var args = new Queue<string>(Split(line));
            if (args.Count == 0) return true;
            string verb = args.Dequeue().ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "quit": case "exit": return false;
                    case "help": output.WriteLine(Help); break;
                    case "wait": Host.Run(Number(args)); break;
                    // The int cast truncates, so "frames 2.7" runs 2 frames, and zero or a
                    // negative number runs none.
                    case "frames": for (int n = (int)Number(args), i = 0; i < n; i++) Host.Frame(); break;
                    // Dequeue on an empty queue throws InvalidOperationException, so a missing
                    // name is reported by the catch below.
                    case "click": Click(Find(args.Dequeue())); Host.Frame(); break;
                    // The remaining tokens are joined with single spaces, so tabs or runs of
                    // spaces in the typed text collapse to one space.
                    case "type": Type(Find(args.Dequeue()), string.Join(" ", args)); Host.Frame(); break;
                    case "tap": Tap(Point(args)); break;
                    // Two taps with one frame between them; each Tap spends three frames of its
                    // own.
                    case "doubletap": { Vector2 p = Point(args); Tap(p); Host.Frame(); Tap(p); break; }
                    // The duration defaults to 0.5 seconds when no further number follows; any
                    // tokens after it are ignored.
                    case "drag": { Vector2 a = Point(args), b = Point(args); Drag(a, b, args.Count > 0 ? Number(args) : 0.5f); break; }
                    case "twist": { Vector2 c = Point(args); float r = Number(args), d = Number(args); Twist(c, r, d, args.Count > 0 ? Number(args) : 0.5f); break; }
                    case "pinch": { Vector2 c = Point(args); float from = Number(args), to = Number(args); Pinch(c, from, to, args.Count > 0 ? Number(args) : 0.5f); break; }
                    case "rdrag": { Vector2 a = Point(args), b = Point(args); RightDrag(a, b, args.Count > 0 ? Number(args) : 0.5f); break; }
                    case "key": { string keys = args.Dequeue(); HoldKeys(keys, Number(args)); break; }
                    case "show": Show.Print(output, args.Count > 0 ? string.Join(" ", args) : null); break;
                    case "bench": Bench.Run(args.Dequeue(), output); break;
                    default: output.WriteLine("unknown command: " + verb + "\n" + Help); break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is FormatException)
            {
                // Only these three exception types become an error line; any other exception
                // leaves Run and reaches the caller.
                output.WriteLine("error: " + e.Message);
            }
            return true;
        }

        static IEnumerable<string> Split(string line)
        {
            // Splitting on spaces and tabs means no single argument can contain whitespace; type
            // rejoins the rest of the line for its text.
            return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static float Number(Queue<string> args)
        {
            if (args.Count == 0) throw new ArgumentException("a number is missing");
            // The invariant culture means a dot is always the decimal mark; text that isn't a
            // number throws FormatException, which Run catches.
            return float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }

        /// <summary>The active object with that name, or whose path ends with it ("Parent/Child").</summary>
        public static GameObject Find(string name)
        {
            // Searches only active objects under Show's roots, in that order. An exact name wins.
            // Otherwise it takes the first object whose path ends in "/" plus the name, so
            // "Parent/Child" matches ".../Parent/Child". Otherwise "Name[2]" picks the second
            // active object called Name, counting from 1. "Name[0]" asks ElementAtOrDefault for
            // index -1, which gives null, so the object is not found.
            List<GameObject> live = Show.Roots().SelectMany(r => Show.Active(r)).ToList();
            GameObject found = live.FirstOrDefault(g => g.name == name)
                ?? live.FirstOrDefault(g => Host.PathOf(g).EndsWith("/" + name.TrimStart('/')));
            var nth = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)\[(\d+)\]$");
            if (found == null && nth.Success) found = live.Where(g => g.name == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1);
            if (found == null) throw new ArgumentException("no active object named " + name);
            return found;
        }

        static Vector2 Point(Queue<string> args)
        {
            // Peek leaves a numeric first token queued for Number. With no tokens, first is empty,
            // and Number throws the missing-number error.
            string first = args.Count > 0 ? args.Peek() : "";
            if (first.StartsWith("@")) { args.Dequeue(); return ScreenPoint(Find(first.Substring(1))); }
            return new Vector2(Number(args), Number(args));
        }

        /// <summary>Where an object is on the screen: a UI object's position, a 3D object's middle as
        /// the main camera sees it.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            // Kit sets a UI object's position straight to screen pixels, so a RectTransform's
            // position is returned as it is.
            if (go.transform is RectTransform) return go.transform.position;
            Collider c = go.GetComponentsInChildren<Collider>().FirstOrDefault(x => x.enabled);
            Renderer r = go.GetComponentInChildren<Renderer>();
            // Uses the first enabled collider's centre, else a renderer's centre, else the pivot.
            // The depth is dropped when the result becomes a Vector2.
            Vector3 world = c != null ? c.bounds.center : r != null ? r.bounds.center : go.transform.position;
            return Camera.main.WorldToScreenPoint(world);
        }

        static void Guarded(Action action)
        {
            // Exceptions from handlers invoked by reflection arrive wrapped in
            // TargetInvocationException, so the inner one is logged to show the real cause.
            try { action(); }
            catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        public static void Click(GameObject go)
        {
            Button b = go.GetComponent<Button>();
            Toggle t = go.GetComponent<Toggle>();
            if (b == null && t == null) throw new ArgumentException(go.name + " is neither a button nor a toggle");
            // An object with both a Button and a Toggle gets both pressed, the button first.
            if (b != null) Guarded(b.Press);
            if (t != null) Guarded(t.Press);
        }

        public static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            if (field == null) throw new ArgumentException(go.name + " is not an input field");
            // An inactive or non-interactable field is skipped silently and its text stays
            // unchanged.
            if (!field.IsActive() || !field.IsInteractable()) return;
            field.text = text;
            Guarded(() => field.onEndEdit.Invoke(text));
        }

        static Touch Finger(int id, Vector2 p, Vector2 delta, TouchPhase phase)
        {
            // tapCount is always 1, so a double tap shows up as two separate taps.
            return new Touch { fingerId = id, position = p, deltaPosition = delta, phase = phase, tapCount = 1 };
        }

        static void Fingers(params Touch[] touches)
        {
            Input.HostSetTouches(touches);
            // The first finger drives the mouse. The mouse is held while that finger hasn't ended
            // or been cancelled. With no fingers, the mouse stays where it was and is released.
            bool held = touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
            Input.HostSetMouse(touches.Length > 0 ? touches[0].position : (Vector2)Input.mousePosition, held);
            // Each call advances exactly one frame, so every touch state is seen for one frame.
            Host.Frame();
        }

        public static void Tap(Vector2 p)
        {
            // A tap takes three frames: Began, Ended, and then no touches.
            Fingers(Finger(0, p, Vector2.zero, TouchPhase.Began));
            Fingers(Finger(0, p, Vector2.zero, TouchPhase.Ended));
            Fingers();
        }

        /// <summary>
        /// Number of frames for a duration, never fewer than one. For example, 0.5 s at a frame
        /// time of 1/60 s gives 30.
        /// </summary>
        static int Steps(float seconds) { return Mathf.Max(1, Mathf.RoundToInt(seconds / Host.FrameTime)); }

        public static void Drag(Vector2 a, Vector2 b, float seconds)
        {
            int n = Steps(seconds);
            Fingers(Finger(0, a, Vector2.zero, TouchPhase.Began));
            Vector2 last = a;
            // The finger moves in n equal steps that end exactly on b, each carrying its delta
            // from the previous point. Counting the begin, end and release frames, a drag takes n
            // + 3 frames.
            for (int i = 1; i <= n; i++)
            {
                Vector2 p = Vector2.Lerp(a, b, (float)i / n);
                Fingers(Finger(0, p, p - last, TouchPhase.Moved));
                last = p;
            }
            Fingers(Finger(0, b, Vector2.zero, TouchPhase.Ended));
            Fingers();
        }

        static void TwoFingers(Func<float, Vector2[]> at, float seconds)
        {
            int n = Steps(seconds);
            // at(0) gives the start points, and the deltas are measured from them. The fingers
            // lift where the last step, at(1), left them.
            Vector2[] last = at(0);
            Fingers(Finger(0, last[0], Vector2.zero, TouchPhase.Began), Finger(1, last[1], Vector2.zero, TouchPhase.Began));
            for (int i = 1; i <= n; i++)
            {
                Vector2[] p = at((float)i / n);
                Fingers(Finger(0, p[0], p[0] - last[0], TouchPhase.Moved), Finger(1, p[1], p[1] - last[1], TouchPhase.Moved));
                last = p;
            }
            Fingers(Finger(0, last[0], Vector2.zero, TouchPhase.Ended), Finger(1, last[1], Vector2.zero, TouchPhase.Ended));
            Fingers();
        }

        /// <summary>Two fingers on a circle around c, turned by the degrees given (counter-clockwise
        /// on the screen for a positive angle).</summary>
        public static void Twist(Vector2 c, float radius, float degrees, float seconds)
        {
            TwoFingers(t =>
            {
                // The fingers sit on opposite ends of a diameter, 2·radius apart. For example, 90
                // degrees at t 0.5 turns them 45°, to c ± radius·(0.707, 0.707).
                float a = degrees * t * Mathf.Deg2Rad;
                Vector2 d = new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * radius;
                return new[] { c - d, c + d };
            }, seconds);
        }

        public static void Pinch(Vector2 c, float from, float to, float seconds)
        {
            TwoFingers(t =>
            {
                // from and to are the distances between the fingers, which lie on a horizontal
                // line with each half that distance from c. For example, from 100 gives c ± (50,
                // 0).
                Vector2 d = new Vector2(Mathf.Lerp(from, to, t) / 2f, 0);
                return new[] { c - d, c + d };
            }, seconds);
        }

        static void RightDrag(Vector2 a, Vector2 b, float seconds)
        {
            int n = Steps(seconds);
            // i runs from 0 to n, giving n + 1 frames along the line with the third mouse argument
            // true, then one frame at b with it false.
            for (int i = 0; i <= n; i++)
            {
                Input.HostSetMouse(Vector2.Lerp(a, b, (float)i / n), false, true);
                Host.Frame();
            }
            Input.HostSetMouse(b, false, false);
            Host.Frame();
        }

        static void HoldKeys(string keys, float seconds)
        {
            // The keys are KeyCode names joined by '+', parsed case-insensitively. An unknown name
            // throws ArgumentException from Enum.Parse before any key is set.
            Input.HostSetKeys(keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)));
            Host.Run(seconds);
            // The keys are cleared and then one more frame is run, so the release is seen.
            Input.HostSetKeys(new KeyCode[0]);
            Host.Frame();
        }
    }
}
