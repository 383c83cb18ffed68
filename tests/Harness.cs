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
        player = new Player(output);
    }

    protected void Do(params string[] commands)
    {
        foreach (var c in commands) Assert.True(player.Do(c), c + ": " + output);
    }

    protected string Screen() { return Player.Show(); }

    public void Dispose()
    {
        var errors = string.Join("\n", Engine.Exceptions);
        Engine.Reset();
        try { Directory.Delete(data_path, true); } catch (IOException) { }
        Assert.True(errors.Length == 0, errors);
    }
}
