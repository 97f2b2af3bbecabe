// Input standing in for mouse, keyboard and screen: one command a line.
// An object path is '/'-joined GameObject names from a scene root ("(Clone)" left out, "#n" telling
// same-named siblings apart); a shorter unique end of it is enough.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one text command into UI events, key or mouse presses, or frames on a GameHost, and
    /// returns the reply text. Find resolves object paths, and Show prints objects under those same
    /// paths.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Help still works after the program has quit. The frames line shows GameHost.FrameStep as
        /// the seconds per frame.
        /// </summary>
        public static readonly string Help =
            "Commands:\n" +
            "  show [path]          the texts, buttons, toggles and sliders of the active windows (under path)\n" +
            "  click <path>         click the button, toggle or pointer handler on that object (or its nearest parent);\n" +
            "                       on a map object (a province) the mouse clicks it on screen; rclick: the right button\n" +
            "  hover <path>         move the mouse over that object (its tooltip shows; show UiTooltip)\n" +
            "  set <path> <value>   set a slider, scrollbar, toggle (on/off), input field (\"\" to empty it) or dropdown (index or text)\n" +
            "  key <KeyCode>        press a key for one frame (Space, Escape, 1, 2, 3, F6, ...)\n" +
            "  frames <n>           run n frames (" + GameHost.FrameStep + " s each)\n" +
            "  days <n>             run until n game days have passed\n" +
            "  help, quit\n" +
            "A path is GameObject names joined by '/'; its last names are enough when they are unique.\n";

        /// <summary>
        /// Splits the line at its first space into a lowercase verb and a trimmed rest. For
        /// example, "SET Volume/Slider 0.5" gives verb "set" and rest "Volume/Slider 0.5". An empty
        /// line gets an empty reply, and after a quit every verb except help gets the ended
        /// message.
        /// </summary>
        public static string Run(GameHost host, string line)
        {
            line = line.Trim();
            if (line.Length == 0) return string.Empty;
            int space = line.IndexOf(' ');
            string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            if (host.HasQuit && verb != "help") return "The program has ended.";
            switch (verb)
            {
                case "help": return Help;
                case "quit": case "exit":
                    // host.Quit makes HasQuit true at once, and the engine is then sent the
                    // application-quit event.
                    host.Quit();
                    Engine.SendApplicationQuit();
                    return "Bye.";
                case "show": return Show(rest);
                case "click": return Click(host, rest);
                // rclick always goes through the on-screen mouse with the right button and never
                // through UI click handlers.
                case "rclick": return MouseClick(host, rest, KeyCode.Mouse1);
                case "hover": return Hover(host, rest);
                case "set": return Set(host, rest);
                case "key": return Key(host, rest);
                case "frames": return RunFrames(host, rest);
                case "days": return Days(host, rest);
                default: return "Unknown command '" + verb + "'. Type help.";
            }
        }

        // ---- paths ----

        static IEnumerable<Transform> Kids(Transform t)
        {
            // Yields the direct children in sibling order, inactive ones included; callers filter
            // by activity themselves.
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }

        /// <summary>
        /// Removes every "(Clone)" that Instantiate appends, plus surrounding spaces, so clones
        /// print and match under their template's name.
        /// </summary>
        static string Clean(string name) { return name.Replace("(Clone)", string.Empty).Trim(); }

        // The scene roots while one look-up runs (the scenes do not change during it).
        static List<Transform> roots;

        /// <summary>
        /// Holds the scene roots for one look-up, so Step does not query them again for every
        /// root-level object. A nested call, as when Show calls Find, reuses the outer list, and
        /// finally clears it even when the look-up throws.
        /// </summary>
        static T WithRoots<T>(Func<T> lookUp)
        {
            if (roots != null) return lookUp();
            roots = Engine.SceneRoots().Select(g => g.transform).ToList();
            try { return lookUp(); }
            finally { roots = null; }
        }

        /// <summary>The object's own name in a path: its clean name, with #n when siblings share it.</summary>
        static string Step(Transform t)
        {
            var name = Clean(t.name);
            // Root-level objects have the scene roots as siblings, taken from the cache while
            // WithRoots runs and queried afresh otherwise.
            var siblings = t.parent != null ? Kids(t.parent).ToList() : roots ?? Engine.SceneRoots().Select(g => g.transform).ToList();
            var same = siblings.Where(s => Clean(s.name) == name && s.gameObject.activeInHierarchy).ToList();
            // Numbers count only active siblings with the same clean name, from 1 in sibling
            // order. Three active "Row" children give Row#1, Row#2 and Row#3, while a lone Row, or
            // an inactive one, keeps the plain name.
            return same.Count > 1 && same.Contains(t) ? name + "#" + (same.IndexOf(t) + 1) : name;
        }

        public static string PathOf(Transform t)
        {
            var parts = new List<string>();
            // Walks up to the scene root, inserting each step at the front, so the result reads
            // root first, for example Canvas/Panel/Ok.
            for (; t != null; t = t.parent) parts.Insert(0, Step(t));
            return string.Join("/", parts);
        }

        /// <summary>
        /// A depth-first pre-order walk over every active object in all scenes. Pushing in reverse
        /// makes the pop order follow root order and sibling order.
        /// </summary>
        static IEnumerable<Transform> ActiveObjects()
        {
            var stack = new Stack<Transform>();
            var roots = Engine.SceneRoots();
            for (int i = roots.Count - 1; i >= 0; i--) if (roots[i].activeInHierarchy) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t;
                var children = Kids(t).ToList();
                // activeSelf is enough here: a child is only reached through an active parent, so
                // for it activeSelf matches activeInHierarchy.
                for (int i = children.Count - 1; i >= 0; i--) if (children[i].gameObject.activeSelf) stack.Push(children[i]);
            }
        }

        /// <summary>The active object whose path is, or ends with, the given path; null with a message when none or many.</summary>
        public static Transform Find(string path, out string error)
        {
            // A lambda cannot capture an out parameter, so the message passes through a local.
            string message = null;
            var found = WithRoots(() => FindIn(path, out message));
            error = message;
            return found;
        }

        static Transform FindIn(string path, out string error)
        {
            error = null;
            // Surrounding slashes are ignored, so "/Panel/Ok/" is the same as "Panel/Ok".
            path = path.Trim().Trim('/');
            if (path.Length == 0) { error = "Give an object path (see show)."; return null; }
            var matches = new List<Transform>();
            foreach (var t in ActiveObjects())
            {
                var full = PathOf(t);
                // An exact full path, with case ignored, wins at once, even if shorter endings
                // also match other objects.
                if (string.Equals(full, path, StringComparison.OrdinalIgnoreCase)) return t;
                // The leading slash makes a match end on a whole step: "Ok" matches
                // Canvas/Panel/Ok but not Canvas/Panel/BackOk.
                if (full.EndsWith("/" + path, StringComparison.OrdinalIgnoreCase)) matches.Add(t);
            }
            if (matches.Count == 1) return matches[0];
            if (matches.Count == 0) { error = "Nothing on screen at '" + path + "'."; return null; }
            // For an ambiguous path, at most eight matching paths are listed, followed by an
            // ellipsis when there are more.
            var sb = new StringBuilder("'" + path + "' is ambiguous (" + matches.Count + " objects):");
            foreach (var m in matches.Take(8)) sb.Append("\n  ").Append(PathOf(m));
            if (matches.Count > 8) sb.Append("\n  ...");
            error = sb.ToString();
            return null;
        }

        // ---- input ----

        static string Click(GameHost host, string path)
        {
            // Click only reports when the target, or the object that would take the click, is a
            // disabled or non-interactable Selectable. Otherwise it tries uGUI click handlers,
            // then NGUI OnClick, then a real mouse click through the map.
            var target = Find(path, out var error);
            if (target == null) return error;
            var name = PathOf(target);
            var off = target.GetComponent<Selectable>();
            if (off != null && !off.enabled) return name + " is disabled: nothing happens.";
            // GetEventHandler finds the target or its nearest parent that has a click handler, the
            // same object ExecuteHierarchy below reaches.
            var receiver = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target.gameObject);
            var selectable = receiver != null ? receiver.GetComponent<Selectable>() : null;
            if (selectable != null && (!selectable.IsInteractable() || !selectable.enabled)) return PathOf(receiver.transform) + " is disabled: nothing happens.";
            Leave();
            var es = EventSystem.current;
            // The event system reports the target as under the pointer only while the click runs,
            // then forgets it.
            if (es != null) es.pointerOverGameObject = target.gameObject;
            bool done = ExecuteEvents.ExecuteHierarchy(target.gameObject, new PointerEventData(es), ExecuteEvents.pointerClickHandler) != null
                || NguiClick(target);
            if (es != null) es.pointerOverGameObject = null;
            // When nothing on the UI took the click, the object is clicked as a map object through
            // its collider, using the left button.
            if (!done) return MouseClick(host, path, KeyCode.Mouse0);
            // Runs frames so that the click's effects, such as windows or scene loads, take place
            // before the reply.
            host.Settle();
            return "Clicked " + name + ".";
        }

        // A map object is clicked with the mouse: the pointer over its collider on the main camera's screen,
        // the button down for a frame and up the next; the game's own raycasts find what is under it.
        static string MouseClick(GameHost host, string path, KeyCode button)
        {
            var target = Find(path, out var error);
            if (target == null) return error;
            var name = PathOf(target);
            // The collider may be on the object or on any parent. The centre of its bounds is
            // projected through Camera.main to the screen point where the mouse is placed.
            var collider = target.GetComponentInParent<Collider>();
            var cam = Camera.main;
            if (collider == null || cam == null) return "Nothing to click at " + name + ".";
            // Any hovered UI object gets its exit first, so the mouse is no longer over the UI
            // when it clicks the map.
            Leave();
            Input.mousePosition = cam.WorldToScreenPoint(collider.bounds.center);
            Input.PressKey(button);
            host.Settle();
            return (button == KeyCode.Mouse1 ? "Right-clicked " : "Clicked ") + name + ".";
        }

        // The mouse over a UI object: it stays there (over the UI) until the mouse moves to another object or the map.
        static GameObject hovered;

        static string Hover(GameHost host, string path)
        {
            var target = Find(path, out var error);
            if (target == null) return error;
            Leave();
            var es = EventSystem.current;
            // If nothing on the object or its parents handles pointer enter, no object stays
            // hovered, because Leave has already cleared the last one.
            if (ExecuteEvents.ExecuteHierarchy(target.gameObject, new PointerEventData(es), ExecuteEvents.pointerEnterHandler) == null)
                return "Nothing reacts to the mouse at " + PathOf(target) + ".";
            // Kept so that the next Leave can send the matching exit to this same object.
            hovered = target.gameObject;
            if (es != null) es.pointerOverGameObject = hovered;
            host.Settle();
            return "The mouse is over " + PathOf(target) + ".";
        }

        static void Leave()
        {
            var es = EventSystem.current;
            // The exit goes to the object that received the enter. The pointer-over object is
            // cleared only if it still is that hovered object.
            if (hovered != null) ExecuteEvents.ExecuteHierarchy(hovered, new PointerEventData(es), ExecuteEvents.pointerExitHandler);
            if (es != null && es.pointerOverGameObject == hovered) es.pointerOverGameObject = null;
            hovered = null;
        }

        // NGUI sends OnClick to the object under the mouse, or the nearest parent that takes it.
        static bool NguiClick(Transform target)
        {
            // Walks up from the target and stops at the first object with an active, enabled
            // component that has a public parameterless OnClick. Every such component on that
            // object is called, and none above it.
            for (var t = target; t != null; t = t.parent)
            {
                var takers = t.GetComponents<MonoBehaviour>().Where(c => c.isActiveAndEnabled && c.GetType().GetMethod("OnClick", Type.EmptyTypes) != null).ToList();
                if (takers.Count == 0) continue;
                foreach (var c in takers)
                {
                    // An exception thrown inside OnClick arrives wrapped by reflection. Its inner
                    // exception is logged, and the click still counts as done.
                    try { c.GetType().GetMethod("OnClick", Type.EmptyTypes).Invoke(c, null); }
                    catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
                return true;
            }
            return false;
        }

        static string Set(GameHost host, string rest)
        {
            // Splits at the last space, so the path may contain spaces but the value is one word.
            // "set Options/Master Volume 0.8" gives the path "Options/Master Volume" and the value
            // "0.8".
            int space = rest.LastIndexOf(' ');
            if (space < 0) return "Usage: set <path> <value>";
            var target = Find(rest.Substring(0, space), out var error);
            if (target == null) return error;
            var text = rest.Substring(space + 1).Trim();
            var name = PathOf(target);
            string result = null;
            try { result = SetValue(target.gameObject, text); }
            catch (Exception e) { Debug.LogException(e); result = "Set " + name + "."; }
            if (result == null) return "Nothing to set at " + name + ".";
            // Only replies that start with "Set" mean a value changed; messages such as "A number,
            // please." run no frames.
            if (result.StartsWith("Set")) host.Settle();
            return result;
        }

        static string SetValue(GameObject go, string text)
        {
            float number;
            // Numbers parse with the invariant culture, so "0.5" works and "0,5" does not. "1"
            // counts as both a number and on, and "0" as both a number and off.
            bool isNumber = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            bool? onOff = text == "on" || text == "true" || text == "1" ? true : text == "off" || text == "false" || text == "0" ? (bool?)false : null;
            // The first matching component type wins, in the order checked here, so an object with
            // both a Slider and a Toggle is set as a slider.
            var slider = go.GetComponent<Slider>();
            // The reply reads the value back from the control, so any clamping the slider applies
            // shows in it.
            if (slider != null) { if (!isNumber) return "A number, please."; slider.value = number; return "Set slider to " + slider.value.ToString(CultureInfo.InvariantCulture) + "."; }
            var scrollbar = go.GetComponent<Scrollbar>();
            if (scrollbar != null) { if (!isNumber) return "A number, please."; scrollbar.value = number; return "Set scrollbar to " + scrollbar.value.ToString(CultureInfo.InvariantCulture) + "."; }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) { if (onOff == null) return "on or off, please."; toggle.isOn = onOff.Value; return "Set toggle " + (toggle.isOn ? "on." : "off."); }
            var input = go.GetComponent<InputField>();
            // A value of two double quotes empties the field; any other text is set exactly as
            // given.
            if (input != null) { input.text = text == "\"\"" ? string.Empty : text; return "Set text to '" + input.text + "'."; }
            var dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null)
            {
                // Option text is tried first, with case ignored, then an index. With the options
                // Low and High, both "high" and "1" select High.
                int index = dropdown.options.FindIndex(o => string.Equals(o.text, text, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && !int.TryParse(text, out index)) return "No option '" + text + "'.";
                // A parsed index outside 0 to options.Count - 1, negative ones included, is
                // refused.
                if (index < 0 || index >= dropdown.options.Count) return "No option " + index + ".";
                dropdown.value = index;
                return "Set dropdown to " + dropdown.options[dropdown.value].text + ".";
            }
            var nguiSlider = go.GetComponent<UISlider>();
            if (nguiSlider != null) { if (!isNumber) return "A number, please."; nguiSlider.value = number; return "Set slider to " + nguiSlider.value.ToString(CultureInfo.InvariantCulture) + "."; }
            var nguiToggle = go.GetComponent<UIToggle>();
            if (nguiToggle != null) { if (onOff == null) return "on or off, please."; nguiToggle.value = onOff.Value; return "Set toggle " + (nguiToggle.value ? "on." : "off."); }
            return null;
        }

        static string Key(GameHost host, string name)
        {
            // A single digit means the number row, so "1" becomes Alpha1.
            if (name.Length == 1 && char.IsDigit(name[0])) name = "Alpha" + name;
            // Names match with case ignored. A plain number is refused, because Enum.TryParse
            // would accept any number as a KeyCode value.
            if (!Enum.TryParse(name, true, out KeyCode key) || int.TryParse(name, out _)) return "Unknown key '" + name + "'.";
            Input.PressKey(key);
            host.Settle();
            return "Pressed " + key + ".";
        }

        static string RunFrames(GameHost host, string text)
        {
            // Zero is accepted and runs no frames; negative numbers and anything that is not an
            // integer get the usage line.
            if (!int.TryParse(text, out var n) || n < 0) return "Usage: frames <n>";
            host.Frames(n);
            return "Ran " + n + " frames.";
        }

        static string Days(GameHost host, string text)
        {
            if (!int.TryParse(text, out var n) || n < 0) return "Usage: days <n>";
            var gm = GlobalManager.Instance;
            // Days are counted only in the actualyGame stage; before that the timer is not read at
            // all.
            if (gm == null || gm.gameStage != GlobalManager.GameStage.actualyGame) return "No game is running: days pass once a game has started.";
            var timer = gm.timer;
            int start = timer.CurrTime;
            // The frame budget is 40 frames for each day asked plus 40 more, so "days 3" allows at
            // most 160 frames.
            int limit = (n + 1) * 40;
            // A window that pauses the game (or the pause button) stops the days; a clock that stands otherwise is waited for a day's frames at most.
            for (int i = 0, still = 0; i < limit && still < 40 && timer.CurrTime < start + n && !host.HasQuit && !timer.IsPaused; i++)
            {
                int before = timer.CurrTime;
                host.Frames(1);
                // Any change of CurrTime resets still to 0, so only 40 unchanged frames in a row
                // end the wait.
                still = timer.CurrTime == before ? still + 1 : 0;
            }
            // A pause ends the loop at once, so Settle then runs the frames that any other input
            // would get.
            if (timer.IsPaused) host.Settle();
            int passed = timer.CurrTime - start;
            var sb = new StringBuilder(passed + (passed == 1 ? " day" : " days") + " passed; the date is " + timer.CurrentDateString + " (speed: " + timer.GetTimeSpeed() + ").");
            // A shortfall is put down to a pause, or otherwise to a standing clock. The
            // standing-clock message also covers using up the frame budget or a quit.
            if (passed < n) sb.Append(timer.IsPaused ? " The game is paused." : " The clock stands.");
            return sb.ToString();
        }

        // ---- screen ----

        static string Show(string path) { return WithRoots(() => ShowIn(path)); }

        static string ShowIn(string path)
        {
            // With a path, that one object is the start and is headed by its full path. Without
            // one, every active scene root is a start, each headed by its own step name.
            var roots = new List<Transform>();
            if (path.Length > 0)
            {
                var t = Find(path, out var error);
                if (t == null) return error;
                roots.Add(t);
            }
            else foreach (var go in Engine.SceneRoots()) if (go.activeInHierarchy) roots.Add(go.transform);
            var sb = new StringBuilder();
            foreach (var root in roots) Write(root, 0, sb, path.Length > 0 ? PathOf(root) : Step(root));
            return sb.Length == 0 ? "Nothing to show." : sb.ToString();
        }

        // Writes the object if it or something under it has a text or control to show; returns whether it did.
        static bool Write(Transform t, int depth, StringBuilder sb, string name)
        {
            // An enabled CanvasGroup with an alpha of 0 or less hides its whole subtree.
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha <= 0f) return false;
            var own = Describe(t.gameObject);
            var inner = new StringBuilder();
            // Children are written into a separate buffer first, because the parent's line is
            // wanted only when it, or something below it, has content.
            foreach (var child in Kids(t))
                if (child.gameObject.activeSelf) Write(child, depth + 1, inner, Step(child));
            if (own.Length == 0 && inner.Length == 0) return false;
            // Two spaces of indent per depth, then the name with its own description, then the
            // children's lines.
            sb.Append(' ', depth * 2).Append(name);
            if (own.Length > 0) sb.Append("  ").Append(own);
            sb.Append('\n').Append(inner);
            return true;
        }

        static string Describe(GameObject go)
        {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>())
            {
                // A disabled Selectable is still listed, as a disabled toggle or otherwise as a
                // disabled button. Other disabled behaviours are left out.
                if (c is Selectable s && !s.enabled) { parts.Add("[" + (c is Toggle ? "toggle" : "button") + ", disabled]"); continue; }
                if (c is Behaviour b && !b.enabled) continue;
                switch (c)
                {
                    // Texts appear only when they are non-empty. Each matching component adds a
                    // part, and the parts are joined by two spaces.
                    case Text text when text.text.Length > 0: parts.Add(Quote(text.text)); break;
                    case TMPro.TMP_Text tmp when tmp.text.Length > 0: parts.Add(Quote(tmp.text)); break;
                    case UILabel label when label.text.Length > 0: parts.Add(Quote(label.text)); break;
                    case Button button: parts.Add(button.IsInteractable() ? "[button]" : "[button, disabled]"); break;
                    case Toggle toggle: parts.Add(toggle.isOn ? "[x] toggle" : "[ ] toggle"); break;
                    case Slider slider: parts.Add("slider " + F(slider.value) + " (" + F(slider.minValue) + ".." + F(slider.maxValue) + ")"); break;
                    case Scrollbar bar: parts.Add("scrollbar " + F(bar.value)); break;
                    // The options are joined by " | ", with the chosen one starred, for example:
                    // dropdown: Low | *High.
                    case Dropdown dropdown: parts.Add("dropdown: " + string.Join(" | ", dropdown.options.Select((o, i) => (i == dropdown.value ? "*" : "") + o.text))); break;
                    case InputField input: parts.Add("input " + Quote(input.text)); break;
                    case UIButton nguiButton: parts.Add(nguiButton.isEnabled ? "[button]" : "[button, disabled]"); break;
                    case UIToggle nguiToggle: parts.Add(nguiToggle.value ? "[x] toggle" : "[ ] toggle"); break;
                    case UISlider nguiSlider: parts.Add("slider " + F(nguiSlider.value)); break;
                }
            }
            return string.Join("  ", parts);
        }

        /// <summary>
        /// Keeps a text on one line: newlines become a backslash and n, and carriage returns are
        /// dropped.
        /// </summary>
        static string Quote(string s) { return "\"" + s.Replace("\n", "\\n").Replace("\r", string.Empty) + "\""; }
        /// <summary>
        /// At most two decimals, in the invariant culture: 1 gives "1", 0.5 gives "0.5" and 0.333
        /// gives "0.33".
        /// </summary>
        static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    }
}
