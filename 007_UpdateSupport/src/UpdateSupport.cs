/*
 * Provides RSA and DES key helpers plus shared XML and time utilities for update support.
 * RSAHelper wraps one RSACryptoServiceProvider and moves its keys to and from an RSAKeyValue XML
 * document whose child elements hold Base64 text. It also signs and verifies MD5 hashes and
 * encrypts or decrypts strings with that key. XmlHelper does the slash-separated element lookups
 * that the key readers rely on. XmlWriterHelper tracks open elements so it can close them at the
 * end, DateTimeHelper converts between 32-bit Unix seconds and FILETIME ticks, and DESHelper
 * stores a DES key and optional IV in a DESKeyValue document.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;	

namespace UpdateSupport
{
	/// <summary>
	/// Summary description for RSAHelper.
	/// </summary>
	public class RSAHelper	
	{
		/// <summary>
		/// The single provider every method works through; keys imported or generated here are what
		/// signing, encryption and export all use.
		/// </summary>
		RSACryptoServiceProvider m_rsa;

		/// <summary>
		/// A fixed 2048-bit size is passed here, so a default helper signs and encrypts with a
		/// 2048-bit modulus unless a key is loaded afterwards.
		/// </summary>
		public RSAHelper() {
			m_rsa=new RSACryptoServiceProvider(2048);
		}
		public RSAHelper(int len) {
			m_rsa=new RSACryptoServiceProvider(len);
		}

		/// <summary>
		/// The provider is created with its default size, but ImportParameters replaces that key
		/// with the given parameters, so the imported modulus decides the size.
		/// </summary>
		public RSAHelper(RSAParameters parameters) {
			m_rsa=new RSACryptoServiceProvider();
			m_rsa.ImportParameters(parameters);
		}
		/// <summary>
		/// Reads the key XML from the stream's current position and leaves the stream open for the
		/// caller to close.
		/// </summary>
		public RSAHelper(Stream stream) {
			m_rsa=new RSACryptoServiceProvider();
			Load(stream);
		}
	
		/// <summary>
		/// The named file is opened, parsed and closed before the constructor returns.
		/// </summary>
		public RSAHelper(string key_file_name) {
			m_rsa=new RSACryptoServiceProvider();
			Load(key_file_name);
		}

		/// <summary>
		/// Returns the live provider rather than a copy, so keys imported through it change what
		/// this helper signs and encrypts.
		/// </summary>
		public RSACryptoServiceProvider GetProvider() {
			return m_rsa;
		}

		public void Load(RSAParameters parameters) {
			m_rsa.ImportParameters(parameters);
		}
		/// <summary>
		/// The stream is not closed here; only the file-name overload below closes what it opened.
		/// </summary>
		public void Load(Stream stream) {
			RSAParameters parameters=RSAParametresFromXmlFile(stream);
			m_rsa.ImportParameters(parameters);	
		}
		/// <summary>
		/// The finally block closes the file even when parsing or import throws, so a bad key file
		/// does not stay locked.
		/// </summary>
		public void Load(string key_file_name) {
			Stream stream=File.OpenRead(key_file_name);
			try {
				Load(stream);
			} finally {
				stream.Close();
			}
		}
		/// <summary>
		/// FileMode.Create truncates an existing file, so saving over a key file replaces it
		/// completely.
		/// </summary>
		public void Save(string key_file_name,bool private_key) {
			Stream stream=File.Open(key_file_name,FileMode.Create);
			try {
				Save(stream,private_key);
			} finally {
				stream.Close();
			}
		}
		/// <summary>
		/// With private_key true, ExportParameters also returns D, DP, DQ, InverseQ, P and Q, and
		/// it throws if the provider holds only a public key.
		/// </summary>
		public void Save(Stream stream,bool private_key) {
			RSAParameters parameters=m_rsa.ExportParameters(private_key);
			RSAParametresToXmlFile(parameters,stream);
		}

		/// <summary>
		/// Same XML layout as Save, returned as a string without any XML declaration.
		/// </summary>
		public string GetXmlKey(bool private_key) {
			RSAParameters parameters=m_rsa.ExportParameters(private_key);
			return RSAParametresToXml(parameters);
		}		

		public void SetXmlKey(string xml_key) {
			RSAParameters parameters=RSAParametresFromXml(xml_key);
			Load(parameters);
		}

		public string GetSign(string buf) {
			return GetSign(buf,BinaryRepresentationType.Base64);
		}
		/// <summary>
		/// The text is turned into bytes with BinaryRepresentationType.None, hashed with MD5, and
		/// the hash is signed with the private key; only the signature is encoded with the caller's
		/// type, Base64 by default.
		/// </summary>
		public string GetSign(string buf,BinaryRepresentationType type) {
			byte[] src=StringHelper.StringToByteArray(buf,BinaryRepresentationType.None);
			HashAlgorithm alg=new MD5CryptoServiceProvider();
			byte[] hash=alg.ComputeHash(src);
			// The MD5 object identifier tells SignHash which hash the digest came from; VerifySign
			// must use the same hash and OID or verification fails.
			byte[] sign=m_rsa.SignHash(hash,CryptoConfig.MapNameToOID("MD5"));
			return StringHelper.ByteArrayToString(sign,type);
		}
		public bool VerifySign(string buf,string sign_str) {
			return VerifySign(buf,sign_str,BinaryRepresentationType.Base64);
		}
		/// <summary>
		/// Any exception, for example a signature string that does not decode under the given type
		/// or a missing key, is caught and reported as false, so callers cannot tell a bad format
		/// from a wrong signature.
		/// </summary>
		public bool VerifySign(string buf,string sign_str,BinaryRepresentationType type) {
			try {
				byte[] src=StringHelper.StringToByteArray(buf,BinaryRepresentationType.None);
				byte[] key=StringHelper.StringToByteArray(sign_str,type);
				HashAlgorithm alg=new MD5CryptoServiceProvider();
				byte[] hash=alg.ComputeHash(src);
				return m_rsa.VerifyHash(hash,CryptoConfig.MapNameToOID("MD5"),key);
			} catch {
				return false;
			}
		}
		public string Encrypt(string buf) {
			return Encrypt(buf,BinaryRepresentationType.Base64);
		}
		/// <summary>
		/// Only the ciphertext is encoded with type; the plaintext is always converted with
		/// BinaryRepresentationType.None, and Decrypt converts back the same way.
		/// </summary>
		public string Encrypt(string buf,BinaryRepresentationType type) {
			byte[] src=StringHelper.StringToByteArray(buf,BinaryRepresentationType.None);
			// Passing false selects PKCS#1 v1.5 padding, which limits input to the modulus length
			// minus 11 bytes: with a 2048-bit key, 256 - 11 = 245 bytes, and longer input throws.
			byte[] dst=m_rsa.Encrypt(src,false);
			if (dst==null) {
				return null;
			}
			return StringHelper.ByteArrayToString(dst,type);
		}
		public string Decrypt(string buf) {
			return Decrypt(buf,BinaryRepresentationType.Base64);
		}
		/// <summary>
		/// The mirror of Encrypt: the input is decoded with type, decrypted with the private key,
		/// and the plaintext bytes are turned back into a string with
		/// BinaryRepresentationType.None.
		/// </summary>
		public string Decrypt(string buf,BinaryRepresentationType type) {
			byte[] src=StringHelper.StringToByteArray(buf,type);
			byte[] dst=m_rsa.Decrypt(src,false);
			if (dst==null) {
				return null;
			}
			return StringHelper.ByteArrayToString(dst,BinaryRepresentationType.None);
		}

        /// <summary>
        /// A 2048-bit key is generated first and then replaced by the imported XML key.
        /// </summary>
        public static RSAHelper RSAHelperFromString(string xml_key)
        {			
			RSAHelper rsa_helper=new RSAHelper();
            rsa_helper.SetXmlKey(xml_key);
			return rsa_helper;			            
        }


		public static void RSAParametresToXmlFile(RSAParameters parametres,string file_name) {
			System.Xml.XmlDocument doc=RSAParametresToXmlDoc(parametres);
			doc.Save(file_name);
		}
		public static void RSAParametresToXmlFile(RSAParameters parametres,Stream stream) {
			System.Xml.XmlDocument doc=RSAParametresToXmlDoc(parametres);
			doc.Save(stream);
		}
		public static string RSAParametresToXml(RSAParameters parametres) {
			System.Xml.XmlDocument doc=RSAParametresToXmlDoc(parametres);
			return doc.OuterXml;
		}
		/// <summary>
		/// Builds an RSAKeyValue root and appends one Base64 child element per key field, in the
		/// order D, DP, DQ, Exponent, InverseQ, Modulus, P, Q.
		/// </summary>
		private static System.Xml.XmlDocument RSAParametresToXmlDoc(RSAParameters parametres) {
			const string xml_doc="<RSAKeyValue>"+
				"</RSAKeyValue>";
			System.Xml.XmlDocument doc=new System.Xml.XmlDocument();			
			doc.LoadXml(xml_doc);

			System.Xml.XmlNode root=doc.DocumentElement;
			System.Xml.XmlNode node=null;		

			string str=null;
			BinaryRepresentationType type=BinaryRepresentationType.Base64;

			// A field is written only when ByteArrayToString returns non-null; fields that convert
			// to null are left out, and the reader then leaves them null.
			str=StringHelper.ByteArrayToString(parametres.D,type);
			if (str!=null) {
				node=doc.CreateElement("D");
				node.InnerText=str;
				root.AppendChild(node);
			}

			str=StringHelper.ByteArrayToString(parametres.DP,type);
			if (str!=null) {
				node=doc.CreateElement("DP");
				node.InnerText=str;
				root.AppendChild(node);
			}

			str=StringHelper.ByteArrayToString(parametres.DQ,type);
			if (str!=null) {
				node=doc.CreateElement("DQ");
				node.InnerText=str;
				root.AppendChild(node);
			}

			str=StringHelper.ByteArrayToString(parametres.Exponent,type);
			if (str!=null) {
				node=doc.CreateElement("Exponent");
				node.InnerText=str;
				root.AppendChild(node);
			}

			str=StringHelper.ByteArrayToString(parametres.InverseQ,type);
			if (str!=null) {
				node=doc.CreateElement("InverseQ");
				node.InnerText=str;
				root.AppendChild(node);
			}

			str=StringHelper.ByteArrayToString(parametres.Modulus,type);
			if (str!=null) {
				node=doc.CreateElement("Modulus");
				node.InnerText=str;
				root.AppendChild(node);
			}		

			str=StringHelper.ByteArrayToString(parametres.P,type);
			if (str!=null) {
				node=doc.CreateElement("P");
				node.InnerText=str;
				root.AppendChild(node);
			}				

			str=StringHelper.ByteArrayToString(parametres.Q,type);
			if (str!=null) {
				node=doc.CreateElement("Q");
				node.InnerText=str;
				root.AppendChild(node);
			}		
			return doc;
		}
	
		/// <summary>
		/// XmlResolver is set to null in each reader so the document loader does not fetch external
		/// DTDs or entities.
		/// </summary>
		public static RSAParameters RSAParametresFromXmlFile(string file_name) {
			System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
			doc.XmlResolver=null;
			doc.Load(file_name);
			return RSAParametresFromXmlDoc(doc);	
		}


		public static RSAParameters RSAParametresFromXmlFile(Stream stream) {
			System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
			doc.XmlResolver=null;
			doc.Load(stream);
			return RSAParametresFromXmlDoc(doc);			
		}

		public static RSAParameters RSAParametresFromXml(string xml) {
			System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
			doc.XmlResolver=null;
			doc.LoadXml(xml);
			return RSAParametresFromXmlDoc(doc);
		}

		/// <summary>
		/// The root element's name is not checked, so any root with matching child elements is
		/// accepted; compare DESHelper.LoadKey, which rejects other roots.
		/// </summary>
		private static RSAParameters RSAParametresFromXmlDoc(System.Xml.XmlDocument doc) {
			System.Xml.XmlNode root=doc.DocumentElement;
			System.Xml.XmlNode node=null;
			// Every field starts null so that an element missing from the XML stays null;
			// ImportParameters later rejects a set that lacks the fields it needs.
			RSAParameters parameters=new RSAParameters();
			parameters.D=null;
			parameters.DP=null;
			parameters.DQ=null;
			parameters.Exponent=null;
			parameters.InverseQ=null;
			parameters.Modulus=null;
			parameters.P=null;
			parameters.Q=null;

			BinaryRepresentationType type=BinaryRepresentationType.Base64;

			// GetNode compares names without regard to case, so <d> also fills D; the whole name
			// is compared, so "D" never matches "DP".
			node=XmlHelper.GetNode(root,"D");
			if (node!=null) {
				parameters.D=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"DP");
			if (node!=null) {
				parameters.DP=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"DQ");
			if (node!=null) {
				parameters.DQ=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"Exponent");
			if (node!=null) {
				parameters.Exponent=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"InverseQ");
			if (node!=null) {
				parameters.InverseQ=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"Modulus");
			if (node!=null) {
				parameters.Modulus=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"P");
			if (node!=null) {
				parameters.P=StringHelper.StringToByteArray(node.InnerText,type);
			}
			node=XmlHelper.GetNode(root,"Q");
			if (node!=null) {
				parameters.Q=StringHelper.StringToByteArray(node.InnerText,type);
			}
			return parameters;
		}
	}
}
///////////////////////////////////////////////////////////////////////////////
/*
Xml Helper
*/
namespace UpdateSupport {
    using System;
    using System.Xml;
    using System.Collections;

