/*
 * When the canvas creates this thumb's UI object, the thumb finds its InteractiveThumbButton,
 * routes its clicks to OnInteract and sets the sprite and optional custom color. OnInteract starts
 * the attached object's interaction and then invokes onClick. The state handler is subscribed on
 * enable and unsubscribed on disable, so a disabled thumb leaves no handler on the object.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Button thumb whose button is disabled while its attached object is animating.
/// </summary>
public class InteractiveButtonThumb : InteractiveThumb {

    [Header("UI")]
    public Sprite buttonSprite;
    [Space]
    public bool useCustomColor;
    public Color customColor = Color.white;
    [Space]
    public UnityEvent onClick;

    protected InteractiveThumbButton button;

    float originButtonAlpha = 1f;    

    protected override void OnThumbCreated(GameObject thumb)
    {
        button = thumb.GetComponentInChildren<InteractiveThumbButton>();
        button.button.onClick.AddListener(OnInteract);
        if (button.image)
        {
            button.image.sprite = buttonSprite;
            // The alpha is read before the custom color is applied, so SetAlpha scales the prefab
            // image's alpha rather than customColor's.
            originButtonAlpha = button.image.color.a;
            if (useCustomColor)
                button.image.color = customColor;
        }
    }
    protected override void OnThumbDestroyed()
    {
        button = null;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (attachedObject)
            attachedObject.onInteractionStateChanged += AttachedObject_onInteractionStateChanged;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (attachedObject)
            attachedObject.onInteractionStateChanged -= AttachedObject_onInteractionStateChanged;
    }

    public override void OnInteract()
    {
        base.OnInteract();
        onClick.Invoke();
    }

    void AttachedObject_onInteractionStateChanged(bool isOnInteraction)
    {
        if (button)
            button.button.interactable = !isOnInteraction;
    }

    public override void SetAlpha(float alpha)
    {
        base.SetAlpha(alpha);        
        if (button && button.image)
        {
            Color buttonColor = button.image.color;
            // Example: an original alpha of 0.5 at canvas alpha 0.8 gives 0.4.
            buttonColor.a = originButtonAlpha * alpha;
            button.image.color = buttonColor;
        }
    }
}
