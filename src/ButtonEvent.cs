/*
 * Forwards clicks on the required Button to this component's own UnityEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class ButtonEvent : MonoBehaviour
{
    public UnityEvent onClick;


    private void OnEnable()
    {
        Button myButton = GetComponent<Button>();
        // Removing before adding keeps a single listener even after the object has been enabled
        // many times.
        myButton.onClick.RemoveListener(OnClick);
        myButton.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        onClick.Invoke();
    }
}
