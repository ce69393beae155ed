/*
 * Exposes the required sibling Button, looked up on each access, and an assigned Image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class InteractiveThumbButton : MonoBehaviour 
{
    public Button button
    {
        get { return GetComponent<Button>(); }
    }

    public Image image;
}
