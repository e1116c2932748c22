/*
 * Builds four-page galleries with Scene.Gallery and drives them with frames, code calls and touch
 * messages. It then checks the current page and each page's place in page units, where 1 is one
 * gallery width or height. Scene.Frames returns the current page after each quarter-second frame,
 * so a test can check which pages a scroll passed through.
 */
using System.Collections.Generic;
using System.IO;
using Jalrinor.UI;
using UnityEngine;
using Xunit;

public class GalleryTests
{
    class CountingIndicator : IUIIndicator
    {
        public int refreshed;
        public void Refresh() { refreshed++; }
    }

    static readonly Vector3 Horizontal = new Vector3(1, 0, 0);

    [Fact]
    public void TakesThePanelsAnchorAndStretchThenLaysThePagesOutInALoop()
    {
        var panel = new GameObject("panel");
        panel.AddComponent<UIPanel>();
        var anchor = panel.AddComponent<UIAnchor>();
        anchor.side = UIAnchor.Side.Left;
        anchor.relativeOffset = new Vector2(0.1f, 0.2f);
        anchor.uiCamera = panel.AddComponent<Camera>();
        panel.AddComponent<UIStretch>().relativeSize = new Vector2(0.5f, 1);
        var gallery = Scene.Gallery(Horizontal, panel);
        // Set after Scene.Gallery reset it to 800, so the expected Width of 800 is the stretch's
        // 0.5 of 1600.
        Screen.width = 1600;
        gallery.displayOffset = new List<Vector3> { new Vector3(0, -0.5f, 0), Vector3.zero, new Vector3(0, -0.5f, 0) };
        var indicator = new CountingIndicator();
        gallery.SetIndicator(indicator);

        Assert.Equal(UIAnchor.Side.Left, gallery.uiAnchor.side);
        Assert.Equal(0.2f, gallery.uiAnchor.relativeOffset.y);
        Assert.Same(anchor.uiCamera, gallery.uiAnchor.uiCamera);
        Assert.Equal(800, gallery.Width());
        Assert.Equal(4, gallery.PageCount());

        Scene.Frames(gallery, 1);
        Assert.Equal(0, gallery.CurrentPage());
        // After one frame, page 0 is current at 0, pages 1 and 2 follow, and page 3 wraps round to
        // -1. Every page but the current one is expected at y 0.5.
        float[] x = { 0, 1, 2, -1 }, y = { 0, 0.5f, 0.5f, 0.5f };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(x[i], Scene.At(gallery, i).x, 0.01);
            Assert.Equal(y[i], Scene.At(gallery, i).y, 0.01);
        }
        Assert.Equal(1, indicator.refreshed);

