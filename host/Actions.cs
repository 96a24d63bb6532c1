// The player's input as the engine delivers it: what a wired button, toggle or input field would do, each applied in turn
// as soon as its object is up (active).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public sealed class Actions
    {
        public const string Syntax =
            "  send OBJECT MESSAGE [ARG]   SendMessage by name to the first active object so named (ARG: int, float, true/false, else text)\n" +
            "  send OBJECT METHOD ARG ARG...  calls the method with these arguments, as a wired button's delegate does (an enum by name or number)\n" +
            "  toggle OBJECT true|false    sets the UIToggle on the object\n" +
            "  input OBJECT TEXT           types TEXT into the UIInput on the object\n" +
            "  wait OBJECT                 waits until the object is up\n" +
            "  key KEY                     presses the key (a KeyCode name; Escape is the back key), let go in the next frame\n" +
            "  gone OBJECT                 waits until no object so named is up\n" +
            "  stick OBJECT X Y            holds the UIJoyStick on OBJECT toward X,Y (0 0 lets go): it sends its move each frame\n" +
            "  move OBJECT X Z             the character on the object walks to (X, Z), as a touch on the floor sends it\n" +
            "  contact OBJECT OTHER        reports OTHER's collider inside OBJECT's trigger (OnTriggerEnter), as physics does\n" +
            "  quit                        closes the application";

        readonly ConcurrentQueue<string> m_Incoming = new ConcurrentQueue<string>();
        readonly List<string> m_Pending = new List<string>();
        static KeyCode s_Pressed;
        static UIJoyStick s_Stick;
        static Vector2 s_Held;

        // Thread-safe: standard input adds from its own thread.
        public void Add(string line)
        {
            if (!string.IsNullOrWhiteSpace(line) && !line.TrimStart().StartsWith("#"))
                m_Incoming.Enqueue(line.Trim());
        }

        public IList<string> Pending
        {
            get
            {
                string line;
                while (m_Incoming.TryDequeue(out line))
                    m_Pending.Add(line);
                return m_Pending;
            }
        }

        // Applies the first waiting action if its object is up; one action a frame, as a player's taps come.
        public bool ApplyNext()
        {
            // The key that the last action pressed is let go.
            if (s_Pressed != KeyCode.None)
                Input.SetKey(s_Pressed, false);
            // Cleared even when nothing was down, so the next call releases nothing; a "key"
            // action applied later in this same call sets it again.
            s_Pressed = KeyCode.None;
            // A held stick sends its move every frame, as UIJoyStick does while touched.
            if (s_Stick != null)
            {
                s_Stick.joystickValue = s_Held;
                // This repeat comes before the empty-queue return below, so a held stick keeps
                // sending its move on every call, even when no action waits.
                s_Stick.SendMessage("CreateEvent", "On_JoystickMove");
            }
            // Reading Pending first moves any newly added lines into m_Pending, so the
            // m_Pending[0] below sees them.
            if (Pending.Count == 0)
                return false;
            string line = m_Pending[0];
            Action deed;
            try
            {
                // Add keeps only non-blank lines, so Words yields at least one word here. An
                // unclosed quote makes Words throw FormatException, which lands in the catch
                // below.
                deed = Ready(line);
            }
            catch (FormatException e)
            {
                Engine.Show("action", "dropped \"" + line + "\": " + e.Message);
                // A malformed line is dropped and reported rather than retried, so it cannot hold
                // back the lines behind it.
                m_Pending.RemoveAt(0);
                return false;
            }
            // Null means the line's object is not up yet: the line stays at the head and is tried
            // again on the next call, with no limit. Every later line waits behind it.
            if (deed == null)
                return false;
            // The line is removed before it runs, so it is never applied twice, even if deed
            // throws out of this method.
            m_Pending.RemoveAt(0);
            Engine.Show("action", line);
            deed();
            return true;
        }

        // What the action does, once its object is up; null while it waits.
        static Action Ready(string line)
        {
            List<string> words = Words(line);
            string verb = words[0].ToLowerInvariant();
            // "quit" and "key" are decided before the object and loading-circle checks, so they
            // never wait.
            if (verb == "quit")
                return Application.Quit;
            KeyCode key;
            if (verb == "key")
                return words.Count > 1 && Enum.TryParse(words[1], true, out key) ? () => Input.SetKey(s_Pressed = key, true) : throw new FormatException("no key named");
            if (words.Count < 2)
                throw new FormatException("no object named");
            // A tap does not reach the screen while the loading circle of a request covers it.
            UILoading loading = SingletonBase<UILoading>.Get;
            // Only "wait" is exempt. "gone" and every other verb return null while the circle is
            // shown, so even an unknown verb waits here instead of failing. A lone unknown word,
            // e.g. "jump", fails earlier with "no object named".
            if (verb != "wait" && loading != null && loading.uiLoadingCircle != null && loading.uiLoadingCircle.gameObject.activeInHierarchy)
                return null;
            GameObject go = GameObject.Find(Unquote(words[1]));
            // The third word is kept raw, quotes included; each case unquotes or parses it as it
            // needs.
            string rest = words.Count > 2 ? words[2] : null;
            switch (verb)
            {
                case "wait":
                    // Once the object is found, the no-op is applied and the line is consumed.
                    return go != null ? () => { } : (Action)null;
                case "gone":
                    return go == null ? () => { } : (Action)null;
                case "send":
                    if (rest == null)
                        throw new FormatException("no message named");
                    if (go == null)
                        return null;
                    // Two or more arguments go through reflection, e.g. "send Panel SetTab 2 true"
                    // calls SetTab(2, true). With exactly one argument, SendMessage carries it
                    // instead.
                    if (words.Count > 4)
                        return Delegate(go, Unquote(rest), words.Skip(3).Select(Argument).ToArray());
                    // The argument is parsed once, while the line is read, not again when the
                    // action runs.
                    object arg = words.Count > 3 ? Argument(words[3]) : null;
                    return () => go.SendMessage(Unquote(rest), arg, SendMessageOptions.RequireReceiver);
                case "toggle":
                    bool on;
                    // bool.TryParse fails on a missing word and ignores case. Arguments are
                    // checked before the object lookup, so a malformed line fails even while its
                    // object is absent.
                    if (!bool.TryParse(rest, out on))
                        throw new FormatException("toggle takes true or false");
                    if (go == null)
                        return null;
                    UIToggle toggle = go.GetComponent<UIToggle>();
                    // A missing component is an error, not a reason to wait; the line is dropped.
                    if (toggle == null)
                        throw new FormatException("no UIToggle on " + go.name);
                    return () => toggle.value = on;
                case "stick":
                    float x, y;
                    // Numbers are read with the invariant culture: "0.5" parses, "0,5" does not.
                    if (words.Count < 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        throw new FormatException("stick takes X and Y");
                    if (go == null)
                        return null;
                    UIJoyStick stick = go.GetComponent<UIJoyStick>();
                    if (stick == null)
                        throw new FormatException("no UIJoyStick on " + go.name);
                    return () =>
                    {
                        stick.joystickValue = s_Held = new Vector2(x, y);
                        // Zero releases the stick and sends the end event once; any other value
                        // makes ApplyNext repeat the move every call. Only one stick is held at a
                        // time, so a later stick action replaces s_Stick.
                        s_Stick = s_Held == Vector2.zero ? null : stick;
                        stick.SendMessage("CreateEvent", s_Stick != null ? "On_JoystickMove" : "On_JoystickMoveEnd");
                    };
                case "move":
                    float mx, mz;
                    if (words.Count < 4 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out mx) || !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out mz))
                        throw new FormatException("move takes X and Z");
                    // The line waits until the object exists and also carries a Character.
                    Character character = go != null ? go.GetComponent<Character>() : null;
                    if (character == null)
                        return null;
                    // The height is the character's own, read when the action runs, so only X and
                    // Z move.
                    return () => character.Move(new Vector3(mx, character.cached_transform.position.y, mz));
                case "contact":
                    GameObject other = rest != null ? GameObject.Find(Unquote(rest)) : throw new FormatException("no other object named");
                    if (go == null || other == null)
                        return null;
                    // GetComponentInChildren searches OTHER and its children and returns the first
                    // active collider.
                    Collider body = other.GetComponentInChildren<Collider>();
                    if (body == null)
                        throw new FormatException("no collider on " + other.name);
                    return () => go.SendMessage("OnTriggerEnter", body, SendMessageOptions.RequireReceiver);
                case "input":
                    if (go == null)
                        return null;
                    UIInput input = go.GetComponent<UIInput>();
                    if (input == null)
                        throw new FormatException("no UIInput on " + go.name);
                    // Without TEXT the field is set to "". Quotes are stripped only when they
                    // enclose the whole word.
                    return () => input.value = Unquote(rest ?? "");
            }
            throw new FormatException("unknown action " + verb);
        }

        // A button's delegate with its arguments set in the inspector: the public method of that name and as many parameters on
        // one of the object's scripts.
        static Action Delegate(GameObject go, string method, object[] args)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                // Only public methods are searched, in component order. Overloads are told apart
                // only by parameter count, and the first match is used.
                MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && !x.IsGenericMethodDefinition && x.GetParameters().Length == args.Length);
                if (m == null)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    Type type = ps[i].ParameterType;
                    try
                    {
                        // Enums take a name (Enum.Parse, case-sensitive) or a number; anything
                        // else goes through Convert.ChangeType, e.g. int 2 becomes 2f for a float
                        // parameter. A FormatException from ChangeType, such as "abc" for an int,
                        // is not caught here but reaches ApplyNext the same way.
                        values[i] = type.IsEnum ? (args[i] is string ? Enum.Parse(type, (string)args[i]) : Enum.ToObject(type, args[i])) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
                    }
                    catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is OverflowException)
                    {
                        throw new FormatException(args[i] + " is no " + type.Name);
                    }
                }
                return () =>
                {
                    try
                    {
                        // Conversion already happened at parse time, so only the method's own
                        // failures happen here.
                        m.Invoke(script, values);
                    }
                    catch (TargetInvocationException e)
                    {
                        // Engine.Errors is locked because Report reads it under the same lock. The
                        // method's exception is recorded there instead of propagating from
                        // ApplyNext.
                        lock (Engine.Errors)
                            Engine.Errors.Add(e.InnerException ?? e);
                    }
                };
            }
            throw new FormatException("no " + method + " with " + args.Length + " arguments on " + go.name);
        }

        // Splits at spaces; "a quoted part" stays one word, quotes kept.
        static List<string> Words(string line)
        {
            var words = new List<string>();
            for (int i = 0; i < line.Length;)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                int end = i;
                if (line[i] == '"')
                {
                    // The end falls just past the closing quote; a missing quote gives -1 + 1 = 0.
                    end = line.IndexOf('"', i + 1) + 1;
                    if (end == 0)
                        throw new FormatException("unclosed quote");
                }
                // Scanning carries on to the next space, so `"a b"c` stays a single word. For
                // example, `input Name "Jo Ann"` splits into input, Name and "Jo Ann".
                while (end < line.Length && !char.IsWhiteSpace(line[end]))
                    end++;
                words.Add(line.Substring(i, end - i));
                i = end;
            }
            return words;
        }

        static string Unquote(string s)
        {
            // A lone `"` (length 1) is returned unchanged.
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        /// <summary>
        /// Order matters here: quoted text stays a string, so "\"2\"" gives "2". An integer is
        /// tried before a float, so 2 gives int 2 and 2.5 gives float 2.5. Then true/false gives a
        /// bool, and anything else is returned as bare text.
        /// </summary>
        static object Argument(string s)
        {
            int i;
            float f;
            bool b;
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
                return s.Substring(1, s.Length - 2);
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                return f;
            if (bool.TryParse(s, out b))
                return b;
            return s;
        }
    }
}
