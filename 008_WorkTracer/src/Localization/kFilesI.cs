namespace WorkTracer.Localization
{
    /// <summary>
    /// The keys of the calendar's button images; a key is its own name.
    /// </summary>
    public static class kFilesI
    {
        public const string MouseMonthRightAlive = "MouseMonthRightAlive";
        public const string MouseMonthRightSelected = "MouseMonthRightSelected";
        public const string MouseMonthLeftAlive = "MouseMonthLeftAlive";
        public const string MouseMonthLeftSelected = "MouseMonthLeftSelected";
        public const string MouseMonthPlusAlive = "MouseMonthPlusAlive";
        public const string MouseMonthPlusSelected = "MouseMonthPlusSelected";
        public const string MouseMonthMinusAlive = "MouseMonthMinusAlive";
        public const string MouseMonthMinusSelected = "MouseMonthMinusSelected";
    }
}
