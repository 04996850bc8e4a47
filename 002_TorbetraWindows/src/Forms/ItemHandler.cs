namespace Torbetra.Windows.Forms
{
    /// <summary>Событие элемента списка календарей (переименование, отметка).</summary>
    public delegate void ItemHandler(CalendarListViewItem item);
}
