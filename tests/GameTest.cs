using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh temporary working folder, with the game as a new process would find it.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    private readonly string previousFolder = Directory.GetCurrentDirectory();

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Steamworks.SteamAPI.RunningForTests = false;
        Restart();
    }

    /// <summary>
    /// The game's static fields as a new process finds them, taken before any test ran.
    /// </summary>
    private static readonly Dictionary<FieldInfo, object> initialStatics = new Dictionary<FieldInfo, object>();

    static GameTest()
    {
        foreach (Type type in typeof(NewMainMenu).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral) initialStatics[field] = field.GetValue(null);
            }
        }
    }

    /// <summary>
    /// Ends the game as a process exit would: objects, engine state and the game's statics start
    /// over (objects a static field was created with are made anew, static lists emptied); the
    /// files in the working folder stay.
    /// </summary>
    protected static void Restart()
    {
        EngineHost.Reset();
        foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
        {
            object value = pair.Value;
            if (pair.Key.IsInitOnly)
            {
                if (value is IList && !(value is Array)) ((IList)value).Clear();
                continue;
            }
            if (value != null && !(value is string) && !value.GetType().IsValueType && !(value is Array))
            {
                value = Activator.CreateInstance(value.GetType(), true);
            }
            pair.Key.SetValue(null, value);
        }
        Scenes.Register();
    }

    /// <summary>
    /// Starts play mode at the scene and runs its first frame.
    /// </summary>
    protected static void Start(int scene)
    {
        EngineHost.Start(scene);
        EngineHost.Frame();
    }

    protected static void Click(float x, float y)
    {
        EngineHost.Click(x, y);
        EngineHost.Frame();
    }

    /// <summary>
    /// The first control of the last frame whose text, or else tooltip, is the given one.
    /// </summary>
    protected static DrawnControl Find(string textOrTooltip)
    {
        DrawnControl found = EngineHost.Drawn.Find(c => c.Text == textOrTooltip)
            ?? EngineHost.Drawn.Find(c => c.Tooltip == textOrTooltip || c.Tooltip == TimedTooltip.TooltipPrefix + textOrTooltip);
        Assert.True(found != null, "Nothing drawn as \"" + textOrTooltip + "\":\n" + Program.Screen());
        return found;
    }

    /// <summary>
    /// Clicks the middle of the control found by its text or tooltip.
    /// </summary>
    protected static void ClickOn(string textOrTooltip)
    {
        Rect r = Find(textOrTooltip).Rect;
        Click(r.center.x, r.center.y);
    }

    protected static void Key(KeyCode key)
    {
        EngineHost.Hold(key, 1);
        EngineHost.Frame();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.SetCurrentDirectory(previousFolder);
        Directory.Delete(folder, true);
    }
}
