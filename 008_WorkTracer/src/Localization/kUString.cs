namespace WorkTracer.Localization
{
    /// <summary>
    /// The keys of the calendar's texts (font names, month and day names, hour labels); a key is its own name.
    /// </summary>
    public static class kUString
    {
        public const string S0000 = "S0000";
        public const string S0001 = "S0001";
        public const string S0002 = "S0002";
        public const string S0003 = "S0003";
        public const string S0004 = "S0004";
        public const string S0005 = "S0005";
        public const string S0006 = "S0006";
        public const string S0007 = "S0007";
        public const string S0008 = "S0008";
        public const string S0009 = "S0009";
        public const string S0010 = "S0010";
        public const string S0011 = "S0011";
        public const string S0012 = "S0012";
        public const string S0013 = "S0013";
        public const string S0014 = "S0014";
        public const string S0015 = "S0015";
        public const string S0016 = "S0016";
        public const string S0017 = "S0017";
        public const string S0018 = "S0018";
        public const string S0019 = "S0019";
        public const string S0020 = "S0020";
        public const string S0021 = "S0021";
        public const string S0022 = "S0022";
        public const string S0023 = "S0023";
        public const string S0024 = "S0024";
        public const string S0025 = "S0025";
        public const string S0026 = "S0026";
        public const string S0027 = "S0027";
        public const string S0028 = "S0028";
        public const string S0029 = "S0029";
        public const string S0030 = "S0030";
        public const string S0031 = "S0031";
        public const string S0032 = "S0032";
        public const string S0033 = "S0033";
        public const string S0034 = "S0034";
        public const string S0035 = "S0035";
        public const string S0036 = "S0036";
        public const string S0037 = "S0037";
        public const string S0038 = "S0038";
        public const string S0039 = "S0039";
        public const string S0040 = "S0040";
        public const string S0041 = "S0041";
        public const string S0042 = "S0042";
        public const string S0043 = "S0043";
    }
}
