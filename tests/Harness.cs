using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a game as the console host does (same scenes, frames and typed commands) in a fresh world.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saves = Path.Combine(Path.GetTempPath(), "towerstack-" + Guid.NewGuid().ToString("N"));

    protected void Start(string game, Action<VeltenixFlowConfiguration> configure = null, bool withConfiguration = true, bool withPopupManager = true)
    {
        Host.echo = false;
        Scenes.Start(game, saves, configure, withConfiguration, withPopupManager);
        Host.Run(1);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Command(command), command);
        }
    }

    protected static bool Logged(string text)
    {
        return Host.log.Any(line => line.Contains(text));
    }

    protected static VeltenixFlow.State State => VeltenixFlow.instance.flowState;

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(saves))
        {
            Directory.Delete(saves, true);
        }
    }
}
