/*
 * Keeps the signed-in user and a numeric culture code for the current request in ASP.NET session
 * state, and mirrors the culture code in a seven-day cookie. The writers store to session when one
 * exists and add a cookie when there is a response. GetCurrentCultureFromSession reads the session
 * first, falls back to the cookie, and accepts only 25, 9 or 7, returning 25 for anything else.
 * Every member goes through HttpContext.Current, so each call needs a current request.
 */
using System;
using System.Web;
using System.Web.SessionState;
using CyraTia.DataBase;

namespace Torbetra.Web
{
    public class WebTools
    {
        /// <summary>
        /// One of the three accepted culture codes; adding 18 to it gives the default code 25.
        /// </summary>
        private const int DEFAULT_NUMBER = 7;
        /// <summary>
        /// Session key under which the User object is stored.
        /// </summary>
        private static string M_STRCURRENTUSER_BY_SESSION = StringDecoder.Decode("ፀݖݗݘݙܒݡݚݔݔ");
        private static int M_NCULTURECODE_DEFAULT = 25;
        private static string M_SESSION_CULTURE_CODE_KEY = StringDecoder.Decode("ܑݷ");
        private static string COOKIE_SAVECULTURECODE = StringDecoder.Decode("ፀݔݑݝݞݙݒݙݙݙݡݖݘݙܑݞݖݗݘݙ܏ݔܑ");

        // SetCurrentUser
        public static void SetCurrentUserToSession(User user)
        {
            // With no session available, the call does nothing.
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            if (CurrentSession != null)
                CurrentSession[M_STRCURRENTUSER_BY_SESSION] = user;
        }
        // GetCurrentUser
        public static User GetCurrentUserFromSession()
        {
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            if (CurrentSession == null)
                return null;
            // The "as" cast returns null when nothing, or a value that is not a User, is stored.
            User CurrentUser = CurrentSession[M_STRCURRENTUSER_BY_SESSION] as User;
            return CurrentUser;
        }
        public static void ClearCurrentUserFromSession()
        {
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            if (CurrentSession != null)
            {
                CurrentSession[M_STRCURRENTUSER_BY_SESSION] = null;
            }
        }

