/*
 * Drives a session with the update web service. SetProxy optionally sets a proxy. Connect then
 * finds the service URL over plain HTTP, fetches a salt with Hello and logs in with the license,
 * and Activate, GetUpdateList, IsUpdateAvailable and Download act inside that session. The service
 * object is created on first use with its own CookieContainer, which Download both sends and
 * refills, so file downloads and SOAP calls share one set of cookies. License, activation key,
 * activation ID and build come from the constructor or Init and must be set before Connect and the
 * update queries read them.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;

using UpdateSupport;

namespace UpdateClient
{
	/// <summary>
	/// Client for update client
	/// </summary>
	public class Client
	{
		/// <summary>
		/// Backing field for the service property; it stays null until that property is first read.
		/// </summary>
		private UpdateServer.UpdateService update_service;
		/// <summary>
		/// Creates the service on first read and gives it a fresh CookieContainer, so every call
		/// made through this Client reuses one instance and its cookies.
		/// </summary>
		private UpdateServer.UpdateService service
		{
			get
			{
				if(update_service==null)
				{
					update_service=new UpdateServer.UpdateService();
					update_service.CookieContainer=new CookieContainer();
				}

				return update_service;
			}
		}

		public ActivationKey ActivateKey
		{
			get
			{
				return activation_key;
			}
		}

		public int ActivationID
		{
			get
			{
				return activation_id;
			}
		}

		private LicenseKey license=null;
		private ActivationKey activation_key=null;
		private int activation_id=0;
		private BuildNumber build=null;
		/// <summary>
		/// Salt returned by Hello; Connect passes it to license.GetPassword, so the login password
		/// is derived anew for each connection.
		/// </summary>
		private string client_salt=null;
		private WebProxy proxy=null;

		/// <summary>
		/// Public copy of the latest Hello salt, set even when Connect then returns false because
		/// no license is loaded.
		/// </summary>
		public string HelloSalt=null;

		public Client()
		{
		
		}
	
		/// <summary>
		/// Same as calling the empty constructor followed by Init with these values.
		/// </summary>
		public Client(LicenseKey in_license, ActivationKey in_activation_key, int in_activation_id, BuildNumber in_build)
		{
			Init(in_license, in_activation_key, in_activation_id, in_build);
		}

		/// <summary>
		/// Initializse client
		/// </summary>
		public void Init(LicenseKey in_license, ActivationKey in_activation_key, int in_activation_id, BuildNumber in_build)
		{
			this.license=in_license;
			this.activation_key=in_activation_key;
			this.activation_id=in_activation_id;
			this.build=in_build;
		}

		/// <summary>
		/// Set proxy settings for web
		/// </summary>
		public void SetProxy(String address, ushort port, String login, String password)
		{
			this.proxy=new WebProxy();
			this.proxy.Address=new Uri(@"http://"+address+@":"+port,true);

			NetworkCredential credential=new NetworkCredential(login, password, null);

			// The credential is registered for the proxy URI and the Basic scheme only, so
			// Authorization hands it out only when asked for exactly that pair.
			Client.Authorization au=new Authorization();
			au.Add(proxy.Address, @"Basic", credential);

			this.proxy.Credentials=au;

			// Applied to the service at once; GetServiceUrl and Download also put the stored proxy
			// on their own raw HTTP requests.
			service.Proxy=this.proxy;
		}

		/// <summary>
		/// Connect to update service
		/// </summary>
		/// <returns></returns>
		public bool Connect()
		{
			// Any exception from the URL lookup, Hello or Login is printed to the console and
			// turned into false, so callers see only success or failure.
			try
			{

				//proxy settings
				if(this.proxy!=null)
				{
					service.Proxy=this.proxy;
				}

				// The SOAP endpoint is the trimmed body of the check page, fetched each time;
				// GetServiceUrl returns an empty string if that fetch fails.
				service.Url=GetServiceUrl();
				client_salt=service.Hello();
				HelloSalt=client_salt;

				// Without a license Connect stops after Hello and returns false, leaving only the
				// salt recorded.
				if(license==null) return false;

				// The password is computed from the salt just received, so Hello must come before
				// Login on the same connection.
				service.Login(license.Project, license.UserID, license.PublicKey, license.GetPassword(client_salt));

			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Activate product
		/// </summary>
		/// <param name="binding"></param>
		/// <returns></returns>
		public bool Activate(String binding)
		{
			String key=null;
			// The ID is reset, then filled through the service's out parameter; exceptions from
			// the service or from parsing the key propagate, and true is returned whenever the
			// method completes.
			this.activation_id=0;

			key=service.Activate(binding, out this.activation_id);

			this.activation_key=ActivationKey.LoadFromString(key);

			return true;
		}


		public void Close()
		{
			service.Close();
		}

		/// <summary>
		/// Get Update List
		/// </summary>
		/// <returns></returns>
		public string GetUpdateList(string language)
		{
			try
			{
				// Sends the build's string form and the stored activation ID; any exception,
				// including a null build, is printed and turned into null, so null means failure
				// rather than an empty list.
				return service.GetUpdateList(this.build.ToString(), this.activation_id, language);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
			}
			return null;
		}

		/// <summary>
		/// Appends the resource to file_name, sending start_pos as a range query parameter
		/// (start_pos 1024 gives file_url?range=1024) rather than an HTTP Range header, and returns
		/// the number of bytes written. resource_size is the response Content-Length, which is -1
		/// when that header is absent.
		/// </summary>
		public int Download(string file_url, string file_name, uint start_pos, out long resource_size)
		{
			HttpWebResponse web_response=null;
			Stream response_stream=null;
			FileStream file=null;

			resource_size=-1;

			HttpWebRequest web_request = 
				(HttpWebRequest)WebRequest.Create(file_url+"?range="+start_pos.ToString());

			if(this.proxy!=null) web_request.Proxy=this.proxy;

			// Sharing the service's cookie container sends the session cookies along with the
			// download request.
			web_request.CookieContainer=service.CookieContainer;

			try
			{
				web_response = (HttpWebResponse)web_request.GetResponse();
				resource_size=web_response.ContentLength;

				response_stream=web_response.GetResponseStream();
				// FileMode.Append creates the file if it is absent and otherwise writes after its
				// existing bytes, which fits a download resumed from start_pos.
				file=new FileStream(file_name, FileMode.Append, FileAccess.Write);

				// Cookies set by the download response are merged back, so later SOAP calls send
				// them too.
				service.CookieContainer.Add(web_response.ResponseUri, web_response.Cookies);

				return copyStreamData(response_stream, file);
			}
			finally
			{
				// Cleanup runs in finally, so exceptions still reach the caller while all three
				// handles are released.
				if(web_response!=null) web_response.Close();
				if(response_stream!=null) response_stream.Close();
				if(file!=null) file.Close();
			}
		}

		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0 and returns the total count; an empty
		/// source writes nothing and returns 0.
		/// </summary>
		private int copyStreamData(Stream from, Stream to)
		{
			int buffer_length=4096, size;
			byte[] buffer=new byte[buffer_length];
			int count=0;

			while((size=from.Read(buffer, 0, buffer_length))>0)
			{
				to.Write(buffer, 0, size);
				count+=size;
			}

			return count;
		}

		/// <summary>
		/// Check if update available
		/// </summary>
		/// <returns></returns>
		public bool IsUpdateAvailable()
		{
			// Needs both license and build, and has no exception handling, so service errors reach
			// the caller.
			return service.IsUpdatesAvailable(license.Project, this.build.ToString());
			
		}

		/// <summary>
		/// Asks the check page for the service URL, putting the project and build number in the
		/// query string, and returns the body; any exception is swallowed and leaves the result as
		/// an empty string.
		/// </summary>
		private string GetServiceUrl()
		{
			HttpWebResponse web_response=null;
			Stream response_stream=null;
			string result="";
			
			try
			{
				string url="";

				if(license!=null)
				{
					url="http://localhost/UpdateHost/CheckUpdate.asp?project="+license.Project+"&build_number="+build.ToString();
				}

				HttpWebRequest web_request=(HttpWebRequest)WebRequest.Create(url);
				if(this.proxy!=null) web_request.Proxy=this.proxy;

				web_response = (HttpWebResponse)web_request.GetResponse();
				response_stream=web_response.GetResponseStream();
				// Trim strips surrounding whitespace such as a trailing newline, so the body can
				// be assigned to service.Url directly.
				result=new StreamReader(response_stream).ReadToEnd().Trim();
			}
			catch(Exception)
			{
			}
			finally
			{
				if(web_response!=null)
				{
					web_response.Close();
				}

				if(response_stream!=null)
				{
					response_stream.Close();
				}
			}

			return result;
		}

		/// <summary>
		/// Credential table keyed by URI plus authentication scheme; GetCredential returns the
		/// first entry whose URI and scheme both compare equal, or null.
		/// </summary>
		private class Authorization:ICredentials
		{
			ArrayList myList;

			public Authorization()
			{
				myList = new ArrayList();
			}

			public void Add(Uri uriObj, String authenticationType, NetworkCredential credential)
			{
				myList.Add(new Authorization_(uriObj, authenticationType, credential));
			}

			public void Remove(Uri uriObj, String authenticationType)
			{
				for( int i=0; i<myList.Count; i++)
				{
					Authorization_ anObj=(Authorization_) myList[i];
					if(uriObj.Equals(anObj.uriObj) && authenticationType.Equals(anObj.authenticationType))
					{
						myList.RemoveAt(i);
					}
				}
			}

			#region ICredentials Members

			public NetworkCredential GetCredential(Uri uriObj, string authenticationType)
			{
				// Prints the requested URI, the scheme and each stored URI to the console while
				// searching.
				Console.WriteLine(uriObj.AbsoluteUri);
				Console.WriteLine(authenticationType);

				for( int i=0; i<myList.Count; i++)
				{
					Authorization_ anObj=(Authorization_) myList[i];
					Console.WriteLine(anObj.uriObj.ToString());

					if(uriObj.Equals(anObj.uriObj) && authenticationType.Equals(anObj.authenticationType))
					{
						return anObj.networkCredentialObj;
					}
				}
				return null;
			}

			#endregion

			/// <summary>
			/// Holds one table entry: the URI, the scheme and the credential returned for that
			/// pair.
			/// </summary>
			private class Authorization_
			{
				public Uri uriObj;
				public String authenticationType;
				public NetworkCredential networkCredentialObj;

				public Authorization_(Uri uriObj, String authenticationType, NetworkCredential networkCredentialObj)
				{
					this.uriObj = uriObj;
					this.authenticationType = authenticationType;
					this.networkCredentialObj = networkCredentialObj;
				} 
			}
		}


	}

}