    /// <summary>
    /// XmlHelper 的摘要说明。
    /// </summary>
    /// 
    public class XmlHelper {
        public XmlHelper() {

        }

        /// <summary>
        /// Walks path one segment at a time from root_node, taking at each level the first child
        /// whose name equals the segment, ignoring case. An empty or null path returns root_node
        /// itself, filtered by the attribute if one is given. The attribute test applies only at
        /// the last segment and needs an exact, case-sensitive value match. Example: for path "a/b"
        /// with attribute id="2", the first &lt;a&gt; is chosen and then the first &lt;b&gt; under
        /// it whose id is "2".
        /// </summary>
        public static XmlNode GetNode(XmlNode root_node, string path, string attr_name, string attr_val) {
            if (root_node == null) return null;

            if (path == null || path == "") {
                if (attr_name != null && attr_val != null) {
                    XmlAttribute attr = root_node.Attributes[attr_name];

                    if (attr != null && string.Compare(attr_val, attr.Value) == 0) {
                        return root_node;
                    }
                    else {
                        return null;
                    }
                }
                else {
                    return root_node;
                }
            }
            else {
                XmlNode node = root_node;

                // Both '/' and '\' act as separators, so "a\b" and "a/b" find the same node.
                string[] dirs = path.Split('/', '\\');
                int last_index = dirs.GetLength(0) - 1;
                int index = 0;

                foreach (string dir in dirs) {
                    XmlNodeList children = node.ChildNodes;

                    bool has_node = false;

                    foreach (XmlNode child in children) {
                        if (string.Compare(dir, child.Name, true) == 0) {
                            // Earlier segments take the first name match with no backtracking; if
                            // the first <a> has no matching <b>, a later <a> is not tried.
                            if (index == last_index && attr_name != null && attr_val != null) {
                                XmlAttribute attr = child.Attributes[attr_name];

                                if (attr != null && string.Compare(attr_val, attr.Value) == 0) {
                                    node = child;
                                }
                                else {
                                    // Skips a same-named child whose attribute is missing or
                                    // different and keeps scanning its siblings.
                                    continue;
                                }
                            }
                            else {
                                node = child;
                            }

                            has_node = true;
                            break;
                        }
                    }

                    // Any segment with no matching child ends the search with null rather than
                    // returning a partial match.
                    if (!has_node) {
                        return null;
                    }

                    index++;
                }
                return node;
            }
        }



