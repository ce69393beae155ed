/*
 * A button thumb tied to two car parts. While the depended part is moving the thumb is hidden, and
 * once it stops the thumb shows only when that part's IsOpened equals visibleOnOpenDepended; the
 * same check sets visibility when the thumb object is created. When the attached part finishes
 * moving, the button sprite switches to the opened or closed image.
 */
using UnityEngine;

public class CarPartThumb : ButtonThumb
{
	[Space]
    public bool visibleOnOpenDepended;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (dependedObject)
            dependedObject.onInteractionStateChanged += DependedObject_onInteractionStateChanged;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (dependedObject)
            dependedObject.onInteractionStateChanged -= DependedObject_onInteractionStateChanged;
    }

    void DependedObject_onInteractionStateChanged(bool isOnInteraction)
    {
        if (isOnInteraction)
            SetVisible(false);
        else
        {
            // Example: with visibleOnOpenDepended true, the thumb reappears only after the
            // depended part has opened.
            if (dependedObject is InteractiveCarPart)
                SetVisible((dependedObject as InteractiveCarPart).IsOpened == visibleOnOpenDepended);
        }
    }

    protected override void AttachedObject_onInteractionStateChanged(bool isOnInteraction)
    {
        base.AttachedObject_onInteractionStateChanged(isOnInteraction);
        if (!isOnInteraction)
        {
            if (button && attachedObject is InteractiveCarPart)
                button.image.sprite = (attachedObject as InteractiveCarPart).IsOpened ? buttonSpriteOpened : buttonSprite;
        }
    }

    protected override void OnThumbCreated(GameObject thumb)
    {
        base.OnThumbCreated(thumb);
        if (dependedObject is InteractiveCarPart)
        {
            SetVisible((dependedObject as InteractiveCarPart).IsOpened == visibleOnOpenDepended);
        }
    }
}
