using UnityEngine;
using Jalrinor.Components;

[RequireComponent(typeof(BoxCollider),typeof(UIGalleryItem))]
public abstract class AbsUIGalleryItem : MonoBehaviour {

    public AbsUIGallery uiGallery;
    /// <summary>
    /// the relative postion of galleryitem on the gallery
    /// </summary>
    /// <value>The position.</value>
    public virtual Vector2 RelativePosition { get; set; }
    /// <summary>
    /// the relative dimen of galleryitem on the gallery
    /// </summary>
    /// <value>The size.</value>
    public virtual Vector2 RelativeSize { get; set; }

    /// <summary>
    /// Called once by the gallery before the item is first positioned.
    /// </summary>
    public abstract void Init(AbsUIGallery uiGallery);
    
    public abstract void Refresh();

}
