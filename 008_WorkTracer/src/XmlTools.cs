/*
 * Static helpers that read and write attributes on XML nodes and find nodes by paths split on
 * slash or backslash. Setters turn values into text and pass them through SetAttirbuteString,
 * where a null value removes the attribute. Arrays are joined with separators, and string arrays
 * are also escaped through XmlEncode. Getters read through GetAttirbuteString and return a fixed
 * default (-1, 0, false or null) for a null name, a missing attribute or text that fails to parse,
 * instead of throwing. Path lookup walks child nodes by exact name and takes the first match at
 * each level.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Data.OleDb;
using WorkTracer;

namespace WorkTracer
{
    /// <summary>
    /// Holds no fields; every method works only on the nodes and strings passed in.
    /// </summary>
    public class XmlTools
    {
        /// <summary>
        /// Stores value.ToString(), so the text depends on the runtime type; for example, true is
        /// stored as "True", which bool.Parse in GetAttirbuteBool accepts. A null name is ignored
        /// and a null value removes the attribute.
        /// </summary>
        public static void SetAttirbute(XmlNode root, string name, object value)
        {
            if (name == null)
            {
                return;
            }
            if (value == null)
            {
                SetAttirbuteString(root, name, null);
                return;
            }
            SetAttirbuteString(root, name, value.ToString());
        }

        /// <summary>
        /// Joins the numbers in order, putting the decoded separator only between them; {1, 2, 3}
        /// becomes 1, separator, 2, separator, 3. An empty array leaves valueString null, so the
        /// attribute is removed rather than set to an empty string.
        /// </summary>
        public static void SetAttirbute(XmlNode root, string name, uint[] value)
        {
            if (name == null)
            {
                return;
            }
            if (value == null)
            {
                SetAttirbuteString(root, name, null);
                return;
            }
            string valueString = null;
            for (int i = 0; i < value.Length; i++)
            {
                if (valueString == null)
                {
                    valueString = value[i].ToString();
                }
                else
                {
                    valueString += StringDecoder.Decode("ᚘ") + value[i].ToString();
                }
            }
            SetAttirbuteString(root, name, valueString);
        }

        /// <summary>
        /// A null array removes the attribute; an empty array stores an empty string, because
        /// XmlEncodeStringList returns "" for it.
        /// </summary>
        public static void SetAttirbute(XmlNode root, string name, string[] value)
        {
            if (name == null)
            {
                return;
            }
            if (value == null)
            {
                SetAttirbuteString(root, name, null);
                return;
            }
            SetAttirbuteString(root, name, XmlEncodeStringList(value));
        }

        /// <summary>
        /// All setters end here. An attribute is created through the owner document only when a
        /// non-null value has to be stored, an existing one is overwritten, and a null value
        /// removes it. To the getters, a missing attribute and a null value therefore mean the same
        /// thing.
        /// </summary>
        public static void SetAttirbuteString(XmlNode root, string name, string value)
        {
            if (root == null || name == null)
            {
                return;
            }
            if (root == null)
            {
                return;
            }
            if (root.Attributes[name] == null)
            {
                if (value != null)
                {
                    root.Attributes.Append(root.OwnerDocument.CreateAttribute(name));
                    root.Attributes[name].Value = value;
                }
            }
            else
            {
                if (value == null)
                {
                    root.Attributes.Remove(root.Attributes[name]);
                    return;
                }
                root.Attributes[name].Value = value;
            }
        }

        /// <summary>
        /// Returns -1 for a null name, a missing attribute or text that int.Parse rejects, so a
        /// stored -1 looks the same as any of those cases.
        /// </summary>
        public int GetAttirbuteInt(XmlNode root, string name)
        {
            if (name == null)
            {
                return (-1);
            }
            string attributeString = GetAttirbuteString(root, name);
            if (attributeString == null)
            {
                return (-1);
            }
            try
            {
                return (int.Parse(attributeString));
            }
            catch
            {
            }
            return (-1);
        }

        /// <summary>
        /// Uses 0 as the default in the same way, so a stored 0 looks the same as a missing or
        /// unparsable value; negative text fails uint.Parse and also gives 0.
        /// </summary>
        public static uint GetAttirbuteUInt(XmlNode root, string name)
        {
            if (name == null)
            {
                return (0);
            }
            string attributeString = GetAttirbuteString(root, name);
            if (attributeString == null)
            {
                return (0);
            }
            try
            {
                return (uint.Parse(attributeString));
            }
            catch
            {
            }
            return (0);
        }

        /// <summary>
        /// bool.Parse accepts "True" or "False" in any letter case, with surrounding whitespace;
        /// any other text gives false.
        /// </summary>
        public static bool GetAttirbuteBool(XmlNode root, string name)
        {
            if (name == null)
            {
                return false;
            }
            string attributeString = GetAttirbuteString(root, name);
            if (attributeString == null)
            {
                return false;
            }
            try
            {
                return bool.Parse(attributeString);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Splits on ';' and parses each piece. A piece that fails stays 0 rather than being
        /// dropped, so "4;x;6" gives {4, 0, 6}, and an empty attribute gives the one-element array
        /// {0}.
        /// </summary>
        public static uint[] GetAttirbuteUIntList(XmlNode root, string name)
        {
            if (name == null)
            {
                return null;
            }
            string attributeString = GetAttirbuteString(root, name);
            if (attributeString == null)
            {
                return null;
            }
            string[] values = attributeString.Split(';');
            if (values == null || values.Length == 0)
            {
                return null;
            }
            uint[] valuesUIntList = new uint[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                try
                {
                    valuesUIntList[i] = uint.Parse(values[i]);
                }
                catch
                {
                }
            }
            return valuesUIntList;
        }

        /// <summary>
        /// Hands the text to XmlDecodeStringList, so an empty attribute gives one empty string, not
        /// an empty array.
        /// </summary>
        public static string[] GetAttirbuteStringList(XmlNode root, string name)
        {
            if (name == null)
            {
                return null;
            }
            string attributeString = GetAttirbuteString(root, name);
            if (attributeString == null)
            {
                return null;
            }
            return XmlDecodeStringList(attributeString);
        }

        /// <summary>
        /// Returns null when root or name is null or when root has no attribute with that name.
        /// </summary>
        public static string GetAttirbuteString(XmlNode root, string name)
        {
            if (root == null || name == null)
            {
                return null;
            }
            if (root.Attributes[name] == null || root.Attributes[name].Value == null)
            {
                return null;
            }
            return root.Attributes[name].Value;
        }

        /// <summary>
        /// Applies eight replacements in a fixed order, each on the output of the one before, so
        /// the order matters whenever a replacement's output contains text that a later step
        /// replaces. Null passes through as null.
        /// </summary>
        public static string XmlEncode(string value)
        {
            if (value == null)
            {
                return null;
            }
            value = value.Replace(StringDecoder.Decode("ᚃ"), StringDecoder.Decode("JiMx"));
            value = value.Replace(StringDecoder.Decode("ᚄ"), StringDecoder.Decode("JiM0"));
            value = value.Replace(StringDecoder.Decode("ᙿ"), StringDecoder.Decode("JiMz"));
            value = value.Replace(StringDecoder.Decode("ᚙ"), StringDecoder.Decode("JiM2"));
            value = value.Replace(StringDecoder.Decode("᚛"), StringDecoder.Decode("JiM3"));
            value = value.Replace(StringDecoder.Decode("ᙧ"), StringDecoder.Decode("JiM1"));
            value = value.Replace(StringDecoder.Decode("ᙪ"), StringDecoder.Decode("JiM4"));
            value = value.Replace(StringDecoder.Decode("ᙦ"), StringDecoder.Decode("JiM5"));
            return (value);
        }

        /// <summary>
        /// Applies its replacements in the listed order, each on the result of the one before; null
        /// returns null.
        /// </summary>
        public static string XmlDecode(string value)
        {
            if (value == null)
            {
                return (null);
            }
            value = value.Replace(StringDecoder.Decode("JiM1"), StringDecoder.Decode("ᙧ"));
            value = value.Replace(StringDecoder.Decode("JiM4"), StringDecoder.Decode("ᙪ"));
            value = value.Replace(StringDecoder.Decode("JiM1"), StringDecoder.Decode("ᙦ"));
            value = value.Replace(StringDecoder.Decode("JiMx"), StringDecoder.Decode("ᙿ"));
            value = value.Replace(StringDecoder.Decode("JiMx"), StringDecoder.Decode("ᙿ"));
            value = value.Replace(StringDecoder.Decode("JiM2"), StringDecoder.Decode("ᚙ"));
            value = value.Replace(StringDecoder.Decode("JiM2"), StringDecoder.Decode("ᚙ"));
            value = value.Replace(StringDecoder.Decode("JiM3"), StringDecoder.Decode("᚛"));
            value = value.Replace(StringDecoder.Decode("JiM3"), StringDecoder.Decode("᚛"));
            value = value.Replace(StringDecoder.Decode("JiM0"), StringDecoder.Decode("ᚄ"));
            value = value.Replace(StringDecoder.Decode("JiM6"), StringDecoder.Decode("ᚚ"));
            value = value.Replace(StringDecoder.Decode("JiM3"), StringDecoder.Decode("ᚃ"));
            value = value.Replace(StringDecoder.Decode("JiM5"), StringDecoder.Decode("ᚃ"));
            return (value);
        }


        /// <summary>
        /// Joins the items with the decoded separator and escapes the joined string in one pass, so
        /// the separator also goes through XmlEncode. Null gives null, and an empty array gives "",
        /// which is the same result as a list holding one empty item.
        /// </summary>
        public static string XmlEncodeStringList(string[] value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.Length == 0)
            {
                return "";
            }
            string encodedString = string.Join(StringDecoder.Decode("LA=="), value);
            encodedString = XmlEncode(encodedString);
            return encodedString;
        }

        /// <summary>
        /// An empty string gives one empty item, the same as XmlEncodeStringList writes for a
        /// one-item list of "". Otherwise one replacement runs on the whole string, which is then
        /// split on newline characters, and each piece is decoded separately.
        /// </summary>
        public static string[] XmlDecodeStringList(string value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.Length == 0)
            {
                return new string[1] { "" };
            }
            value = value.Replace(StringDecoder.Decode("JiM1"), StringDecoder.Decode("ᙧ"));
            string[] values = value.Split('\n');
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = XmlDecode(values[i]).ToString();
            }
            return values;
        }

        /// <summary>
        /// The first segment must exactly name a top-level child of the document, and later empty
        /// segments are skipped, so "Root//Item/" goes to Root and then Item. A leading separator
        /// makes the first segment empty, which matches no child, so such a path returns null.
        /// </summary>
        public static XmlNode GetXmlNode(XmlDocument root, string urlPath)
        {
            if (root == null || urlPath == null || urlPath.Length == 0)
            {
                return null;
            }
            char[] separateChar = { '\\', '/' };
            string[] nodesName = urlPath.Split(separateChar);
            if (nodesName == null || nodesName.Length == 0)
            {
                return null;
            }
            XmlNode node = null;
            // Only the first child with a matching Name is taken; later siblings with the same
            // name are never reached.
            for (int j = 0; j < root.ChildNodes.Count; j++)
            {
                if (root.ChildNodes[j].Name == nodesName[0])
                {
                    node = root.ChildNodes[j];
                    break;
                }
            }
            if (node == null)
            {
                return null;
            }
            bool nodeExist;
            for (int i = 1; i < nodesName.Length; i++)
            {
                string nodeName = nodesName[i];
                if (nodeName.Length > 0)
                {
                    nodeExist = false;
                    for (int j = 0; j < node.ChildNodes.Count; j++)
                    {
                        if (node.ChildNodes[j].Name == nodeName)
                        {
                            nodeExist = true;
                            node = node.ChildNodes[j];
                            break;
                        }
                    }
                    if (!nodeExist)
                    {
                        return null;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Unlike the document overload, a null or empty path returns root itself, and empty
        /// segments are skipped at any position, so "/a/b" and "a/b" find the same node.
        /// </summary>
        public static XmlNode GetXmlNode(XmlNode root, string urlPath)
        {
            if (root == null)
            {
                return null;
            }
            if (urlPath == null || urlPath.Length == 0)
            {
                return root;
            }
            bool nodeExist;
            char[] separateChar = { '\\', '/' };
            string[] nodesName = urlPath.Split(separateChar);
            foreach (string nodeName in nodesName)
            {
                if (nodeName.Length > 0)
                {
                    nodeExist = false;
                    for (int j = 0; j < root.ChildNodes.Count; j++)
                    {
                        if (root.ChildNodes[j].Name == nodeName)
                        {
                            nodeExist = true;
                            // root serves as the moving cursor; reassigning the parameter does not
                            // change the caller's reference.
                            root = root.ChildNodes[j];
                            break;
                        }
                    }
                    if (!nodeExist)
                    {
                        return null;
                    }
                }
            }
            return root;
        }

        /// <summary>
        /// Returns InnerText, the joined text of the node and all its descendants, or null when the
        /// path finds nothing.
        /// </summary>
        public static string GetNodeValue(XmlDocument root, string urlPath)
        {
            XmlNode node = GetXmlNode(root, urlPath);
            if (node == null)
            {
                return null;
            }
            return node.InnerText;
        }

        /// <summary>
        /// Works the same as the document overload but relative to a node; an empty path returns
        /// the text of root itself.
        /// </summary>
        public static string GetNodeValue(XmlNode root, string urlPath)
        {
            XmlNode node = GetXmlNode(root, urlPath);
            if (node == null)
            {
                return null;
            }
            return node.InnerText;
        }

        /// <summary>
        /// Returns null for any null argument, for a path that finds nothing or for a missing
        /// attribute. An empty urlPath passes the first check, but GetXmlNode then returns null for
        /// it.
        /// </summary>
        public static string GetNodeAttribute(XmlDocument root, string urlPath, string name)
        {
            if (root == null || urlPath == null || name == null)
            {
                return null;
            }
            XmlNode node = GetXmlNode(root, urlPath);
            if (node == null)
            {
                return null;
            }
            if (node.Attributes[name] != null && node.Attributes[name].Value != null)
            {
                return node.Attributes[name].Value;
            }
            return null;
        }
    }
}
