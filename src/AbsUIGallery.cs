/*
 * A paging gallery that scrolls its child items in a loop and snaps to pages. Drags and scroll
 * calls all go through ScrollBy, which adds to scrollPosition in pixels, wraps it at EdgeX/EdgeY,
 * works out currentIndex and places every item in width/height units. Items that run off one side
 * are moved to the other side. ScrollTo(int) runs the ScrollByC coroutine, which eases toward the
 * target by calling ScrollTo(Vector2) and so ScrollBy each frame. Awake sizes the gallery from its
 * panel, and the first Update places the items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalrinor.Maths;
using Jalrinor.UI;
using UnityEngine;
using UnityEngine.Serialization;
using Jalrinor.Components;

[RequireComponent(typeof(UIWidget),typeof(BoxCollider))]
public class AbsUIGallery : MonoBehaviour, IUIPage, IUIScroller
{
    /// <summary>
    /// Refreshed at the end of every ScrollBy when set.
    /// </summary>
    public IUIIndicator indicator;

    public UIPanel uiPanel;

    //添加这个脚本的节点的信息是通过 UIAnchor 和 UIStretch 控制的 此处会影响这部分的判断
    public UIAnchor uiAnchor;
    public UIStretch uiStretch;

    /// <summary>
    /// Scroll offset in pixels, kept by ScrollBy roughly within [0, EdgeX) on the x axis and [0,
    /// EdgeY) on the y axis.
    /// </summary>
    public Vector2 scrollPosition = new Vector2(-1, 0);

    /// <summary>
    /// Multiplies every scroll delta, and a positive y selects vertical paging in OnPress, Offset
    /// and the index calculation.
    /// </summary>
    public Vector3 scrollScale = Vector3.one;

    //The speed at which the can slide
    public Vector3 scrollSpeed = Vector3.one;

    //Gap between between content. in display item count. not item count
    public Vector3 itemGap = new Vector3(1, 0, 0);

    public int currentIndex = 0;
    /// <summary>
    /// Per-slot offsets that Offset blends by where an item sits, with the middle entry at position
    /// 0.
    /// </summary>
    public List<Vector3> displayOffset;

    private bool first = true;

    public List<AbsUIGalleryItem> galleryItems;

    /// <summary>
    /// Sum of the scaled deltas since the last press, which OnPress reads to tell swipe direction.
    /// OnPress and the end of ScrollByC reset it.
    /// </summary>
    public Vector2 pressPosition = new Vector2();
    public int pressIndex = 0;

    //After information for each recalculation location is saved down, save memory
    protected Vector3 position = new Vector3();
    
    public event OnPageChange onPageChange
    {
        // Synchronized accessors lock on the instance while the handler list is combined or
        // removed.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
            pageChangeHandlers = (OnPageChange)Delegate.Combine(pageChangeHandlers, value);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
            pageChangeHandlers = (OnPageChange)Delegate.Remove(pageChangeHandlers, value);
        }
    }
    private OnPageChange pageChangeHandlers;

    public delegate void OnPageChange(int newPageIndex);

    public void Add(AbsUIGalleryItem item)
    {
        if (galleryItems == null)
        {
            galleryItems = new List<AbsUIGalleryItem>();
        }
        if (!galleryItems.Contains(item))
        {
            galleryItems.Add(item);
        }
    }

    void Awake()
    {
        InitPanel();
    }

    public int CurrentPage()
    {
        return currentIndex;
    }

    public float EdgeX()
    {
        // One full loop in pixels plus one, e.g. width 800, 5 items, gap 1 gives 4001; ScrollBy
        // wraps at this value.
        return Width() * galleryItems.Count * itemGap.x + 1;
    }

    public float EdgeY()
    {
        return Height() * galleryItems.Count * itemGap.y + 1;
    }

    public AbsUIGalleryItem Get(int index)
    {
        if (galleryItems == null)
        {
            return null;
        }
        return galleryItems.Count > index ? galleryItems[index] : null;
    }

    public IUIIndicator GetIndicator()
    {
        return indicator;
    }

    public void Goto(int index)
    {
        // Distance in pixels from the current position to the page. It is divided by scrollScale
        // because ScrollBy multiplies it back, so the jump lands exactly with no animation.
        float x = index * itemGap.x * Width() - scrollPosition.x;
        float y = index * itemGap.y * Height() - scrollPosition.y;
        ScrollBy(new Vector2(x / (scrollScale.x == 0 ? 1 : scrollScale.x), y / (scrollScale.y == 0 ? 1 : scrollScale.y)));
        if (pageChangeHandlers != null)
        {
            pageChangeHandlers(index);
        }
    }

    public float Height()
    {
        // Depends on uiStretch, which InitPanel sets in Awake.
        return Screen.height * uiStretch.relativeSize.y;
    }

    public void InitItems()
    {
        //初始化现实的节点
        for (int i = 0; i < galleryItems.Count; i++)
        {
            AbsUIGalleryItem galleryItem = galleryItems[i];
            galleryItem.uiGallery = this;
            float relativeX = i * itemGap.x;
            float relativeY = i * itemGap.y;
            // The last item starts one gap before the first, so it sits to the left of page 0 in
            // the loop.
            if (i == galleryItems.Count - 1)
            {
                relativeX = -1 * itemGap.x;
                relativeY = -1 * itemGap.y;
            }
            // Init runs before the position is set, and Refresh runs after it so the item can use
            // the new RelativePosition.
            galleryItem.Init(this);
            galleryItem.uiGallery = this;
            galleryItem.RelativePosition = new Vector2(relativeX, relativeY);
            galleryItem.Refresh();
        }
    }

    private void InitPanel()
    {
        if (uiPanel == null)
        {
            uiPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        }
        // 初始化自身的大小
        BoxCollider collider = ComponentHelper.Get<BoxCollider>(this.gameObject);
        // Unit collider size and zero center, which the anchor and stretch copied below then scale
        // to the panel.
        collider.size = Vector3.one;
        collider.center = Vector3.zero;

        // 初始化自身的信息
        UIAnchor parentAnchor = ComponentHelper.Get<UIAnchor>(uiPanel.gameObject);
        UIStretch parentStretch = ComponentHelper.Get<UIStretch>(uiPanel.gameObject);

        uiAnchor = ComponentHelper.Get<UIAnchor>(gameObject);
        uiStretch = ComponentHelper.Get<UIStretch>(gameObject);

        // Copies the panel's camera, container, side, offset, style and relative size, so Width()
        // and Height() match the panel's area.
        uiAnchor.uiCamera = parentAnchor.uiCamera;
        uiStretch.uiCamera = parentStretch.uiCamera;

        uiAnchor.container = parentAnchor.container;
        uiStretch.container = parentStretch.container;

        uiAnchor.side = parentAnchor.side;
        uiAnchor.relativeOffset = parentAnchor.relativeOffset;

        uiStretch.style = parentStretch.style;
        uiStretch.relativeSize = parentStretch.relativeSize;


        //初始化 galleryItems
        if (galleryItems == null || galleryItems.Count == 0)
        {
            // With no items assigned, every AbsUIGalleryItem among the children is collected.
            galleryItems = new List<AbsUIGalleryItem>(GetComponentsInChildren<AbsUIGalleryItem>());
        }
    }

    public void Last()
    {
        Last(true);
    }
    public void Last(bool scroll = true)
    {
        if (scroll)
        {
            ScrollTo(currentIndex - 1);
        }
        else
        {
            Goto(currentIndex - 1);
        }
    }
    public void Next()
    {
        Next(true);
    }
    public void Next(bool scroll = true)
    {
        if (scroll)
        {
            ScrollTo(currentIndex + 1);
        }
        else
        {
            Goto(currentIndex + 1);
        }
    }

    public Vector3 Offset(Vector3 position, List<Vector3> displayOffset)
    {
        // Turns a position into a fractional index into displayOffset with 0 at the middle entry,
        // e.g. 3 entries, gap 1, x 0.25 gives 1.25.
        float local = (position.x + itemGap.x * (displayOffset.Count - 1) / 2) / itemGap.x;
        if (scrollScale.y > 0)
        {
            local = (position.y + itemGap.y * (displayOffset.Count - 1) / 2) / itemGap.y;
        }
        var left = Mathf.FloorToInt(local);
        var right = Mathf.CeilToInt(local);
        // Whole numbers give left == right, so right is set to left + 1 and the left entry gets
        // full weight.
        if (left == right)
        {
            right = left + 1;
        }
        if (left >= 0 && left < displayOffset.Count && right >= 0 && right < displayOffset.Count)
        {
            Vector3 leftV3 = displayOffset[left];
            Vector3 rightV3 = displayOffset[right];
            // Linear blend, e.g. local 1.25 gives 0.75 of entry 1 plus 0.25 of entry 2.
            position.x = position.x + (leftV3.x * (right - local) + rightV3.x * (local - left));
            position.y = position.y + (leftV3.y * (right - local) + rightV3.y * (local - left));
            return position;
        }
        // Positions beyond either end use the first or last entry without blending.
        if (left < 0)
        {
            Vector3 leftV3 = displayOffset[0];
            position.x = position.x + leftV3.x;
            position.y = position.y + leftV3.y;
            return position;
        }
        else if (right >= displayOffset.Count)
        {
            Vector3 rightV3 = displayOffset[displayOffset.Count - 1];
            position.x = position.x + rightV3.x;
            position.y = position.y + rightV3.y;
        }
        return position;
    }

    public void OnDrag(Vector2 delta)
    {
        // The pages follow the finger: left moves them left, up moves them up (the layout flips y).
        ScrollBy(new Vector2(-delta.x, delta.y));
    }

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            pressPosition = Vector2.zero;
            // Remembers the page at press time and stops any running snap animation, so the drag
            // takes over.
            pressIndex = currentIndex;
            StopCoroutine("ScrollByC");
        }
        else
        {
            // A press with movement past a tenth of a gap goes to a nearby page. Anything less
            // snaps to the nearest page.
            float dragged = scrollScale.y > 0 ? pressPosition.y : pressPosition.x;
            float swipe = scrollScale.y > 0 ? itemGap.y * 0.1f : itemGap.x * 0.1f;
            if (dragged < -swipe)
            {
                var tempscrollPosition = scrollPosition;

                // Past half a page before the loop end, the position is shifted negative, so the
                // wrap seam counts as just before page 0.
                tempscrollPosition.x = scrollPosition.x <= EdgeX() - 0.5f * itemGap.x * Width() ? scrollPosition.x : scrollPosition.x - EdgeX();
                tempscrollPosition.y = scrollPosition.y <= EdgeY() - 0.5f * itemGap.y * Height() ? scrollPosition.y : scrollPosition.y - EdgeY();

                // Rounds to the nearest page, e.g. width 800, gap 1, position 1500 gives
                // (int)(1.875 + 0.5) = 2.
                var target = (int)((tempscrollPosition.x) / (itemGap.x * Width()) + 0.5f);

                if (scrollScale.y > 0)
                {
                    target = (int)((tempscrollPosition.y) / (itemGap.y * Height()) + 0.5f);
                }
                var newIndex = pressIndex - 1 >= 0 ? pressIndex - 1 : pressIndex - 1 + galleryItems.Count;
                // Goes to at most the previous page, e.g. pressIndex 2 and target 2 give 1. From
                // page 0 it passes -1, which ScrollTo reaches by going the short way around the
                // loop.
                ScrollTo(pressIndex - 1 >= 0 ? Mathf.Min(target, newIndex) : pressIndex - 1);
            }
            else if (dragged > swipe)
            {
                var tempscrollPosition = scrollPosition;
                tempscrollPosition.x = scrollPosition.x <= EdgeX() - 0.5f * itemGap.x * Width() ? scrollPosition.x : scrollPosition.x - EdgeX();
                tempscrollPosition.y = scrollPosition.y <= EdgeY() - 0.5f * itemGap.y * Height() ? scrollPosition.y : scrollPosition.y - EdgeY();

                var target = (int)((tempscrollPosition.x) / (itemGap.x * Width()) - 0.5f);
                if (scrollScale.y > 0)
                {
                    target = (int)((tempscrollPosition.y) / (itemGap.y * Height()) - 0.5f);
                }
                // Goes forward at least one page from where the press began.
                ScrollTo(Mathf.Max(target, pressIndex + 1));
            }
            else
            {
                ScrollToNearest();
            }
        }
    }

    public int PageCount()
    {
        return galleryItems.Count;
    }

    public Vector2 RelativeScrollPosition()
    {
        return new Vector2(scrollPosition.x / Width(), scrollPosition.y / Height());
    }


    public void ScrollBy(Vector2 delta)
    {
        delta.Scale(scrollScale);
        pressPosition += delta;
        scrollPosition += delta;

        // Wrapping is skipped only when the position is at or past the last page (less a tenth of
        // a gap), currentIndex is 0 and MathHelper.Equal(delta.x, 0, 0.1f) holds.
        if (scrollPosition.x < EdgeX() - Width() * this.itemGap.x + this.itemGap.x * 0.1f || currentIndex != 0 || !MathHelper.Equal(delta.x, 0, 0.1f))
        {
            if (scrollPosition.x >= EdgeX() + itemGap.x * 0.1f)
            {
                scrollPosition.x -= EdgeX();
            }
            else if (scrollPosition.x < 0 - itemGap.x * 0.1f)
            {
                scrollPosition.x += EdgeX();
            }
        }
        if (scrollPosition.y < EdgeY() - (Height()) * itemGap.y + itemGap.y * 0.1f || currentIndex != 0 || !MathHelper.Equal(delta.y, 0, 0.1f))
        {
            if (scrollPosition.y >= EdgeY() + itemGap.y * 0.1f)
            {
                scrollPosition.y -= EdgeY();
            }
            else if (scrollPosition.y < 0 - itemGap.y * 0.1f)
            {
                scrollPosition.y += EdgeY();
            }
        }
        var relativeScroll = RelativeScrollPosition();
        float x = scrollScale.y > 0 ? relativeScroll.y : relativeScroll.x;
        float gap = scrollScale.y > 0 ? itemGap.y : itemGap.x;
        // Rounds to the nearest page, adding a full loop first when negative, e.g. 5 pages, gap 1,
        // x -0.3 gives (int)(4.7 + 0.5) = 5, and the modulo makes it 0.
        currentIndex = x < 0 ? (int)((x + gap * this.PageCount()) / gap + 0.5f) : (int)(x / gap + 0.5f);
        currentIndex = PageCount() == 0 ? currentIndex : currentIndex % PageCount();
        for (int i = 0; i < galleryItems.Count; i++)
        {
            try
            {
                var galleryItem = galleryItems[i];
                var scrollPosition = RelativeScrollPosition();//根据滚动的位置修改对应的位置
                position.x = i * itemGap.x - scrollPosition.x;
                position.y = i * itemGap.y - scrollPosition.y;
                //滑动到边缘时的处理
                int newI = i;
                // An item that goes past half the view on one side is moved a whole loop to the
                // other side. E.g. 5 items, size 1, scroll 0.2: item 4 at 3.8 becomes -1.2.
                if (scrollScale.x > 0)
                {
                    //大于一个size时滚动到最后, 目的是将第一个接到最后一个位置上, 动作为, 先滚动+filterItemCount个. 再重复上面的动作
                    if (position.x - galleryItem.RelativeSize.x / 2 > 0.5)
                    {
                        newI = i - this.galleryItems.Count;
                    }
                    else if (position.x + galleryItem.RelativeSize.x / 2 < -0.5)
                    {
                        newI = i + this.galleryItems.Count;
                    }
                }
                else
                {
                    //滚动到第一个的门槛
                    if (position.y - galleryItem.RelativeSize.y / 2 > 0.5)
                    {
                        newI = i - this.galleryItems.Count;
                    }
                    else if (position.y + galleryItem.RelativeSize.y / 2 < -0.5)
                    {
                        newI = i + this.galleryItems.Count;
                    }
                }

                position.x = newI * itemGap.x - scrollPosition.x;
                position.y = newI * itemGap.y - scrollPosition.y;
                position = Offset(position, displayOffset);
                // The offset layout has y growing down, while item positions have y growing up.
                position.y = -position.y;

                galleryItem.RelativePosition = position;
                galleryItem.Refresh();
            }
            catch (Exception e)
            {
                // Errors are logged per item, so one bad item does not stop the others from being
                // placed.
                Dev.Log.E(e);
            }
        }
        if (GetIndicator() != null)
        {
            GetIndicator().Refresh();
        }
    }

    public IEnumerator ScrollByC(Vector2 delta)
    {
        Vector2 tempDelta = delta;
        tempDelta.Scale(scrollScale);
        // The target is fixed at the start, and each frame moves to target minus the remaining
        // delta, so frame timing changes the path but not the end point.
        Vector2 target = this.scrollPosition + tempDelta;
        while (tempDelta.x != 0 || tempDelta.y != 0)
        {
            // Each frame the remaining delta shrinks by a fraction of scrollSpeed times the frame
            // time, giving an ease-out.
            tempDelta.x = Mathf.Lerp(tempDelta.x, 0, scrollSpeed.x * Time.deltaTime);
            tempDelta.y = Mathf.Lerp(tempDelta.y, 0, scrollSpeed.y * Time.deltaTime);
            ScrollTo(target - tempDelta);
            yield return 0;
            // Stops once both parts pass MathHelper.Equal with tolerance 2, leaving the last small
            // step unapplied.
            if (MathHelper.Equal(tempDelta.x, 0, 2) && MathHelper.Equal(tempDelta.y, 0, 2))
            {
                break;
            }
        }
        pressPosition = new Vector2(0, 0);
    }

    public void ScrollByX(float delta)
    {
        ScrollBy(new Vector2(delta, 0));
    }

    public void ScrollByY(float delta)
    {
        ScrollBy(new Vector2(0, delta));
    }

    public void ScrollTo(int index)
    {
        Vector2 tempscrollPosition = scrollPosition;
        // Normalizes the position the same way OnPress does before measuring the distance to the
        // page.
        tempscrollPosition.x = scrollPosition.x <= EdgeX() - 0.5f * itemGap.x * Width() ? scrollPosition.x : scrollPosition.x - EdgeX();
        tempscrollPosition.y = scrollPosition.y <= EdgeY() - 0.5f * itemGap.y * Height() ? scrollPosition.y : scrollPosition.y - EdgeY();
        float x = index * itemGap.x * Width() - tempscrollPosition.x;
        float y = index * itemGap.y * Height() - tempscrollPosition.y;
        // The same page the other way around the loop. The shorter path is taken, e.g. EdgeX 4001,
        // position 0, page 4 gives 3200 or -801, so -801 is used.
        float x2 = x > 0 ? x - EdgeX() : x + EdgeX();
        float y2 = y > 0 ? y - EdgeY() : y + EdgeY();
        x = Mathf.Abs(x) <= Mathf.Abs(x2) ? x : x2;
        y = Mathf.Abs(y) <= Mathf.Abs(y2) ? y : y2;

        // Animates only when the component and object are active, but handlers are told the index
        // as passed either way.
        if (enabled && gameObject.active)
        {
            StopCoroutine("ScrollByC");
            // Started by name so StopCoroutine("ScrollByC") here and in OnPress can stop it.
            StartCoroutine("ScrollByC", new Vector2(x / (scrollScale.x == 0 ? 1 : scrollScale.x), y / (scrollScale.y == 0 ? 1 : scrollScale.y)));
        }
        if (pageChangeHandlers != null)
            pageChangeHandlers(index);
    }

    public void ScrollTo(Vector2 target)
    {
        Vector2 p = target - scrollPosition;
        // Undoes scrollScale, so ScrollBy moves exactly to the target.
        ScrollBy(new Vector2(p.x / (scrollScale.x == 0 ? 1 : scrollScale.x), p.y / (scrollScale.y == 0 ? 1 : scrollScale.y)));
    }

    public void ScrollToNearest()
    {
        if (scrollScale.x > 0)
        {
            int target = (int)(scrollPosition.x / (itemGap.x * Width()) + 0.5f);
            ScrollTo(target);
        }
        else
        {
            int target = (int)(scrollPosition.y / (itemGap.y * Height()) + 0.5f);
            ScrollTo(target);
        }
    }

    public void ScrollToX(float target)
    {
        ScrollTo(new Vector2(target, 0));
    }

    public void ScrollToY(float target)
    {
        ScrollTo(new Vector2(0, target));
    }

    public void SetIndicator(IUIIndicator indicator)
    {
        this.indicator = indicator;
    }

    void Update()
    {
        if (first)
        {
            // Runs once, on the first frame after Awake. The -1 step makes ScrollBy place every
            // item.
            first = false;
            InitItems();
            ScrollBy(new Vector2(-1, 0));
        }
    }

    public float Width()
    {
        return Screen.width * uiStretch.relativeSize.x;
    }
}
