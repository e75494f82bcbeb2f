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

    // saves a value before the host starts, as an earlier run would have
    protected void Saved(string key, int value)
    {
        Host.SetDataPath(saves);
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    protected static Block Moving()
    {
        return UnityEngine.Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.blockState == Block.BlockState.MOVING);
    }

    // where the moving block stands from the top of the block below, along its path
    protected static float Offset(Block block)
    {
        Vector3 d = block.transform.position - block.previousBlockPoints.TopCenter;
        return d.x + d.z;
    }

    // taps once the moving block, which starts 4.5 ahead and comes back, is at that offset
    protected static Block Stack(float offset)
    {
        Block block = Moving();
        while (Offset(block) > offset + 0.05f)
        {
            Host.RunFrame(Program.Frame);
        }
        Do("tap");
        return block;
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
