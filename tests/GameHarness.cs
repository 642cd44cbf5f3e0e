using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Starts a scene as the example does and reaches its objects, for the game's tests.</summary>
public static class Game
{
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));

    public static void Load(int buildIndex)
    {
        Engine.Reset();
        Application.persistentDataPath = SaveFolder;
        Scenes.Register();
        Engine.LoadScene(buildIndex);
    }

    /// <summary>The mission with its briefing dismissed: the game has started.</summary>
    public static void StartMission()
    {
        Load(1);
        Run("wait 2.5", "press Fire", "wait 1.5");
    }

    public static string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) { output += Commands.Run(command); }
        return output;
    }

    public static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

    public static object Field(object target, string name)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { return f.GetValue(target); }
        }
        return null;
    }

    /// <summary>A GameObject the UI manager holds, such as "menuPanel" or "missionComplete".</summary>
    public static GameObject UI(string field) { return (GameObject)Field(Camera.main.GetComponent<UIManager>(), field); }
}
