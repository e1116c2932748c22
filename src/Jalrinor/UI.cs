namespace Jalrinor.UI
{
    /// <summary>Something made of pages, as an indicator reads it.</summary>
    public interface IUIPage
    {
        int CurrentPage();
        int PageCount();
    }

    /// <summary>Something that scrolls; nothing is called through it yet.</summary>
    public interface IUIScroller
    {
    }

    /// <summary>Shows where a scroller stands; refreshed after each scroll.</summary>
    public interface IUIIndicator
    {
        void Refresh();
    }
}
