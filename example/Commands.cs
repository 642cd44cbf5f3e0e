// The engine's part at the keyboard: typed commands feed input, click buttons, run frames and print the screen.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Commands.Run is the only entry point that Program calls for each typed line; every other member
/// serves it or the screen printout.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Program prints this list once at startup, and Run returns it for any first word it doesn't
    /// know.
    /// </summary>
    public const string Help = "commands: wait SECONDS | down NAME | up NAME | press NAME | axis NAME VALUE | mouse X Y | click METHOD | enable TYPE | look | quit";

    /// <summary>Runs one typed command and returns what it prints; a frame runs after each command but wait.</summary>
    public static string Run(string line)
    {
        // Runs of spaces collapse because empty entries are dropped, so "axis  Horizontal  1"
        // still yields three words; a blank line yields none and returns empty without running a
        // frame.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) { return ""; }
        string output = "";
        // arg is only the second word; axis and mouse also read words[2] directly, so they take
        // three words.
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            // wait hands its seconds to Engine.Run and returns at once, skipping the single Step
            // after the switch.
            case "wait": Engine.Run(Number(arg)); return "";
            case "down": Engine.SetHeld(arg, true); break;
            case "up": Engine.SetHeld(arg, false); break;
            // The name is held for the one Step here and released before the closing Step, so it
            // is down for exactly one frame of this command.
            case "press": Engine.SetHeld(arg, true); Engine.Step(); Engine.SetHeld(arg, false); break;
            case "axis": Engine.SetAxis(arg, Number(words[2])); break;
            case "mouse": Engine.SetMousePosition(new Vector3(Number(arg), Number(words[2]), 0)); break;
            case "click": output = Click(arg); break;
            case "enable": output = Enable(arg); break;
            // look prints straight away, so inspecting the screen never advances the game.
            case "look": return Look();
            // quit also lands here if it reaches Run, because Program stops on quit before calling
            // Run.
            default: return Help;
        }
        // For click and enable, the output was computed before this frame, so it reports the call,
        // not its outcome.
        Engine.Step();
        return output;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on any machine locale.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    /// <summary>
    /// A button counts as clickable only if it is active in the hierarchy, its Button is enabled
    /// and interactable, and no CanvasGroup on it or any ancestor up to the root is locked.
    /// </summary>
    static bool Clickable(GameObject button)
    {
        Button b = button.GetComponent<Button>();
        if (!button.activeInHierarchy || !b.enabled || !b.interactable) { return false; }
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group && !group.interactable) { return false; }
        }
        return true;
    }

    /// <summary>What the UI event system does for a button wired to the method: calls it on the scene's object that has it.</summary>
    static string Click(string method)
    {
        bool wired = false;
        // Buttons are searched only under the main camera, inactive ones included, so a hidden
        // button gives "not clickable" instead of "no button calls".
        foreach (ClickTarget target in Camera.main.GetComponentsInChildren<ClickTarget>(true))
        {
            if (target.method != method) { continue; }
            wired = true;
            if (!Clickable(target.gameObject)) { continue; }
            // The method runs on the first MonoBehaviour in the scene that has a public,
            // parameterless instance method of that name, and only once even if several buttons
            // are wired to it.
            foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(b, null); return "clicked " + target.name; }
            }
        }
        // If the matching buttons are locked, or no behaviour has the method, the result is "not
        // clickable now"; with no ClickTarget naming the method, it is "no button calls".
        return wired ? method + " is not clickable now" : "no button calls " + method;
    }

    static string Enable(string type)
    {
        foreach (Behaviour b in UnityEngine.Object.FindObjectsOfType(typeof(Behaviour)))
        {
            // The match is on the short type name, and only the first behaviour found is switched
            // on.
            if (b.GetType().Name == type) { b.enabled = true; return type + " enabled"; }
        }
        return "no " + type + " here";
    }

    public static object Field(object target, string name)
    {
        // This looks up a field by name, public or not, on the runtime type; Look uses it for
        // spawnerHealth, which Scenes also sets by name.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    static void Describe(StringBuilder s, Transform t, string indent)
    {
        // The return comes before the child loop, so an inactive object hides its whole subtree.
        if (!t.gameObject.activeInHierarchy) { return; }
        s.Append(indent).Append(t.name);
        TextMeshProUGUI text = t.GetComponent<TextMeshProUGUI>();
        if (text) { s.Append(": \"").Append(text.text).Append('"'); }
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group) { s.Append(group.interactable ? " [interactable]" : " [locked]"); }
        if (t.GetComponent<Button>()) { s.Append(Clickable(t.gameObject) ? " [button]" : " [button, locked]"); }
        s.AppendLine();
        // Each level of nesting indents two more spaces.
        foreach (Transform child in t) { Describe(s, child, indent + "  "); }
    }

    /// <summary>Prints the screen: scene, UI, volumes, soldiers and spawners, camera.</summary>
    public static string Look()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex + ", time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s");
        foreach (Canvas canvas in UnityEngine.Object.FindObjectsOfType(typeof(Canvas)))
        {
            // A disabled canvas is listed by name only, without its children.
            if (canvas.enabled) { Describe(s, canvas.transform, "  "); }
            else { s.AppendLine("  " + canvas.name + " (hidden)"); }
        }
        s.AppendLine(string.Format(CultureInfo.InvariantCulture, "music {0:F2}, sfx {1:F2}", SoundManager.GetVolumeMusic(), SoundManager.GetVolumeSFX()));
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Soldier"))
        {
            SoldierController soldier = go.GetComponent<SoldierController>();
            s.AppendLine(string.Format("soldier {0} ({1}{2}) health {3} at {4}", go.name, soldier.soldierTeam,
                soldier.isPlayer ? ", player" : "", go.GetComponent<Health>().currentHealth, go.transform.position));
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Spawner"))
        {
            Spawner_Structure spawner = go.GetComponent<Spawner_Structure>();
            // Ruined spawners stay listed and are marked destroyed, using the same spawnerActive
            // flag that soldiers check before treating a spawner as a target.
            s.AppendLine(string.Format("spawner {0} ({1}{2}) health {3} at {4}", go.name, spawner.spawnerTeam,
                spawner.spawnerActive ? "" : ", destroyed", Field(spawner, "spawnerHealth"), go.transform.position));
        }
        if (Camera.main) { s.AppendLine("camera at " + Camera.main.transform.position); }
        return s.ToString();
    }
}
