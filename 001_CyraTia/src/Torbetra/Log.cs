/*
 * Log appends entries to the file named by Configuration.LogFile. Both methods write the same
 * block: a separator line, a timestamp, request details when an HTTP request is current, then the
 * exception or the message, and a closing separator. When no log file is configured they return at
 * once. Any error while writing is swallowed and the file is still closed.
 */
using System;
using System.IO;
using System.Web;

namespace Torbetra
{
    public class Log
    {
        public static void LogException(Exception ex)
        {
            if (String.IsNullOrEmpty(Configuration.LogFile)) { return; }

            StreamWriter sw = null;
            try
            {
                // AppendText creates the file if it does not exist and adds to its end.
                sw = File.AppendText(Configuration.LogFile);
                sw.WriteLine("#########################################");
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // HttpContext.Current is null outside a web request, so the request lines appear
                // only for web requests.
                if (HttpContext.Current != null)
                {
                    sw.WriteLine("Path: " + HttpContext.Current.Request.Path);
                    sw.WriteLine("URL: " + HttpContext.Current.Request.RawUrl);
                    sw.WriteLine("UserAgent: " + HttpContext.Current.Request.UserAgent);
                    sw.WriteLine("UserHostAddress: " + HttpContext.Current.Request.UserHostAddress);
                    sw.WriteLine("UserHostName: " + HttpContext.Current.Request.UserHostName);
                    sw.WriteLine("Browser: " + HttpContext.Current.Request.Browser);
                }
                sw.WriteLine("Error: " + ex.ToString());
                sw.WriteLine("#########################################");
                sw.Flush();
            }
            catch { }
            finally
            {
                // The finally block closes the writer even when a write has failed.
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// This writes the same block as LogException, but the raw message replaces the "Error: "
        /// line.
        /// </summary>
        public static void LogMessage(String str)
        {
            if (String.IsNullOrEmpty(Configuration.LogFile)) { return; }

            StreamWriter sw = null;
            try
            {
                sw = File.AppendText(Configuration.LogFile);
                sw.WriteLine("#########################################");
                sw.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                if (HttpContext.Current != null)
                {
                    sw.WriteLine("Path: " + HttpContext.Current.Request.Path);
                    sw.WriteLine("URL: " + HttpContext.Current.Request.RawUrl);
                    sw.WriteLine("UserAgent: " + HttpContext.Current.Request.UserAgent);
                    sw.WriteLine("UserHostAddress: " + HttpContext.Current.Request.UserHostAddress);
                    sw.WriteLine("UserHostName: " + HttpContext.Current.Request.UserHostName);
                    sw.WriteLine("Browser: " + HttpContext.Current.Request.Browser);
                }
                sw.WriteLine(str);
                sw.WriteLine("#########################################");
                sw.Flush();
            }
            catch { }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }
    }
}
