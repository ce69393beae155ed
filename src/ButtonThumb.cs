/*
 * When the canvas creates this thumb's UI object, the thumb finds its InteractiveThumbButton,
 * routes clicks to OnInteract and applies the sprite and optional custom color. A click runs the
 * base interaction and then onClick. The button is not interactable while the attached object is
 * interacting, and SetAlpha scales the button image's alpha relative to its starting value.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonThumb : DependedInteractiveThumb {

    [Header("UI")]
    public Sprite buttonSprite;
    public Sprite buttonSpriteOpened;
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
            // The alpha is read before the custom color is applied, so later fades scale the
            // prefab image's alpha, not customColor's.
            originButtonAlpha = button.image.color.a;
            if (useCustomColor)
                button.image.color = customColor;
        }
    }
    protected override void OnThumbDestroyed()
    {
        button = null;
    }

    public override void OnInteract()
    {
        base.OnInteract();
        onClick.Invoke();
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
    protected virtual void AttachedObject_onInteractionStateChanged(bool isOnInteraction)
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
            // Example: a prefab alpha of 0.6 at canvas alpha 0.8 gives 0.48.
            buttonColor.a = originButtonAlpha * alpha;
            button.image.color = buttonColor;
        }
    }
}
