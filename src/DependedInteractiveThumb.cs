/*
 * A thumb that, in Awake, also registers itself with a second, depended object in addition to the
 * base attachment.
 */
using UnityEngine;

public abstract class DependedInteractiveThumb : InteractiveThumb {

    [Space]
    public DependableInteractiveObject dependedObject;

    protected override void Awake()
    {
        base.Awake();
        if(dependedObject)
            dependedObject.AttachDependedThumb(this);
    }
}
