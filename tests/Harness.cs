using System;
using System.IO;
using UnityEngine;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program in a fresh data folder and drives it as the host does; a test fails
/// on any exception a script logged.</summary>
public abstract class Harness : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly Player player;
    protected readonly string data_path;

    protected Harness()
    {
        data_path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data_path);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data_path);
        Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "1960");
        player = new Player(output);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.True(player.Do(c), c + ": " + output);
    }

    protected string Screen() { return Player.Show(); }

    /// <summary>A new game from the title, through the four setup pages as a player goes:
    /// rivals lowered to the given number, all cities, New York as the main hub.</summary>
    protected void NewGame(int rivals = 8, string company = "Blue Sky Air")
    {
        player.Start();
        Do("click TitleVC/buttonNewGame");
        for (int n = 10; n > rivals; n--) Do("click GameSettingCanvas/GameSettingVC/buttonAIPlayerMinus");
        Do("click GameSettingCanvas/GameSettingVC/ButtonNext",
           "click GameSettingCanvas/CitySettingVC/All",
           "click GameSettingCanvas/CitySettingVC/ButtonNext",
           "click GameSettingCanvas/SelectMainHubVC/Countries/102",
           "click GameSettingCanvas/SelectMainHubVC/Cities/208",
           "click GameSettingCanvas/SelectMainHubVC/ButtonNext",
           "type GameSettingCanvas/RegisterCompanyVC/CompanyName " + company,
           "click GameSettingCanvas/RegisterCompanyVC/ButtonNext",
           "wait 2");
    }

    public void Dispose()
    {
        var errors = string.Join("\n", Engine.Exceptions);
        Engine.Reset();
        try { Directory.Delete(data_path, true); } catch (IOException) { }
        Assert.True(errors.Length == 0, errors);
    }
}
