using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>Starts a scene as the example does and reaches its objects, for the game's tests.</summary>
public static class Game
{
    public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));

    public static void Load(int buildIndex)
    {
        Engine.Reset();
        Application.persistentDataPath = SaveFolder;
        Application.dataPath = Path.Combine(SaveFolder, "Assets");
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

    public static int Scene { get { return SceneManager.GetActiveScene().buildIndex; } }

    /// <summary>Whether a clip whose name starts so is playing.</summary>
    public static bool Heard(string clip)
    {
        return System.Array.Exists(Object.FindObjectsOfType(typeof(AudioSource)), a => ((AudioSource)a).isPlaying && ((AudioSource)a).clip.name.StartsWith(clip));
    }

    /// <summary>What the UI manager holds in a field, such as "menuPanel" or "missionTitleText".</summary>
    public static object Ui(string field) { return Commands.Field(Camera.main.GetComponent<UIManager>(), field); }

    public static GameObject UI(string field) { return (GameObject)Ui(field); }
}
