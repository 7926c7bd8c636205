// The host: registers the scene builders (the build settings), starts the first scene and plays the
// device from commands read from standard input, one a line (see README.md). Each command is echoed
// as "> command"; one that can't be done prints a line starting with "! " and the run goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game one fixed frame at a time from text commands; the finger fields carry the
/// simulated touch from one command to the next, so a touch must come before any move or lift.
/// </summary>
static class Program
{
    /// <summary>
    /// Every frame advances the same fixed time, so "wait" turns seconds into a frame count, e.g.
    /// wait 0.5 gives 0.5 / (1/60) = 30 frames.
    /// </summary>
    const float FrameTime = 1f / 60f;
    /// <summary>
    /// Set by touch and cleared by lift; move and lift are refused while it is false.
    /// </summary>
    static bool fingerDown;
    /// <summary>
    /// Kept because lift takes no coordinates and ends the touch where the finger last was.
    /// </summary>
    static Vector2 fingerAt;

    static int Main()
    {
        // The order of adding is the build index: the menu is 0, levels 1 to Levels.Count follow,
        // and endless comes last at Levels.Count + 1.
        Engine.BuildSettings.Add(MenuScene.Build);
        // The copy into index is needed because the lambda runs later; capturing i itself would
        // give every level builder the loop's final value, Levels.Count + 1.
        for (int i = 1; i <= Levels.Count; i++) { int index = i; Engine.BuildSettings.Add(() => Levels.Build(index)); }
        Engine.BuildSettings.Add(Endless.Build);
        // Only an integer GAME_SEED seeds Random; if the variable is missing or not a number,
        // Random keeps its default seed.
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int seed)) UnityEngine.Random.InitState(seed);

        Engine.Start();
        // One frame runs before the first command is read; if the game already asked to quit, no
        // command is read.
        bool running = Step();
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A thrown command prints "! TypeName: message" and keeps the previous running value,
            // so the run goes on.
            try { running = Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
        }
        // Reached on end of input, on the quit command, or once a frame reports that the game
        // asked to quit.
        Engine.Quit();
        return 0;
    }

    /// <summary>One frame; false once the game asked to quit (Application.Quit).</summary>
    static bool Step()
    {
        Engine.Frame(FrameTime);
        return !Engine.QuitRequested;
    }

    /// <summary>Runs one command; false when the run ends.</summary>
    static bool Run(string line)
    {
        // A null separator array splits on any whitespace; the line is trimmed and non-empty here,
        // so words[0] always exists.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // rest keeps inner spaces, so a click name can contain spaces, e.g. "click Menu/Play
        // Again" looks up "Menu/Play Again".
        string command = words[0], rest = line.Substring(command.Length).Trim();
        switch (command)
        {
            case "click":
                Button button = Find<Button>(rest, "button");
                // Find has already printed why; no frame is run for a command that did nothing.
                if (button == null) return true;
                Click(button);
                return Step();
            case "type":
                // The field name is the second word and the text is everything after it, e.g.
                // "type Name Ann Lee" gives field "Name" and text "Ann Lee"; with no name the
                // lookup uses "".
                string name = words.Length > 1 ? words[1] : "";
                InputField field = Find<InputField>(name, "input field");
                if (field == null) return true;
                field.text = rest.Substring(name.Length).Trim();
                return Step();
            case "touch":
            case "move":
                if (!Point(words, out Vector2 p)) return true;
                if (command == "move" && !fingerDown) { Console.WriteLine("! no finger is down"); return true; }
                // Always finger 0: touch starts a touch and move moves it, each at the given pixel
                // position.
                Input.SimulateTouch(0, p, command == "touch" ? TouchPhase.Began : TouchPhase.Moved);
                fingerDown = true;
                fingerAt = p;
                return Step();
            case "lift":
                if (!fingerDown) { Console.WriteLine("! no finger is down"); return true; }
                Input.SimulateTouch(0, fingerAt, TouchPhase.Ended);
                fingerDown = false;
                return Step();
            case "back":
                // The Escape key stands for the Android back button, sent as a key release.
                Input.SimulateKeyUp(KeyCode.Escape);
                return Step();
            case "wait":
                // Exactly one argument is accepted, read with the invariant culture, and it must
                // not be negative.
                if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                {
                    Console.WriteLine("! wait takes a number of seconds: " + rest);
                    return true;
                }
                // The count is rounded to the nearest frame, e.g. 0.01 s gives 0.6, which rounds
                // to 1 frame, while 0.005 s gives 0.3, which rounds to 0 frames.
                for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
                    if (!Step()) return false;
                return true;
            case "screen":
                PrintScreen();
                return true;
            case "quit":
                // Ends the run at once, without running another frame.
                return false;
            default:
                Console.WriteLine("! unknown command: " + command);
                return true;
        }
    }

    static bool Point(string[] words, out Vector2 p)
    {
        p = Vector2.zero;
        // Needs exactly two numbers after the command, read with the invariant culture, so "12.5"
        // is accepted and "12,5" is not.
        if (words.Length != 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            Console.WriteLine("! " + words[0] + " takes two numbers, X and Y in screen pixels");
            return false;
        }
        p = new Vector2(x, y);
        return true;
    }

    // ---- UI: finding and pressing what the player can see ----

    /// <summary>The names from the root down, separated by '/'.</summary>
    static string PathOf(Transform t)
    {
        // Builds the path from the root down, e.g. "Canvas/Panel/Play".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Named NAME, or its path ends with NAME; "(Clone)" may be left out.</summary>
    static bool Matches(Transform t, string name)
    {
        string path = PathOf(t);
        // Matching only whole trailing segments, after a "/", means "Play" matches "Canvas/Play"
        // but not "Canvas/Replay"; the second path lets "Canvas/Play" match an object under
        // "Canvas(Clone)".
        foreach (string p in new[] { path, path.Replace("(Clone)", "") })
            if (p == name || p.EndsWith("/" + name)) return true;
        return false;
    }

    /// <summary>The visible, interactable selectable that matches; the last created when several do.</summary>
    static T Find<T>(string name, string what) where T : Selectable
    {
        List<T> seen = Object.FindObjectsOfType<T>().Where(s => s.enabled && Canvas.Shows(s.gameObject) && Matches(s.transform, name)).ToList();
        if (seen.Count == 0) { Console.WriteLine("! no visible " + what + " " + name); return null; }
        // If the matches exist but none is interactable, null is returned after the message, and
        // the caller runs no frame.
        T usable = seen.LastOrDefault(s => s.interactable);
        if (usable == null) Console.WriteLine("! " + what + " " + name + " is not interactable");
        return usable;
    }

    /// <summary>Pointer down, up, click and exit on the button, as the touch input module sends them when a finger lifts.</summary>
    static void Click(Button button)
    {
        // The event position is the button's world x and y.
        Vector3 at = button.transform.position;
        PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(at.x, at.y) };
        // Only handlers on the button's own GameObject are called; a disabled or inactive
        // Behaviour is skipped, and a handler that isn't a Behaviour is always called.
        foreach (IPointerDownHandler h in button.GetComponents<IPointerDownHandler>())
            if (!(h is Behaviour b) || b.isActiveAndEnabled) Guard(() => h.OnPointerDown(data));
        foreach (IPointerUpHandler h in button.GetComponents<IPointerUpHandler>())
            if (!(h is Behaviour b) || b.isActiveAndEnabled) Guard(() => h.OnPointerUp(data));
        // The click itself goes straight to the button, which Find has already checked is enabled
        // and interactable.
        Guard(() => button.OnPointerClick(data));
        foreach (IPointerExitHandler h in button.GetComponents<IPointerExitHandler>())
            if (!(h is Behaviour b) || b.isActiveAndEnabled) Guard(() => h.OnPointerExit(data));
    }

    static void Guard(Action a)
    {
        // Exceptions are logged, not thrown, so one failing handler doesn't stop the rest of the
        // pointer sequence.
        try { a(); } catch (Exception e) { Debug.LogException(e); }
    }

    // ---- the screen: what the player sees and hears ----

    static void PrintScreen()
    {
        Console.WriteLine("--- screen");
        foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
        {
            // Disabled canvases and those that fail the Canvas.Shows check are not printed.
            if (!canvas.enabled || !Canvas.Shows(canvas.gameObject)) continue;
            Console.WriteLine("canvas " + canvas.name);
            PrintUI(canvas.transform, canvas.transform, null);
        }
        Camera camera = Camera.main;
        if (camera != null)
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
            {
                if (!r.enabled) continue;
                // Only the centre of the bounds is tested: z <= 0 is behind the camera and x or y
                // outside 0..1 is off screen, so an object that is only partly on screen can still
                // be left out.
                Vector3 v = camera.WorldToViewportPoint(r.bounds.center);
                if (v.z <= 0 || v.x < 0 || v.x > 1 || v.y < 0 || v.y > 1) continue;
                string line = r is LineRenderer l ? " line " + l.positionCount : "";
                // Viewport values are scaled to pixels, e.g. x 0.5 on a 1080-wide screen prints
                // 540; a line renderer also shows its point count.
                Console.WriteLine("world " + r.name + " " + Px(v.x * Screen.width) + " " + Px(v.y * Screen.height) + line);
            }
        // At listener volume 0 nothing is listed; otherwise a source is listed only when it is
        // enabled, playing, unmuted and has volume above 0.
        if (AudioListener.volume > 0)
            foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>())
                if (s.enabled && s.isPlaying && !s.mute && s.volume > 0) Console.WriteLine("sound " + s.clip.name);
        if (BannerView.AnyShown) Console.WriteLine("banner ad shown");
        Console.WriteLine("---");
    }

    /// <summary>
    /// Math.Round rounds a midpoint to the even neighbour, so 540.5 prints 540.
    /// </summary>
    static string Px(float v) { return ((int)Math.Round(v)).ToString(CultureInfo.InvariantCulture); }

    /// <summary>
    /// Newlines are written as \n so each entry stays on one output line.
    /// </summary>
    static string Quote(string s) { return "\"" + s.Replace("\n", "\\n") + "\""; }

    /// <summary>The active children of t in order, named by their path below the canvas; a child
    /// canvas is printed on its own. A button shows its first text as its label.</summary>
    static void PrintUI(Transform canvas, Transform t, Text label)
    {
        foreach (Transform child in t)
        {
            GameObject go = child.gameObject;
            // An inactive child is skipped together with its subtree; a child canvas is skipped
            // here because the loop over all canvases prints it.
            if (!go.activeInHierarchy || go.GetComponent<Canvas>() != null) continue;
            // Cutting off the canvas path and its "/" gives the name below the canvas, e.g.
            // "Canvas/Panel/Play" becomes "Panel/Play".
            string name = PathOf(child).Substring(PathOf(canvas).Length + 1);
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            Button button = go.GetComponent<Button>();
            InputField field = go.GetComponent<InputField>();
            // The label is passed down so that, at the text check below, the button's label is not
            // printed a second time as a text line.
            Text childLabel = label;
            // Only one kind is printed per object: a button comes before an input field, and an
            // input field before an image, so a button's own Image is not listed.
            if (button != null && button.enabled)
            {
                // The label is the first enabled Text with non-empty text on the button or below
                // it.
                childLabel = go.GetComponentsInChildren<Text>().FirstOrDefault(x => x.enabled && x.text != "");
                float labelY = childLabel != null ? childLabel.transform.localPosition.y : 0;
                // The label's local y is printed only when it isn't 0.
                Console.WriteLine("  button " + name + " " + Quote(childLabel != null ? childLabel.text : "") + (button.interactable ? "" : " disabled") + (labelY != 0 ? " label " + Px(labelY) : ""));
            }
            else if (field != null && field.enabled)
                Console.WriteLine("  input " + name + " " + Quote(field.text) + (field.interactable ? "" : " disabled"));
            else if (image != null && image.enabled)
                Console.WriteLine("  image " + name + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + (image.color == Color.black ? " dark" : ""));
            // Text is printed even on an object that was already printed as a button, field or
            // image, unless it is the current label.
            if (text != null && text.enabled && text.text != "" && text != childLabel)
                Console.WriteLine("  text " + name + " " + Quote(text.text));
            // The children are walked with this object's label, so text deeper inside a button is
            // still matched against that button's label.
            PrintUI(canvas, child, childLabel);
        }
    }
}
