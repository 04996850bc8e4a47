namespace CyraTia
{
    /// <summary>
    /// Names the web parts share
    /// </summary>
    public static class WebDefine
    {
        public static class CookieName
        {
            /// <summary>
            /// Prefix of the cache keys of login tokens
            /// </summary>
            public const string Token = "Token";
        }
    }
}