        public static XmlNode GetNode(XmlNode root_node, string path) {
            return GetNode(root_node, path, null, null);
        }

        public static XmlNodeList GetChildNodes(XmlNode root_node, string path) {
            XmlNode node = GetNode(root_node, path);
            if (node != null) {
                return node.ChildNodes;
            }
            return null;
        }

        /// <summary>
        /// Follows the same first-match walk as GetNode for every segment except the last, where
        /// all matching children are collected instead of only the first. The result is null rather
        /// than an empty array when nothing matches, including when the name matches but no child
        /// passes the attribute filter.
        /// </summary>
        public static XmlNode[] GetNodes(XmlNode root_node, string path, string attr_name, string attr_val) {
            if (root_node == null) return null;

            if (path == null || path == "") {
                if (attr_name != null && attr_val != null) {
                    XmlAttribute attr = root_node.Attributes[attr_name];

                    if (attr != null && string.Compare(attr_val, attr.Value) == 0) {
                        return new XmlNode[]{root_node};
                    }
                    else {
                        return null;
                    }
                }
                else {

                    return new XmlNode[] { root_node };
                }
            }
            else {
                ArrayList nodes = new ArrayList();

                XmlNode node = root_node;

                string[] dirs = path.Split('/', '\\');
                int last_index = dirs.GetLength(0) - 1;
                int index = 0;

                foreach (string dir in dirs) {
                    XmlNodeList children = node.ChildNodes;

                    bool has_node=false;

                    foreach (XmlNode child in children) {
                        if (string.Compare(dir, child.Name, true) == 0) {
                            // has_node is set before the attribute test, so the walk does not
                            // return early here even if the filter rejects every child; the empty
                            // list is turned into null at the end.
                            if (index == last_index) {

                                has_node = true;
                                if (attr_name != null && attr_val != null)
                                {
                                    XmlAttribute attr = child.Attributes[attr_name];

                                    if (attr != null && string.Compare(attr_val, attr.Value) == 0)
                                    {
                                        nodes.Add(child);                                        
                                    }
                                    else
                                    {                                        
                                        // Rejected children are skipped, but the loop keeps
                                        // collecting later siblings instead of stopping.
                                        continue;
                                    }
                                }
                                else
                                {
                                    nodes.Add(child);                                    
                                }                                
                            }
                            else {                                
                                // Only non-final segments descend, and they break on the first
                                // match, just like GetNode.
                                node = child;
                                has_node = true;
                                break;
                            }
                        }
                    }


                    if (!has_node) {                        
                        return null;
                    }

                    index++;
                }
                
                // Null, not an empty array, signals no match, so callers must check for null
                // before iterating.
                if (nodes.Count > 0) {                    
                    return (XmlNode[])nodes.ToArray(typeof(XmlNode));
                }
            }
            return null;

        }

