using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the engine's scene is static, so each test starts from a fresh one and
/// can read what was logged.
/// </summary>
public abstract class SceneTest : System.IDisposable
{
    protected readonly List<string> log = new List<string>();

    protected SceneTest()
    {
        Host.Reset();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Add(condition);
    }

    /// <summary>An inactive object with the component, so inspector values can be set before Awake.</summary>
    protected static T Inactive<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }
}
