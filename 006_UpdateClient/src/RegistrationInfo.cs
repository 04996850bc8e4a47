/*
 * Holds a license key, activation key and activation ID and stores them in a small XML file
 * encrypted with a symmetric key that DESHelper loads under a fixed name. Save writes one child
 * element under RegistrationInfo for each value that is set. Load decrypts the same file and
 * assigns only the fields whose elements exist and are non-empty, so values absent from the file
 * keep what they held before.
 */
using System;
using System.IO;
using System.Xml;

using System.Security.Cryptography;

using UpdateSupport;

namespace UpdateClient
{
	public class RegistrationInfo
	{
		private string file_name=@"C:\client.xml";
		private string key_name=@"UpdateClient.RegistrationInfo";

		private LicenseKey license=null;
		private ActivationKey activation=null;
		private int activation_id=0;

		public RegistrationInfo()
		{
		}

		public LicenseKey License
		{
			get
			{
				return license;
			}
			set
			{
				license=value;
			}
		}

		public int ActivationID
		{
			get
			{
				return activation_id;
			}
			set
			{
				activation_id=value;
			}
		}

		public ActivationKey Activation
		{
			get
			{
				return activation;
			}
			set
			{
				activation=value;
			}
		}

		public void Load()
		{
			XmlDocument doc=new XmlDocument();
			
			// A missing file, a key that does not match or malformed XML throws out of Load, since
			// nothing here is caught.
			FileStream f1=new FileStream(file_name, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			SymmetricAlgorithm sa=DESHelper.LoadXmlKey(key_name);
			CryptoStream cs=new CryptoStream(f1, sa.CreateDecryptor(), CryptoStreamMode.Read);

			doc.Load(cs);
			f1.Close();

			String s=null;
			XmlNode node=XmlHelper.GetNode(doc, "/RegistrationInfo/License");
			if(node!=null)
			{
				s=node.InnerText;
				if(s!=null && s!="")
				{
					this.license=LicenseKey.LoadFromString(s);
				}
			}


			node=XmlHelper.GetNode(doc, "/RegistrationInfo/ActivationKey");
			if(node!=null)
			{
				s=node.InnerText;
				if(s!=null && s!="")
				{
					this.activation=ActivationKey.LoadFromString(s);
				}
			}


			node=XmlHelper.GetNode(doc, "/RegistrationInfo/ActivationID");
			if(node!=null)
			{
				s=node.InnerText;
				if(s!=null && s!="")
				{
					// Int32.Parse throws FormatException on non-numeric text, after license and
					// activation key have already been assigned.
					this.activation_id=Int32.Parse(s);
				}
			}

		}
		
		public void Save()
		{
			XmlDocument doc=null;

			doc=new XmlDocument();
			// Save always starts from an empty root, so the file is replaced rather than merged
			// with its old contents.
			doc.LoadXml(@"<RegistrationInfo />");

			XmlNode root=XmlHelper.GetNode(doc, "/RegistrationInfo");

			XmlNode node;
			XmlNode node_data;

			if(license!=null)
			{
				node=doc.CreateElement("License");
				node_data=doc.CreateTextNode(license.ToString());
				node.AppendChild(node_data);

				root.AppendChild(node);
			}

			if(activation!=null)
			{
				node=doc.CreateElement("ActivationKey");
				node_data=doc.CreateTextNode(activation.ToString());
				node.AppendChild(node_data);

				root.AppendChild(node);
			}

			// An ID of 0 counts as unset and is not written, so a later Load leaves activation_id
			// at its existing value, 0 for a new instance.
			if(activation_id!=0)
			{
				node=doc.CreateElement("ActivationID");
				node_data=doc.CreateTextNode(activation_id.ToString());
				node.AppendChild(node_data);

				root.AppendChild(node);
			}


			
   
			// FileMode.Create empties an existing file, so its previous contents are lost even if
			// writing then fails.
			FileStream f1=new FileStream(file_name, System.IO.FileMode.Create);
			SymmetricAlgorithm sa=DESHelper.LoadXmlKey(key_name);
			CryptoStream cs=new CryptoStream(f1, sa.CreateEncryptor(), CryptoStreamMode.Write);

			doc.Save(cs);
			// FlushFinalBlock writes the last padded block; without it the file ends short and
			// Load cannot decrypt it.
			cs.FlushFinalBlock();

			f1.Close();
			
		}
	}
}