        public static XmlNode[] GetNodes(XmlNode root_node, string path) {
            return GetNodes(root_node, path, null, null);
        }

        /// <summary>
        /// The attr_name and attr_val filter only chooses which node is found; requested_attr_name
        /// is the attribute that is then read, and a missing node or attribute gives null.
        /// </summary>
        public static string GetAttribute(XmlNode root_node, string path, string requested_attr_name, string attr_name, string attr_val) {
            if (requested_attr_name == null) return null;
            XmlNode node = GetNode(root_node, path, attr_name, attr_val);
            if (node == null) return null;

            XmlAttribute attr = node.Attributes[requested_attr_name];
            return (attr != null) ? attr.Value : null;
        }

        public static string GetAttribute(XmlNode root_node, string path, string requested_attr_name) {
            return GetAttribute(root_node, path, requested_attr_name, null, null);
        }

        /// <summary>
        /// node is used without a null check, and a node that has no attribute collection, such as
        /// a text node, makes the indexer call fail.
        /// </summary>
        public static string GetNodeAttribute(XmlNode node, string attr_name) {
            XmlAttribute attr = node.Attributes[attr_name];
            return (attr != null) ? attr.Value : null;
        }
    }
}

///////////////////////////////////////////////////////////////////////////////
namespace UpdateSupport {
    using System;
    using System.IO;
    using System.Xml;
    using System.Text;
    using System.Collections;

