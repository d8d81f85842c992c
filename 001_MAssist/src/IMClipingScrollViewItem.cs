namespace MAssist
{
    /// <summary>An item of a clipping scroll view (a log row). No caller uses members through it.</summary>
    public interface IMClipingScrollViewItem
    {
    }
}
