/*
 * Holds multiplayer settings in a ScriptableObject asset that is loaded from Resources on first
 * use of Instance and cached in a static field.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerSettings : ScriptableObject
{
    #region CONSTANTS
    const string FOLDER_NAME = "Content";
    const string FILE_NAME = "Multiplayer";
    const string FOLDER_PATH = "Assets/Resources/Content";
    /// <summary>
    /// The path Resources.Load takes: relative to a Resources folder and without the extension, so
    /// it resolves to SETTINGS_PATH.
    /// </summary>
    const string SETTINGS_FILE = FOLDER_NAME + "/" + FILE_NAME;
    const string SETTINGS_PATH = FOLDER_PATH + "/" + FILE_NAME + ".asset";
    #endregion

    private static MultiplayerSettings instance;

    public string version = "1.0";
    public byte maxPlayersInRoom = 5;

    public static MultiplayerSettings Instance
    {
        get
        {
            // If the asset is missing, the load yields null, so instance stays null and every
            // later access tries the load again.
            if (instance == null)
            {
                instance = Resources.Load(SETTINGS_FILE) as MultiplayerSettings;
            }
            return instance;
        }
    }
}
