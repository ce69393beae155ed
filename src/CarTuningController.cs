using UnityEngine;

/// <summary>
/// Applies a tuning state to its car. The state is the body colour as an HTML colour string
/// (#RRGGBB); a state that is not one leaves the car as it is.
/// </summary>
public class CarTuningController : MonoBehaviour
{
    const string TUNING_STATE_KEY = "tuning_state";

    /// <summary>
    /// Off for other players' cars, whose tuning must not replace the local player's saved one.
    /// </summary>
    public bool saveInPrefs = true;

    public void ApplyTuningState(string state)
    {
        Color color;
        if (!ColorUtility.TryParseHtmlString(state, out color))
            return;
        foreach (CarColorChanger changer in GetComponentsInChildren<CarColorChanger>(true))
            changer.SetColor(color);
        if (saveInPrefs)
            PlayerPrefs.SetString(TUNING_STATE_KEY, state);
    }
}
