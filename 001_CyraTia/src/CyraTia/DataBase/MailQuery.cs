/*
 * MailQuery runs as a query object that sends mail over SMTP. SendMail packs an operation code and
 * the recipient, subject and body into an object array and passes it to Run. RunLocal unpacks that
 * array and starts the send on a background delegate. It returns true without waiting for the
 * send, and it returns null for a null argument or any other operation. _SendMail reads the
 * server, port, sender and credentials from Configuration.
 */
using System;
using Torbetra;
using System.Net.Mail;
using System.Runtime.Serialization;

namespace CyraTia.DataBase
{
	/// <summary>
	/// 邮件查询
	/// </summary>
	[Serializable]
	public class MailQuery : BaseQuery
	{
		public MailQuery() { }

		public MailQuery(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public MailQuery(Type objectType)
		{
			ObjectType = objectType;
		}

		/// <summary>
		/// 在本机运行查询
		/// </summary>
		public override object RunLocal(object _obj)
		{
			if (_obj == null)
			{
				return null;
			}

			// Array layout: element 0 is the OperatorMethod, then recipient, subject and message
			// body.
			object[] obj = (object[])_obj;

			OperatorMethod om = (OperatorMethod)obj[0];
			if (om == OperatorMethod.SendMail)
			{
				VoidDelegate block = delegate()
				{
					string mail_to = (string)obj[1];
					string subject = (string)obj[2];
					string message = (string)obj[3];
					bool re = _SendMail(mail_to, subject, message);
				};
				// BeginInvoke runs the send asynchronously and is never ended, so a send failure
				// or the result of _SendMail does not reach the caller.
				block.BeginInvoke(null, null);
				return true;
			}


			return null;
		}

		public bool SendMail(string mail_to, string subject, string message)
		{
			return (bool)Run(new object[] { OperatorMethod.SendMail, mail_to, subject, message });
		}

		public static bool SendNewMail(string mail_to, string subject, string message)
		{
			MailQuery query = new MailQuery();
			return query.SendMail(mail_to, subject, message);
		}

		bool _SendMail(string mail_to, string subject, string message)
		{
			string smtp_server = Configuration.MailServer;
			int smtp_port = Configuration.MailPort;
			string from = Configuration.MailFrom;
			string user = Configuration.MailUser;
			string password = Configuration.MailPassword;

			MailMessage mail = new MailMessage(from, mail_to, subject, message);
			SmtpClient client = new SmtpClient(smtp_server, smtp_port);
			// An empty configured user name means the process's default credentials are used
			// instead of a user name and password.
			if (string.IsNullOrEmpty(user))
			{
				client.UseDefaultCredentials = true;
			}
			else
			{
				client.Credentials = new System.Net.NetworkCredential(user, password);
			}
			client.Send(mail);
			return true;
		}

		public delegate void VoidDelegate();
		enum OperatorMethod
		{
			SendMail,
		}
	}
}
