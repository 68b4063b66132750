using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from a fresh data folder and an empty world, boots scene 0 as the host does and drives the
/// game with the host's own commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "hogame-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Directory.CreateDirectory(dataDir);
        Engine.LogToConsole = false;
        GameHost.Boot(dataDir);
    }

    /// <summary>Runs host commands, one a line.</summary>
    protected void Run(params string[] lines)
    {
        foreach (string line in lines) GameHost.Run(line, output);
    }

    /// <summary>A new profile named NAME, made on the title screen; play then goes on to the first scene.</summary>
    protected void MakeProfile(string name)
    {
        Run("wait 3",
            "call TitleSceneController OnButtonClicked play",
            "wait 1",
            $"type \"Overlay Canvas/WChangeName/inputText\" {name}",
            "call \"Overlay Canvas/WChangeName\" OnTextChanged",
            "call \"Overlay Canvas/WChangeName\" OnButtonClick ok",
            "wait 2");
    }

    /// <summary>The save of a player named Anna who has seen every tutorial dialogue.</summary>
    protected static PlayerData PastEveryTutorial()
    {
        PlayerData pd = SaveManager.playerData;
        pd.playerName = "Anna";
        for (int i = 0; i < pd.dialogueShowed.Count; i++) pd.dialogueShowed[i] = true;
        return pd;
    }

    /// <summary>Loads a scene the way the game does (Core.LoadScene) and lets it start.</summary>
    protected void LoadScene(SceneID scene)
    {
        Core.Instance.LoadScene(scene);
        Run("wait 2");
    }

    protected static T Window<T>(string path) where T : Component
    {
        GameObject go = Engine.Find(path);
        return go != null && go.TryGetComponent(out T found) ? found : null;
    }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
