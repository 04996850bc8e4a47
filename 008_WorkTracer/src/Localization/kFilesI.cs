namespace WorkTracer.Localization
{
    /// <summary>
    /// The keys of the calendar's button images.
    /// </summary>
    public enum kFilesI
    {
        MouseMonthRightAlive,
        MouseMonthRightSelected,
        MouseMonthLeftAlive,
        MouseMonthLeftSelected,
        MouseMonthPlusAlive,
        MouseMonthPlusSelected,
        MouseMonthMinusAlive,
        MouseMonthMinusSelected,
    }
}
