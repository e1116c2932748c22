using UnityEngine;
using Jalrinor.Components;

/// <summary>
/// UITag的抽象类.
/// </summary>
public abstract class AbsUITag
{
    /// <summary>
    /// Sets a value indicating whether this <see cref="AbsUITag" /> enabled homing control.
    /// </summary>
    public virtual bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            // The field is set before CheckEnabled so the override sees the new value.
            _enabled = value;
            CheckEnabled();
        }
    }


    protected bool _enabled;

    public abstract void CheckEnabled();
    public abstract void OnDestroy();
    
    public virtual void Update()
    {
        if (_enabled)
        {
            // Position is updated before info, each frame, only while enabled.
            UpdatePosition();
            UpdateInfo();
        }
    }


    public abstract void UpdateInfo();
    public abstract void UpdatePosition();
}
