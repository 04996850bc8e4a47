/*
 * Keeps named find templates as separate files in one folder under the local application data
 * directory. Its static methods list, create, read, overwrite, rename, delete and check for them.
 * Every method builds a template's path the same way: the folder, then a decoded separator, then
 * the name, then a decoded suffix. Each method catches any exception, reports it through
 * MessagesStream.Exception and returns null or false instead of throwing. The nested structs hold
 * the display names of total and filter kinds.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using WorkTracer;

namespace WorkTracer.Reporting
{
    #region FindTemplates

    /// <summary>
    /// All methods are static and the class keeps no fields, so every call works only from the file
    /// system and its arguments.
    /// </summary>
    public class FindTemplate
    {
        #region Templates's functions

        #region GetFindTemplates
        /// <summary>
        /// Returns the bare template names, with the folder prefix and suffix cut off, or null when
        /// the folder is missing or anything fails; an existing folder with no matching files gives
        /// an empty array.
        /// </summary>
        public static string[] GetFindTemplates()
        {
            try
            {
                // The folder path is read from Kernel.LocalAppDataDir on every call rather than
                // cached.
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                // A missing folder means no template has been saved yet, so null is returned
                // without creating the folder, unlike the other methods.
                if (!System.IO.Directory.Exists(templateDir))
                {
                    return null;
                }
                // the files as the other methods name them: templateDir, separator, name, extension
                string head = templateDir + StringDecoder.Decode("ᚹ");
                string tail = StringDecoder.Decode("IwM=");
                // Path.GetFileName keeps whatever follows the last directory separator in head, so
                // any text the separator string adds becomes a name prefix that must be stripped
                // from each result.
                string prefix = System.IO.Path.GetFileName(head);
                // Adding the wildcard before GetDirectoryName keeps the full folder even when head
                // ends in a separator, and the pattern prefix*tail matches files named the way the
                // other methods write them.
                string[] files = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(head + "*"), prefix + "*" + tail);
                if (files == null)
                {
                    return null;
                }
                for (int i = 0; i < files.Length; i++)
                {
                    files[i] = System.IO.Path.GetFileName(files[i]);
                    // Cuts prefix.Length characters from the front and tail.Length from the end;
                    // with a 2-character prefix and a 3-character tail, a 10-character file name
                    // yields the 5 characters starting at index 2.
                    files[i] = files[i].Substring(prefix.Length, files[i].Length - prefix.Length - tail.Length);
                }
                return files;
            }
            catch (Exception ex)
            {
                // Errors such as denied access become null, the same result as a missing folder,
                // so callers cannot tell the two apart.
                MessagesStream.Exception(ex);
                return null;
            }
        }
        #endregion

        #region AddFindTemplate
        /// <summary>
        /// Creates the folder when needed, then creates or overwrites the file (append is false)
        /// with a fixed XML skeleton: the name in a comment and an empty LastFilter.name element
        /// inside a WTForm.name root.
        /// </summary>
        public static bool AddFindTemplate(string templateName, string templateSource)
        {
            try
            {
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                // Encoding.Unicode writes UTF-16 with a byte order mark, which matches the
                // encoding named in the XML declaration.
                StreamWriter stream = new StreamWriter(templateDir + StringDecoder.Decode("ᚹ") + templateName + StringDecoder.Decode("IwM="), false, System.Text.Encoding.Unicode);
                stream.Write("<?xml version=\"1.0\" encoding=\"utf-16\"?><!--" + templateName + "--><WTForm.name><LastFilter.name /></WTForm.name>");
                stream.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        #endregion

        #region DeleteFindTemplate
        /// <summary>
        /// Creating the folder first avoids File.Delete failing on a missing directory; File.Delete
        /// does not throw for a missing file, so deleting an unknown name still returns true.
        /// </summary>
        public static bool DeleteFindTemplate(string templateName)
        {
            try
            {
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                System.IO.File.Delete(templateDir + StringDecoder.Decode("ᚹ") + templateName + StringDecoder.Decode("IwM="));
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        #endregion

        #region RenameFitlerTemplate
        /// <summary>
        /// File.Move throws when the old file is missing or a file with the new name already
        /// exists, and the catch turns that into false after reporting it.
        /// </summary>
        public static bool RenameFindTemplate(string oldName, string newName)
        {
            try
            {
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                System.IO.File.Move(templateDir + StringDecoder.Decode("ᚹ") + oldName + StringDecoder.Decode("IwM="), templateDir + StringDecoder.Decode("ᚹ") + newName + StringDecoder.Decode("IwM="));
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        #endregion

        #region GetFindTemplate
        /// <summary>
        /// File.OpenText detects the byte order mark written by the writers, so UTF-16 files are
        /// read back correctly; a missing or unreadable file gives null after reporting.
        /// </summary>
        public static string GetFindTemplate(string templateName)
        {
            try
            {
                string templateSource = null;
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                StreamReader stream = System.IO.File.OpenText(templateDir + StringDecoder.Decode("ᚹ") + templateName + StringDecoder.Decode("IwM="));
                templateSource = stream.ReadToEnd();
                stream.Close();
                return templateSource;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return null;
            }
        }
        #endregion

        #region SetFindTemplate
        /// <summary>
        /// Replaces the whole file content with templateSource in UTF-16; a null source writes no
        /// text.
        /// </summary>
        public static bool SetFindTemplate(string templateName, string templateSource)
        {
            try
            {
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                StreamWriter stream = new StreamWriter(templateDir + StringDecoder.Decode("ᚹ") + templateName + StringDecoder.Decode("IwM="), false, System.Text.Encoding.Unicode);
                stream.Write(templateSource);
                stream.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        #endregion

        #region IsFindTemplateExist
        /// <summary>
        /// Only tests whether the file exists; a missing folder is created first, and any error
        /// counts as not existing.
        /// </summary>
        public static bool IsFindTemplateExist(string templateName)
        {
            try
            {
                string templateDir = Kernel.LocalAppDataDir + StringDecoder.Decode("IwM=");
                if (!System.IO.Directory.Exists(templateDir))
                {
                    System.IO.Directory.CreateDirectory(templateDir);
                }
                return System.IO.File.Exists(templateDir + StringDecoder.Decode("ᚹ") + templateName + StringDecoder.Decode("IwM="));
            }
            catch (Exception ex)
            {
                MessagesStream.Exception(ex);
                return false;
            }
        }
        #endregion

        #region Totals type's names
        /// <summary>
        /// These are compile-time constants, so their values are copied into the code that uses
        /// them and changing one requires rebuilding that code.
        /// </summary>
        public struct Total
        {
            public const string No = "No";
            public const string SumOfValues = "Sum";
            public const string JoinOfValues = "Join";
            public const string QuantityOfValues = "Quantity";
            public const string QuantityOfDifferentValues = "Quantity of diff";
        }
        #endregion

        #region Filter's type names
        /// <summary>
        /// No has the same text here as in Total, so a stored "No" alone does not show which kind
        /// of setting it came from.
        /// </summary>
        public struct Filter
        {
            public const string No = "No";
            public const string IsEmpty = "Is empty";
            public const string NotEmpty = "Not empty";
            public const string Equal = "Equal";
            public const string NotEqual = "Not equal";
            public const string StartWith = "Start with";
            public const string Contains = "Contains";
            public const string ContainsAnyOf = "Contains any of";
            public const string RegularExpression = "Regular Expression";
        }
        #endregion

        #endregion
    }

    #endregion
}
