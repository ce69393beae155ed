/*
 * Copies the inspector's bundle name, version and code into the static Build properties on Awake
 * so other code can read them; their setters are internal, so only this assembly can write them.
 */
using UnityEngine;

public class BuildBehaviour : MonoBehaviour
{
    public string bundleName = "com.example.game";
    public string buildVersion = "1.0";
    public int code = 1;

    void Awake()
    {
        Build.BundleName = bundleName;
        Build.Version = buildVersion;
        Build.Code = code;

        print(Build.Version);
    }
}

public abstract class Build
{
    public static string BundleName
    {
        get;
        internal set;
    }
    public static string Version
    {
        get;
        internal set;
    }
    public static int Code
    {
        get;
        internal set;
    }
    public static bool IsMasterVersion
    {
        get { return false; }
    }
}
