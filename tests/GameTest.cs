using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game afresh through the example's scene and commands, in a data folder of
/// its own, with a fixed random seed, and reads what the game prints.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("hurdles").FullName;
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("FACEBOOK_PROFILE", null);
        Console.SetOut(log);
        FB.Logout();
        UnityEngine.Random.seed = 1;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(dataPath, true);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected string Screen
    {
        get { return Commands.Screen(); }
    }

    protected void Start()
    {
        Scene.Start();
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) {
            Assert.True(Commands.Execute(command), command);
        }
    }
}
