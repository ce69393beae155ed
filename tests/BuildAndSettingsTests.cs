/*
 * Tests three start-up pieces. A build component copies its inspector fields into static build
 * info and logs the version. A settings asset is read through a static Instance. A lamp component
 * switches its child bulbs in timed bursts. Each test starts from the fresh scene and log that
 * SceneTest sets up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildAndSettingsTests : SceneTest
{
    [Fact]
    public void BuildBehaviourCopiesInspectorValuesAndPrintsVersion()
    {
        // The component is activated only after its fields are set, so the copy into Build sees
        // the test values and not the defaults.
        BuildBehaviour build = Inactive<BuildBehaviour>("Build");
        build.bundleName = "com.test.cars";
        build.buildVersion = "2.5";
        build.code = 25;
        build.gameObject.SetActive(true);

        Assert.Equal("com.test.cars", Build.BundleName);
        Assert.Equal("2.5", Build.Version);
        Assert.Equal(25, Build.Code);
        Assert.Contains("2.5", log);
    }

    [Fact]
    public void MultiplayerSettingsLoadsFromResources()
    {
        MultiplayerSettings settings = MultiplayerSettings.Instance;

        Assert.NotNull(settings);
        Assert.Equal("1.0", settings.version);
        Assert.Equal(5, settings.maxPlayersInRoom);
    }

    [Fact]
    public void BrokenLampFlickersTwiceThenPauses()
    {
        // A fixed seed makes the random burst and pause lengths the same on every run.
        UnityEngine.Random.InitState(3);
        GameObject lamp = new GameObject("Lamp");
        GameObject[] bulbs = { new GameObject("A"), new GameObject("B") };
        foreach (GameObject bulb in bulbs)
            bulb.transform.SetParent(lamp.transform);
        lamp.AddComponent<BrokenLamp>();

        List<float> changes = new List<float>();
        bool lit = true;
        // Stepping one frame at a time records when the first bulb changes. Both bulbs must match
        // at every step, and the lamp object itself must stay active.
        while (Time.time < 12f)
        {
            Host.Run(1);
            Assert.Equal(bulbs[0].activeSelf, bulbs[1].activeSelf);
            Assert.True(lamp.activeSelf);
            if (bulbs[0].activeSelf != lit)
            {
                lit = bulbs[0].activeSelf;
                changes.Add(Time.time);
            }
        }

        // Bursts of off, on, off, on, each step under 0.2 s, then 1 to 5 s before the next.
        Assert.True(changes.Count >= 8);
        // One burst holds three changes within at most 0.6 s. The few frames of slack allow for
        // changes landing on frame-sized steps.
        Assert.True(changes[3] - changes[0] <= 0.6f + 3 * Time.deltaTime);
        float pause = changes[4] - changes[3];
        Assert.InRange(pause, 1f, 5f + 2 * Time.deltaTime);
        Assert.True(changes[7] - changes[4] <= 0.6f + 3 * Time.deltaTime);
    }
}