    /// <summary>
    /// Writes an XML document to a stream element by element; every AddNode raises the open-element
    /// count and every EndNode lowers it, so Final can close whatever is still open.
    /// </summary>
    public class XmlWriterHelper {
        XmlTextWriter m_xml;
        /// <summary>
        /// The number of elements opened but not yet ended; EndNode called more times than AddNode
        /// would make it negative.
        /// </summary>
        int m_nLevel;

        /// <summary>
        /// The XML declaration is written right away with UTF-16 (Encoding.Unicode), so every later
        /// call adds to a document already begun.
        /// </summary>
        public XmlWriterHelper(Stream stream) {
            m_xml = new XmlTextWriter(stream,Encoding.Unicode);
            m_xml.WriteStartDocument();
        }


        public void AddNode(string name) {
            m_xml.WriteStartElement(name);
            m_nLevel++;
        }

        public void EndNode() {
            m_xml.WriteEndElement();
            m_nLevel--;
        }

        /// <summary>
        /// Has to follow AddNode, before any content is written for that element, because
        /// attributes belong to the element that was opened last.
        /// </summary>
        public void AddAttribute(string attr_name, string attr_val) {
            m_xml.WriteAttributeString(attr_name, attr_val);
        }

        /// <summary>
        /// WriteRaw passes the text through without escaping, so the string must already be
        /// well-formed XML; characters like '&lt;' or '&amp;' are not encoded.
        /// </summary>
        public void Write(string str) {
            m_xml.WriteRaw(str);
        }

