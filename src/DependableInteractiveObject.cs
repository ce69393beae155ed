using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An interactive object that also keeps a list of thumbs that depend on its state.
/// </summary>
public abstract class DependableInteractiveObject : InteractiveObject {

    protected List<DependedInteractiveThumb> dependedObjects = new List<DependedInteractiveThumb>();

    /// <summary>
    /// Returns true only when the thumb was newly added, as AttachThumb in InteractiveObject does.
    /// </summary>
    public virtual bool AttachDependedThumb(DependedInteractiveThumb thumb)
    {
        bool contains = dependedObjects.Contains(thumb);
        if (!contains)
            dependedObjects.Add(thumb);
        return !contains;
    }
    public virtual bool DetachDependedThumb(DependedInteractiveThumb thumb)
    {
        return dependedObjects.Remove(thumb);
    }
}
