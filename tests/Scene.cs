using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's state (screen, frame time) is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

class TestPage : AbsUIGalleryItem
{
    public bool fail;

    public override void Init(AbsUIGallery uiGallery)
    {
        RelativeSize = Vector2.one;
    }

    public override void Refresh()
    {
        if (fail) throw new InvalidOperationException("page failed");
        transform.localPosition = new Vector3(RelativePosition.x * uiGallery.Width(), RelativePosition.y * uiGallery.Height(), 0);
    }
}

static class Scene
{
    /// <summary>Four pages under a panel, 800 x 600, as the engine builds them; not yet framed.</summary>
    public static AbsUIGallery Gallery(Vector3 scale, GameObject panel = null)
    {
        Screen.width = 800;
        Screen.height = 600;
        panel = panel ?? new GameObject("panel");
        if (panel.GetComponent<UIPanel>() == null) panel.AddComponent<UIPanel>();
        var node = new GameObject("gallery");
        node.transform.parent = panel.transform;
        for (int i = 0; i < 4; i++)
        {
            var page = new GameObject("page " + i);
            page.transform.parent = node.transform;
            page.AddComponent<TestPage>();
        }
        var gallery = node.AddComponent<AbsUIGallery>();
        gallery.scrollScale = scale;
        gallery.itemGap = scale;
        gallery.displayOffset = new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero };
        return gallery;
    }

    /// <summary>Runs frames of a quarter second; returns the current page after each.</summary>
    public static List<int> Frames(AbsUIGallery gallery, int count = 40)
    {
        var pages = new List<int>();
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.25f, gallery.gameObject);
            pages.Add(gallery.CurrentPage());
        }
        return pages;
    }

    public static Vector2 At(AbsUIGallery gallery, int page)
    {
        return gallery.galleryItems[page].RelativePosition;
    }
}