        /// <summary>
        /// Finish the writer
        /// </summary>
        public void Final() {
            // Closes open elements in reverse order of opening until the count reaches zero, then
            // flushes; the writer and the stream stay open for the caller.
            if (m_xml == null) return;

            while (m_nLevel > 0) {
                EndNode();
            }

            m_xml.Flush();
        }
    }
}

namespace UpdateSupport {
    using System;

    /// <summary>
    /// DateTimeHelper 的摘要说明。
    /// </summary>
    /// 
    public class DateTimeHelper {
        public DateTimeHelper() {

        }


        /// <summary>
        /// time_t -> FileTime
        /// </summary>
        public static long TimeTToLong(UInt32 t) {
            // Scales seconds to 100-nanosecond ticks and adds the offset between the Unix and
            // FILETIME epochs; t is widened to long before multiplying, so the largest UInt32 does
            // not overflow. Example: t = 1 gives 10000000 + 116444736000000000 =
            // 116444736010000000.
            return t * 10000000L + 116444736000000000L;
        }

        /// <summary>
        /// FileTime -> time_t
        /// </summary>
        public static UInt32 LongToTimeT(Int64 l) {
            // Integer division drops sub-second ticks: 116444736015000000 minus the offset is
            // 15000000 ticks, and dividing by 10000000 gives 1 second.
            return (UInt32)((l - 116444736000000000L) / 10000000L);
        }