        /// <summary>
        /// 设置当前文化到Session
        /// </summary>
        /// <param name="strCulture">文化名称，如"zh","en"或完整表述，如"zh-CN","en-US"。</param>
        public static void InitCultureToSession(string strCulture)
        {
            // A culture code saved in the cookie takes precedence over strCulture, which is used
            // only when the cookie is absent or its value is not an integer.
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            HttpRequest Request = System.Web.HttpContext.Current.Request;
            HttpCookie cookie = Request.Cookies[COOKIE_SAVECULTURECODE];
            if (cookie != null)
            {
                try
                {
                    // The parsed code is stored without being checked against the accepted set;
                    // GetCurrentCultureFromSession filters it when reading.
                    int nCultureCode = int.Parse(cookie.Value);
                    SetCurrentCultureToSession(nCultureCode);
                }
                catch
                {
                    SetCurrentCultureToSession(strCulture);
                }
            }
            else
            {
                SetCurrentCultureToSession(strCulture);
            }
        }
        #region  存取当前文化代码
        /// <summary>
        /// 设置当前文化到Session
        /// </summary>
        /// <param name="nCultureCode">文化代码，如 Code_simp_Chinese等。</param>
        public static void SetCurrentCultureToSession(int nCultureCode)
        {
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            HttpResponse Response = System.Web.HttpContext.Current.Response;
            if (CurrentSession != null)
            {
                CurrentSession[M_SESSION_CULTURE_CODE_KEY] = nCultureCode;
            }
            if (Response != null)
            {
                HttpCookie cookie = new HttpCookie(COOKIE_SAVECULTURECODE);
                // Each call rewrites the cookie, so its seven-day lifetime restarts from now.
                cookie.Expires = System.DateTime.Now.AddDays(7);
                cookie.Value = nCultureCode.ToString();
                Response.Cookies.Add(cookie);
            }
        }
        /// <summary>
        /// 设置当前文化到Session
        /// </summary>
        /// <param name="strCulture">文化名称，如"zh","en"或完整表述，如"zh-CN","en-US"。</param>
        public static void SetCurrentCultureToSession(string strCulture)
        {
            // 判定输入语言类型
            int nDefaultCultureCode = 25;
            // Three substrings are tested in order and the last one found wins, with 25 when none
            // is found; the first test also sets 25. For example, a string containing both the
            // second and third substrings ends up as 7. A null strCulture throws
            // NullReferenceException.
            if (strCulture.ToLower().IndexOf(StringDecoder.Decode("ᛏᛓ")) >= 0)
            {
                nDefaultCultureCode = DEFAULT_NUMBER + 18;
            }
            if (strCulture.ToLower().IndexOf(StringDecoder.Decode("ᛂᛌ")) >= 0)
            {
                nDefaultCultureCode = 9;
            }
            if (strCulture.ToLower().IndexOf(StringDecoder.Decode("ᛁᛃ")) >= 0)
            {
                nDefaultCultureCode = DEFAULT_NUMBER;
            }
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            HttpResponse Response = System.Web.HttpContext.Current.Response;
            if (CurrentSession != null)
            {
                CurrentSession[M_SESSION_CULTURE_CODE_KEY] = nDefaultCultureCode;
            }
            if (Response != null)
            {
                HttpCookie cookie = new HttpCookie(COOKIE_SAVECULTURECODE);
                cookie.Expires = System.DateTime.Now.AddDays(7);
                cookie.Value = nDefaultCultureCode.ToString();
                Response.Cookies.Add(cookie);
            }
        }
        /// <summary>
        /// 获取当前文化代码
        /// </summary>
        public static int GetCurrentCultureFromSession()
        {
            // Starting from the default means that a missing session entry together with a missing
            // cookie ends at 25.
            int nRet = M_NCULTURECODE_DEFAULT;
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            HttpRequest Request = System.Web.HttpContext.Current.Request;
            if (CurrentSession == null || CurrentSession[M_SESSION_CULTURE_CODE_KEY] == null)
            {
                HttpCookie cookie = Request.Cookies[COOKIE_SAVECULTURECODE];
                if (cookie != null)
                {
                    try
                    {
                        nRet = int.Parse(cookie.Value);
                    }
                    catch
                    {
                        return M_NCULTURECODE_DEFAULT;
                    }
                }
            }
            else
            {
                try
                {
                    // The unboxing cast throws if the stored value is not an int, and the catch
                    // then returns 25.
                    nRet = (int)CurrentSession[M_SESSION_CULTURE_CODE_KEY];
                }
                catch
                {
                    return M_NCULTURECODE_DEFAULT;
                }
            }
            // Any code other than 25, 9 and 7, for example a cookie value of 12, is replaced by
            // 25.
            if (nRet == 25 || nRet == 9 || nRet == 7)
                return nRet;
            else
                return M_NCULTURECODE_DEFAULT;
        }
        public static void ClearCurrentCultureFromSession()
        {
            HttpSessionState CurrentSession = System.Web.HttpContext.Current.Session;
            HttpResponse Response = System.Web.HttpContext.Current.Response;
            if (CurrentSession != null)
            {
                CurrentSession[M_SESSION_CULTURE_CODE_KEY] = null;
            }
            if (Response != null)
            {
                HttpCookie cookie = new HttpCookie(COOKIE_SAVECULTURECODE);
                // A cookie dated yesterday makes the browser delete it; Set replaces any culture
                // cookie already added to this response earlier in the same request.
                cookie.Expires = System.DateTime.Now.AddDays(-1);
                Response.Cookies.Set(cookie);
            }
        }
        #endregion
    }
}
