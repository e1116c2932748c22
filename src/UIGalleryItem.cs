using UnityEngine;

/// <summary>
/// Takes NGUI's touch messages on a gallery page and hands them to that page's gallery.
/// </summary>
public class UIGalleryItem : MonoBehaviour
{
    void OnPress(bool pressed)
    {
        GetComponent<AbsUIGalleryItem>().uiGallery.OnPress(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        GetComponent<AbsUIGalleryItem>().uiGallery.OnDrag(delta);
    }
}
