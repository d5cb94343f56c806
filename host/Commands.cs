/*
 * Turns each typed line into an action on the running game and returns the text to print. Run
 * wraps Execute so that an exception from game code is logged and summed up instead of ending the
 * input loop. Execute splits off the command word and sends the rest to frame stepping, simulated
 * touch and key input, screen printing or Press. The input commands change Input first and then
 * play one frame, so the change takes effect. Quit is a static flag that the caller polls.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player's typed commands, one a line. Run returns what to print (null for nothing).
    /// </summary>
    public static class Commands
    {
        public const string Help =
            "Commands (one a line):\n" +
            "  press NAME [N]   press a button shown on screen (the Nth of that name), or call a public\n" +
            "                   method of the shown view, popup or dialog\n" +
            "  frames N         play N frames of 1/60 s\n" +
            "  touch X [Y]      hold a finger at screen x (0-720; y defaults to 640); plays a frame\n" +
            "  release          lift the finger; plays a frame\n" +
            "  key space|escape press a key (Space jumps, Escape is Android's back); plays a frame\n" +
            "  show             print the screen\n" +
            "  quit             leave";

        /// <summary>Set by the quit command.</summary>
        public static bool Quit { get; private set; }

        public static string Run(string line)
        {
            try
            {
                return Execute(line);
            }
            catch (Exception e)
            {
                // As in Unity, a script's exception is logged and the game goes on.
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                // GetBaseException reaches the innermost exception, so a NullReferenceException
                // thrown inside a method that Press invoked is reported by that name rather than
                // as TargetInvocationException.
                return "(the script threw " + e.GetBaseException().GetType().Name + "; see the log)";
            }
        }

        static string Execute(string line)
        {
            // The split is capped at two parts, so everything after the first space stays one
            // argument: "press ButtonPlay 2" gives "press" and "ButtonPlay 2". A null or blank
            // line yields no parts and prints nothing.
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "press":
                    var pressed = Press(arg);
                    // The screen is sampled after the click without playing a frame, as Frames
                    // does after each frame it plays.
                    Screen.Sample();
                    return pressed;
                case "frames":
                    int count;
                    // A missing count means one frame. A negative or non-numeric count is
                    // rejected, and "frames 0" plays nothing and prints nothing.
                    if (!int.TryParse(arg == "" ? "1" : arg, out count) || count < 0) return "frames needs a count";
                    var played = Frames(count);
                    // Fewer frames than asked can only mean the loop in Frames stopped on
                    // Application.quitRequested.
                    return played < count ? "the game quit after " + played + " frames" : null;
                case "touch":
                    var xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    float x, y = 640;
                    // The invariant culture makes "360.5" parse the same in any locale. y keeps
                    // 640 when only x is given, but a y that fails to parse rejects the whole
                    // command.
                    if (xy.Length == 0 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        || (xy.Length > 1 && !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)))
                        return "touch needs a screen x (and y)";
                    Input.Touch(x, y);
                    Frames(1);
                    return null;
                case "release":
                    Input.Release();
                    Frames(1);
                    return null;
                case "key":
                    KeyCode key;
                    // The parse ignores case, so "space" gives KeyCode.Space. An empty argument
                    // fails and prints "unknown key: ".
                    if (!Enum.TryParse(arg, true, out key)) return "unknown key: " + arg;
                    Input.PressKey(key);
                    Frames(1);
                    return null;
                case "show":
                    return Screen.Text();
                case "quit":
                    Quit = true;
                    return null;
                case "help":
                    return Help;
                default:
                    return "unknown command: " + parts[0] + " (type help)";
            }
        }

        /// <summary>Plays up to count frames; stops early when the game quits. Returns the frames played.</summary>
        static int Frames(int count)
        {
            int i = 0;
            // quitRequested is checked before each frame, so i counts only the frames that were
            // played.
            for (; i < count && !Application.quitRequested; i++)
            {
                EngineLoop.Frame(Scene.Step);
                Screen.Sample();
            }
            return i;
        }

        static string Press(string arg)
        {
            var words = arg.Split(' ');
            var name = words[0];
            int nth;
            // A numeric second word becomes a "#N" suffix, so "press Item 2" looks for "Item#2". A
            // non-numeric second word is ignored.
            if (words.Length > 1 && int.TryParse(words[1], out nth)) name += "#" + nth;
            if (name == "") return "press needs a name";

            var layers = Screen.Layers();
            foreach (var layer in layers)
            {
                // Matching name + "#1" also lets a plain name pick a button listed as "Name#1".
                // Only the first matching button in the first layer that has one is considered.
                var button = Screen.Buttons(layer.root).Where(b => b.name == name || b.name == name + "#1").Select(b => b.button).FirstOrDefault();
                if (button == null) continue;
                // The search stops here even if a later layer holds an interactable button of the
                // same name.
                if (!button.interactable) return name + " is not interactable";
                button.onClick.Invoke();
                return null;
            }
            foreach (var layer in layers)
            {
                // This pass includes inactive buttons, so a button that exists but was not listed
                // as shown is reported instead of falling through to a method call.
                if (layer.root.GetComponentsInChildren<Button>(true).Any(b => b.name == name))
                    return name + " is not shown";
                var method = layer.owner.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                // Only public parameterless instance methods are considered. Those declared in the
                // assembly that holds MonoBehaviour are skipped, so only the owner's game-declared
                // methods can be invoked.
                if (method == null || method.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly) continue;
                method.Invoke(layer.owner, null);
                return null;
            }
            return "nothing called " + name + " on the screen";
        }
    }
}