        /// <summary>
        /// FromFileTime reads the ticks as UTC and returns local time; DateTimeToTimeT below
        /// converts local time back to UTC ticks through ToFileTime, so the two calls undo each
        /// other down to whole seconds.
        /// </summary>
        public static System.DateTime TimeTToDateTime(UInt32 t) {
            return System.DateTime.FromFileTime(TimeTToLong(t));
        }

        public static UInt32 DateTimeToTimeT(System.DateTime t) {
            return LongToTimeT(t.ToFileTime());
        }
    }
}
///////////////////////////////////////////////////////////////////////////////
namespace UpdateSupport {
    using System;
    using System.Xml.Serialization;
    using System.IO;
    using System.IO.Compression;
    using System.Security.Cryptography;
    using System.Xml;
    /// <summary>
    /// Summary description for DESHelper.
    /// </summary>
    /// 

    public class DESHelper {
        /// <summary>
        /// Saves without the IV by default, while LoadKey(file_name) by default tries to read one,
        /// so a file saved this way gives the loader no IV element.
        /// </summary>
        public static void SaveKey(DES des, string file_name) {
            SaveKey(des, file_name, false);
        }
        public static void SaveKey(DES des, string file_name, bool save_IV) {
            System.Xml.XmlDocument doc = KeyToXmlDocument(des, save_IV);
            doc.Save(file_name);
        }
        /// <summary>
        /// Uses a DESKeyValue root with Base64 Key and optional IV children, written only when the
        /// conversion returns non-null, in the same layout as the RSA key XML.
        /// </summary>
        public static XmlDocument KeyToXmlDocument(DES des, bool save_IV) {
            const string xml_doc = "<DESKeyValue>"
                + "</DESKeyValue>";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml_doc);

            System.Xml.XmlNode root = doc.DocumentElement;
            System.Xml.XmlNode node = null;

            string str = null;
            BinaryRepresentationType type = BinaryRepresentationType.Base64;

            str = StringHelper.ByteArrayToString(des.Key, type);
            if (str != null) {
                node = doc.CreateElement("Key");
                node.InnerText = str;
                root.AppendChild(node);
            }

            if (save_IV) {
                str = StringHelper.ByteArrayToString(des.IV, type);
                if (str != null) {
                    node = doc.CreateElement("IV");
                    node.InnerText = str;
                    root.AppendChild(node);
                }
            }

            return doc;
        }

        public static DES LoadKey(string file_name) {
            return LoadKey(file_name, true);
        }
        /// <summary>
        /// With load_IV false any IV element in the file is ignored.
        /// </summary>
        public static DES LoadKey(string file_name, bool load_IV) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_name);
            return LoadKey(doc, load_IV);
        }

        public static DES LoadXmlKey(string xml) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return LoadKey(doc);
        }

        public static DES LoadKey(XmlDocument doc) {
            return LoadKey(doc, true);
        }
        public static DES LoadKey(XmlDocument doc, bool load_IV) {
            System.Xml.XmlNode root = doc.DocumentElement;

            // A missing root or a root other than DESKeyValue (compared without regard to case)
            // gives null instead of an exception, so callers must check the result.
            if (root == null || root.Name == null || string.Compare(root.Name, "DESKeyValue", true) != 0) {
                return null;
            }

            System.Xml.XmlNode node = null;
            BinaryRepresentationType type = BinaryRepresentationType.Base64;

            // A new DESCryptoServiceProvider has its own generated key and IV, so an element
            // missing from the XML leaves that generated value in place rather than an empty one.
            DES des = new DESCryptoServiceProvider();

            node = XmlHelper.GetNode(root, "Key");
            if (node != null) {
                // Setting Key throws a CryptographicException if the decoded bytes are not 8 bytes
                // long or form a known weak DES key.
                des.Key = StringHelper.StringToByteArray(node.InnerText, type);
            }

            if (load_IV) {
                node = XmlHelper.GetNode(root, "IV");
                if (node != null) {
                    des.IV = StringHelper.StringToByteArray(node.InnerText, type);
                }
            }
            return des;
        }
    }
}
