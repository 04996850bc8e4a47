/*
 * Reads embedded manifest resources as images, bytes or text, and returns null for a missing or
 * empty resource and for any exception. GetImage and GetCachedImage search the assembly returned
 * by GetCallingAssembly, which is the assembly of their caller. GetBytes and GetString search the
 * assembly that contains ResourceLoader.
 */
using System.Collections;
using System.Drawing;
using System;
using System.IO;
using System.Reflection;

internal class ResourceLoader
{
    /// <summary>
    /// Created on first use by GetCachedImage, it holds only images that loaded, so a missing name
    /// is looked up again on every call. Cached images are shared by all callers, so no single
    /// caller may dispose one.
    /// </summary>
    private static System.Collections.Hashtable imageCache;
    /// <summary>
    /// Each call decodes a new Image, and the caller owns it.
    /// </summary>
    internal static System.Drawing.Image GetImage(string name)
    {
        try
        {
            System.IO.Stream stream = null;
            System.Drawing.Image image = null;
            stream = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
            if (stream != null)
                image = System.Drawing.Image.FromStream(stream);
            return image;
        }
        catch { return null; }
    }
    internal static System.Drawing.Image GetCachedImage(string name)
    {
        try
        {
            if (imageCache == null)
                imageCache = new System.Collections.Hashtable();
            if (imageCache.Contains(name))
                return imageCache[name] as System.Drawing.Image;
            System.IO.Stream stream = null;
            System.Drawing.Image image = null;
            stream = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(name);
            if (stream != null)
                image = System.Drawing.Image.FromStream(stream);
            if (image != null)
                imageCache.Add(name, image);
            return image;
        }
        catch { return null; }
    }
    internal static byte[] GetBytes(string name)
    {
        try
        {
            System.IO.Stream stream = null;
            stream = typeof(ResourceLoader).Assembly.GetManifestResourceStream(name);
            // A zero-length resource is treated the same as a missing one and yields null.
            if ((stream != null) && (stream.Length > 0))
            {
                byte[] array = new byte[stream.Length];
                stream.Read(array, 0, (int)stream.Length);
                return array;
            }
            return null;
        }
        catch { return null; }
    }

    internal static string GetString(string name)
    {
        try
        {
            System.IO.Stream stream = null;
            stream = typeof(ResourceLoader).Assembly.GetManifestResourceStream(name);
            if ((stream != null) && (stream.Length > 0))
            {
                // StreamReader defaults to UTF-8 and switches encoding if the resource starts with
                // a byte order mark; Close also closes the resource stream.
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                string str = reader.ReadToEnd();
                reader.Close();
                return str;
            }
            return null;
        }
        catch { return null; }
    }
}
