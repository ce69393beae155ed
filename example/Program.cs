using System;
using UnityEngine;

/// <summary>
/// The start: does the host's part. It builds the scene in code, as the editor's scene would hold
/// it, plays a bounded number of frames with scripted input, and prints what happens.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);

        Console.WriteLine("== Build info and settings");
        BuildBehaviour build = new GameObject("Build").AddComponent<BuildBehaviour>();
        Console.WriteLine("Build: " + Build.BundleName + " " + Build.Version + " (" + Build.Code + ")");
        MultiplayerSettings settings = MultiplayerSettings.Instance;
        Console.WriteLine("MultiplayerSettings: version " + settings.version + ", maxPlayersInRoom " + settings.maxPlayersInRoom);

        Console.WriteLine("== Broken lamp");
        GameObject lamp = new GameObject("BrokenLamp");
        GameObject bulb = new GameObject("Bulb");
        bulb.transform.SetParent(lamp.transform);
        lamp.AddComponent<BrokenLamp>();
        bool lit = true;
        for (int frame = 0; frame < 600; frame++)
        {
            Host.Run(1);
            if (bulb.activeSelf != lit)
            {
                lit = bulb.activeSelf;
                Console.WriteLine(string.Format("  {0:F2}s bulb {1}", Time.time, lit ? "on" : "off"));
            }
        }
    }
}
