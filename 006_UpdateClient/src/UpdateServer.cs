using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace UpdateClient.UpdateServer
{
	/// <summary>
	/// Client proxy of the update web service (SOAP document/literal).
	/// The service address is set through Url (Client takes it from CheckUpdate.asp).
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "UpdateServiceSoap", Namespace = "http://tempuri.org/")]
	public class UpdateService : SoapHttpClientProtocol
	{
		public UpdateService()
		{
		}

		/// <summary>
		/// Starts a session, returns the salt of the login password
		/// </summary>
		[SoapDocumentMethod("http://tempuri.org/Hello")]
		public string Hello()
		{
			object[] results = this.Invoke("Hello", new object[0]);
			return (string)results[0];
		}

		[SoapDocumentMethod("http://tempuri.org/Login")]
		public void Login(string project, uint userID, string publicKey, string password)
		{
			this.Invoke("Login", new object[] { project, userID, publicKey, password });
		}

		/// <summary>
		/// Returns the signed activation key for the binding
		/// </summary>
		[SoapDocumentMethod("http://tempuri.org/Activate")]
		public string Activate(string binding, out int activationID)
		{
			object[] results = this.Invoke("Activate", new object[] { binding });
			activationID = (int)results[1];
			return (string)results[0];
		}

		[SoapDocumentMethod("http://tempuri.org/GetUpdateList")]
		public string GetUpdateList(string build, int activationID, string language)
		{
			object[] results = this.Invoke("GetUpdateList", new object[] { build, activationID, language });
			return (string)results[0];
		}

		[SoapDocumentMethod("http://tempuri.org/IsUpdatesAvailable")]
		public bool IsUpdatesAvailable(string project, string buildNumber)
		{
			object[] results = this.Invoke("IsUpdatesAvailable", new object[] { project, buildNumber });
			return (bool)results[0];
		}

		/// <summary>
		/// Ends the session
		/// </summary>
		[SoapDocumentMethod("http://tempuri.org/Close")]
		public void Close()
		{
			this.Invoke("Close", new object[0]);
		}
	}
}
