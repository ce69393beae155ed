/*
 * Player card in the UI. Clear resets it to an empty slot by showing the placeholder, hiding the
 * main panel, and blanking the icon, name, level, win and loss counts, rate and ready marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoHolder : MonoBehaviour
{
    public GameObject mainPanel;
    public GameObject placeholderObject;
    [Space]
    public Image CarIcon;
    public Text NameText;
    public Image ratingStar;
    public Text levelText;
    public Text wins;
    public Text looses;
    public Text winLooseRate;
    public GameObject readyObject;

    public void Clear()
    {
        // The panel swap happens only when both objects are assigned. Each later field is checked
        // on its own, so any of them may be left unassigned.
        if(placeholderObject && mainPanel)
        {
            placeholderObject.SetActive(true);
            mainPanel.SetActive(false);
        }
        if (CarIcon)
        {
            CarIcon.sprite = null;
        }
        if (NameText)
        {
            NameText.text = string.Empty;
        }
        if(levelText)
        {
            levelText.text = "0";
        }
        if(wins)
        {
            wins.text = "0";
        }
        if(looses)
        {
            looses.text = "0";
        }
        if(winLooseRate)
        {
            winLooseRate.text = "0.0";
        }
        if(readyObject)
        {
            readyObject.SetActive(false);
        }
    }
}