        // Half a page on, page 1 sits between the middle and the last display offset.
        gallery.ScrollBy(new Vector2(400, 0));
        Assert.Equal(0.25f, Scene.At(gallery, 1).y, 0.01);
        Assert.Equal(2, indicator.refreshed);
    }

    [Fact]
    public void APageThatFailsIsLoggedAndTheOthersAreStillLaidOut()
    {
        var gallery = Scene.Gallery(Horizontal);
        Scene.Frames(gallery, 1);
        ((TestPage)gallery.galleryItems[1]).fail = true;
        var log = new StringWriter();
        // The stub's Debug.LogException writes to Console.Error, so swapping it captures the log,
        // and finally restores it even if ScrollBy throws.
        TextWriter error = System.Console.Error;
        System.Console.SetError(log);
        try
        {
            gallery.ScrollBy(new Vector2(400, 0));
        }
        finally
        {
            System.Console.SetError(error);
        }
        Assert.Contains("page failed", log.ToString());
        // 400 px is half of an 800-px page, so page 0 goes from 0 to -0.5 and page 3 from -1 to
        // -1.5, even though page 1 throws.
        Assert.Equal(-0.5f, Scene.At(gallery, 0).x, 0.01);
        Assert.Equal(-1.5f, Scene.At(gallery, 3).x, 0.01);
    }

    [Fact]
    public void PagesAndScrollsByCode()
    {
        var gallery = Scene.Gallery(Horizontal);
        var heard = new List<int>();
        gallery.onPageChange += heard.Add;
        Scene.Frames(gallery, 1);

        gallery.Next();
        // Next animates, so straight after the call page 1 is expected partway, not yet at 0.
        Assert.InRange(Scene.At(gallery, 1).x, 0.05f, 0.95f);
        Scene.Frames(gallery);
        Assert.Equal(1, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 1).x, 0.01);
        gallery.Last();
        Scene.Frames(gallery);
        gallery.Last();
        Scene.Frames(gallery);
        Assert.Equal(3, gallery.CurrentPage());
        gallery.Next();
        Scene.Frames(gallery);
        Assert.Equal(0, gallery.CurrentPage());

        // With false the move is immediate: page 1 is at 0 with no frames run.
        gallery.Next(false);
        Assert.Equal(1, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 1).x, 0.01);
        gallery.Last(false);
        Assert.Equal(0, gallery.CurrentPage());
        gallery.Goto(2);
        Assert.Equal(2, gallery.CurrentPage());
        gallery.ScrollBy(new Vector2(800, 0));
        Assert.Equal(3, gallery.CurrentPage());
        // 1200 px is one and a half 800-px pages, which leaves page 1 half a page left, at -0.5.
        gallery.ScrollTo(new Vector2(1200, 0));
        Assert.Equal(-0.5f, Scene.At(gallery, 1).x, 0.01);
        // onPageChange is expected to carry the unwrapped target. Last from page 0 gives -1 and
        // Next from page 3 gives 4, though CurrentPage reads 3 and 0. ScrollBy and ScrollTo by
        // pixels add no entry.
        Assert.Equal(new[] { 1, 0, -1, 4, 1, 0, 2 }, heard);
    }

    [Fact]
    public void ASwipeTurnsThePage()
    {
        var gallery = Scene.Gallery(Horizontal);
        Scene.Frames(gallery, 1);
        GameObject node = gallery.galleryItems[0].gameObject;
        node.SendMessage("OnPress", true);
        node.SendMessage("OnDrag", new Vector2(-100, 0));
        // A 100 px drag on an 800 px page shifts page 0 by 100 / 800 = 0.125 page widths.
        Assert.Equal(-0.125f, Scene.At(gallery, 0).x, 0.01);
        node.SendMessage("OnPress", false);
        Scene.Frames(gallery);
        Assert.Equal(1, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 1).x, 0.01);

        gallery = Scene.Gallery(Horizontal);
        Scene.Frames(gallery, 1);
        node = gallery.galleryItems[0].gameObject;
        node.SendMessage("OnPress", true);
        // Dragging right from page 0 turns back through the loop to page 3.
        node.SendMessage("OnDrag", new Vector2(100, 0));
        node.SendMessage("OnPress", false);
        Scene.Frames(gallery);
        Assert.Equal(3, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 3).x, 0.01);
    }

    [Fact]
    public void ScrollToTakesTheShorterWayRoundTheLoop()
    {
        var gallery = Scene.Gallery(Horizontal);
        Scene.Frames(gallery, 1);
        gallery.ScrollTo(3);
        List<int> seen = Scene.Frames(gallery);
        Assert.Equal(3, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 3).x, 0.01);
        // From page 0, page 3 is one step back round the loop, so pages 1 and 2 never become
        // current on the way.
        Assert.DoesNotContain(1, seen);
        Assert.DoesNotContain(2, seen);

        gallery.ScrollTo(0);
        // The way back to page 0 animates too, so page 0 is partway straight after the call.
        Assert.InRange(Scene.At(gallery, 0).x, 0.05f, 0.95f);
        Scene.Frames(gallery);
        Assert.Equal(0, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 0).x, 0.01);

        // Half the loop away both ways: from page 0 exactly, the direct way is shorter by the loop's extra pixel.
        gallery.Goto(0);
        gallery.ScrollTo(2);
        seen = Scene.Frames(gallery);
        Assert.Equal(2, gallery.CurrentPage());
        Assert.Contains(1, seen);
        Assert.DoesNotContain(3, seen);
    }

    [Fact]
    public void AVerticalGalleryPagesAndSwipesOnY()
    {
        var gallery = Scene.Gallery(new Vector3(0, 1, 0));
        Scene.Frames(gallery, 1);
        gallery.Next();
        Scene.Frames(gallery);
        gallery.Next();
        Scene.Frames(gallery);
        Assert.Equal(2, gallery.CurrentPage());
        gallery.Last();
        Scene.Frames(gallery);
        Assert.Equal(1, gallery.CurrentPage());

        GameObject node = gallery.galleryItems[1].gameObject;
        node.SendMessage("OnPress", true);
        node.SendMessage("OnDrag", new Vector2(0, 100));
        // 100 px of the 600-px height is 1/6 of a page, and on this axis a positive drag leads to
        // the next page.
        Assert.Equal(1 / 6f, Scene.At(gallery, 1).y, 0.01);
        node.SendMessage("OnPress", false);
        Scene.Frames(gallery);
        Assert.Equal(2, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 2).y, 0.01);

        // Pushed a little past the last page, it settles back on it.
        gallery.Goto(3);
        gallery.ScrollBy(new Vector2(0, 5));
        gallery.ScrollToNearest();
        Scene.Frames(gallery);
        Assert.Equal(3, gallery.CurrentPage());
        Assert.Equal(0, Scene.At(gallery, 3).y, 0.01);
    }
}
