// Does the engine's part (a scene, frames, touches) and a game's concrete subclasses, and prints
// what the controls did.
using System;
using System.Collections.Generic;
using System.Linq;
using Jalrinor.UI;
using UnityEngine;

var panel = new GameObject("panel");
panel.AddComponent<UIPanel>();
var galleryNode = new GameObject("gallery");
galleryNode.transform.parent = panel.transform;
for (int i = 0; i < 4; i++)
{
    var pageNode = new GameObject("page " + i);
    pageNode.transform.parent = galleryNode.transform;
    pageNode.AddComponent<Page>();
}
// AddComponent calls Awake at once, so anything the gallery does there already finds the four
// pages and the panel above it.
var gallery = galleryNode.AddComponent<AbsUIGallery>();
gallery.scrollScale = new Vector3(1, 0, 0);
gallery.displayOffset = new List<Vector3> { Vector3.zero, Vector3.zero, Vector3.zero };
gallery.SetIndicator(new Indicator { page = gallery });
gallery.onPageChange += index => Console.WriteLine("onPageChange " + index);

void Frames(int count)
{
    for (int i = 0; i < count; i++) Engine.Frame(0.25f, panel);
}
void Show(string what)
{
    Console.WriteLine(what + ": page " + gallery.CurrentPage() + ", pages at "
        + string.Join(" ", gallery.galleryItems.Select(p => p.transform.localPosition)));
}

Frames(1);
Show("first frame");
gallery.Next();
// Next starts a move spread over frames, and thirty quarter-second frames give it time to settle
// before the positions are printed.
Frames(30);
Show("after Next()");
var touched = gallery.galleryItems[1].gameObject;
touched.SendMessage("OnPress", true);
// SendMessage reaches every component of the page that has the method, and UIGalleryItem hands
// these calls to the gallery. 100 px on the 800-px stub screen is an eighth of a page, which the
// swipe test expects as -0.125.
touched.SendMessage("OnDrag", new Vector2(-100, 0));
Show("dragged 100 px left");
touched.SendMessage("OnPress", false);
Frames(30);
Show("released");

var tableNode = new GameObject("table");
var adapter = tableNode.AddComponent<Adapter>();
adapter.uiTable = tableNode.AddComponent<UITable>();
adapter.data.AddRange(new[] { "apple", "pear", "plum" });
adapter.Reset();
for (int i = 0; i < tableNode.transform.childCount; i++)
{
    var row = tableNode.transform.GetChild(i).gameObject;
    Console.WriteLine("row " + row.name + " at " + row.transform.localPosition);
}

// Made with new rather than AddComponent, so it has no game object. The tag test expects this
// first Update, made before enabling, to call no hook.
var tag = new Tag();
tag.Update();
tag.Enabled = true;
tag.Update();

class Page : AbsUIGalleryItem
{
    public override void Init(AbsUIGallery uiGallery)
    {
        RelativeSize = Vector2.one;
    }

    public override void Refresh()
    {
        // Converts page units to pixels: a RelativePosition x of 1 on an 800-wide gallery puts the
        // page at x 800.
        transform.localPosition = new Vector3(RelativePosition.x * uiGallery.Width(), RelativePosition.y * uiGallery.Height(), 0);
    }
}

class Indicator : IUIIndicator
{
    public IUIPage page;
    /// <summary>
    /// Starts at -1, which no page has, so the first Refresh always prints.
    /// </summary>
    private int shown = -1;

    public void Refresh()
    {
        if (page.CurrentPage() != shown) Console.WriteLine("indicator: " + (shown = page.CurrentPage()) + "/" + page.PageCount());
    }
}

class Adapter : AbsUITableListAdapter<string>
{
    public override void BindView(int position, string item, GameObject row)
    {
        row.name = item;
    }
}

class Tag : AbsUITag
{
    public override void CheckEnabled() { Console.WriteLine("tag enabled: " + Enabled); }
    public override void OnDestroy() { }
    public override void UpdateInfo() { Console.WriteLine("tag info updated"); }
    public override void UpdatePosition() { Console.WriteLine("tag follows its target"); }
}
