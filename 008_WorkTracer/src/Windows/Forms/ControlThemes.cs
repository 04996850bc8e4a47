using System;

namespace WorkTracer.Windows.Forms
{
    /// <summary>
    /// The drawing themes of the WorkTracer controls. A control names the themes it draws in its
    /// SupportedThemes, as a combination of these flags, and ignores a Theme outside them.
    /// </summary>
    [Flags]
    public enum ControlThemes : long
    {
        None = 0,
        Standart = 1L << 0,
        Flat = 1L << 1,
        XP = 1L << 2,
        Custom = 1L << 3,
        Blend = 1L << 4,
        Blue = 1L << 5,
        VSNet = 1L << 6,
        Silver = 1L << 7,
        SummerTime = 1L << 8,
        Strenth = 1L << 9,
        WindowsXP = 1L << 10,
        Professional = 1L << 11,
        Office2003 = 1L << 12,
        Office2000 = 1L << 13,
        GripGreen = 1L << 14,
        ElleLor = 1L << 15,
        Dark = 1L << 16,
        BrushAluminium = 1L << 17,
        排头 = 1L << 18,
        blue = 1L << 19,
        Regedit = 1L << 20,
        PropertyDlgXP = 1L << 21,
        PleasantlochLarge = 1L << 22,
        GreenSky = 1L << 23,
        Glass = 1L << 24,
        黑色 = 1L << 25,
        Windows9xDefault = 1L << 26,
        Windows98 = 1L << 27,
        WinXPDefault = 1L << 28,
        WinXPCustom = 1L << 29,
        Standalone = 1L << 30,
        Metallic = 1L << 31,
        Mac = 1L << 32,
        Luna = 1L << 33,
        Image = 1L << 34,
        CustomExcel = 1L << 35,
        ColorBook = 1L << 36,
    }
}
