/*
 * Wraps an UpdateServer.UpdateService SOAP proxy behind a fixed set of methods. Each method finds
 * the service method by name through reflection and invokes it with its arguments boxed in an
 * object array. CookieContainer, Proxy and Url pass straight through to the single proxy made in
 * the constructor, so setting them changes state for every later call. SetProxy attaches Basic
 * credentials for the proxy's own address, in the same way as Client.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Collections;

using System.Reflection;
using System.CodeDom;


namespace UpdateClient
{
	/// <summary>
	/// This code provide required interface for client requests
	/// using Web.Services
	/// </summary>
	internal class MsWebServiceClient
	{
		/// <summary>
		/// The single SOAP proxy, assigned once in the constructor and never replaced.
		/// </summary>
		private System.Web.Services.Protocols.SoapHttpClientProtocol web_service;
		public CookieContainer CookieContainer
		{
			get
			{
				return this.service.CookieContainer; 
			}
			set
			{
				this.service.CookieContainer=value;
			}
		}

		public IWebProxy Proxy
		{
			get
			{
				return this.service.Proxy;
			}
			set
			{
				this.service.Proxy=value;
			}
		}

		public string Url
		{
			get
			{
				return this.service.Url;
			}
			set
			{
				this.service.Url=value;
			}
		}

		/// <summary>
		/// Read-only view of web_service, typed as the base protocol class, so the wrappers reach
		/// service methods only through reflection.
		/// </summary>
		private System.Web.Services.Protocols.SoapHttpClientProtocol service
		{
			get
			{
				return web_service;
			}
		}

		
		#region Dynamic code
		private object dynamic_assembly()
		{
			string[] Assemblies={"mscorlib.dll", "System.dll", "system.web.services.dll", "UpdateClient.exe"};

			String UpdateServerVB=Code;

			Microsoft.CSharp.CSharpCodeProvider k=new Microsoft.CSharp.CSharpCodeProvider ();

			System.CodeDom.Compiler.ICodeCompiler Compiler =k.CreateCompiler();
			System.CodeDom.Compiler.CompilerParameters Params=new System.CodeDom.Compiler.CompilerParameters(Assemblies );

			Params.GenerateInMemory = true;
			Params.GenerateExecutable = false;
			Params.IncludeDebugInformation = false;

			System.CodeDom.Compiler.CompilerResults Results = Compiler.CompileAssemblyFromSource(Params, UpdateServerVB);

			// Retrieve an obj ref

			Assembly ass=Results.CompiledAssembly;
			Type[] types=ass.GetTypes();

			foreach(Type cls in types)
			{
				object obj = ass.CreateInstance(cls.FullName);
				return obj;		
			}

			return null;
		}

		String Code="";

		#endregion


		public MsWebServiceClient()
		{
			web_service=new UpdateServer.UpdateService();
		}

		#region Interfaces


		/// <summary>
		/// GetMethod returns null when no public method is named Hello, and mi.Invoke then throws
		/// NullReferenceException; a result that is not a string comes back as null through as.
		/// </summary>
		public String Hello()
		{
			MethodInfo mi=service.GetType().GetMethod("Hello");
			object o=mi.Invoke(service, null);

			return o as String;
		}


		public bool IsUpdatesAvailable(string project, string build_number)
		{
			MethodInfo mi=service.GetType().GetMethod("IsUpdatesAvailable");

			// The result is unboxed with a cast, so a null or non-bool return throws instead of
			// yielding false.
			object rc=mi.Invoke(service, new object[]{project, build_number});
			return (bool)rc;
		}


		public void Close()
		{
			MethodInfo mi=service.GetType().GetMethod("Close");
			// Calls the Close found by name, with no arguments.
			mi.Invoke(service, null);
		}


		public string Get()
		{
			MethodInfo mi=service.GetType().GetMethod("Get");

			object o=mi.Invoke(service, null);

			return o as string;
		}

		/// <summary>
		/// id is boxed as uint, so Invoke throws ArgumentException unless the service's Login takes
		/// a uint in that position.
		/// </summary>
		public void Login(string project, uint id, string public_key, string password)
		{
			MethodInfo mi=service.GetType().GetMethod("Login");
			mi.Invoke(service, new object[]{project, id, public_key, password});
		}

		public string Activate(string binding, out int activation_id)
		{

			// The cast treats the result as an object array holding the key string at index 0 and
			// a boxed int ID at index 1; any other shape throws InvalidCastException or
			// IndexOutOfRangeException.
			MethodInfo mi=service.GetType().GetMethod("Activate");
			object[] rc=(object[])mi.Invoke(service, new object[]{binding});

			activation_id=(int)rc[1];

			return rc[0] as String;
		}


		public string GetUpdateList(string build, int activation_id, string language)
		{
			// Argument order must match the service method: build string, activation ID, language.
			MethodInfo mi=service.GetType().GetMethod("GetUpdateList");
			object rc=mi.Invoke(service, new object[]{build, activation_id, language});

			return rc as string;
		}

		#endregion

		public void SetProxy(String address, ushort port, string login, string password)
		{
			WebProxy web_proxy=new WebProxy();
			web_proxy.Address=new Uri(@"http://"+address+@":"+port,true);

			NetworkCredential credential=new NetworkCredential(login, password, null);

			Authorization au=new Authorization();
			au.Add(web_proxy.Address, @"Basic", credential);

			web_proxy.Credentials=au;

			service.Proxy=web_proxy;
		}

		/// <summary>
		/// Same URI-and-scheme lookup as Client's credential table, without the console output.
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
				for( int i=0; i<myList.Count; i++)
				{
					Authorization_ anObj=(Authorization_) myList[i];

					if(uriObj.Equals(anObj.uriObj) && authenticationType.Equals(anObj.authenticationType))
					{
						return anObj.networkCredentialObj;
					}
				}
				return null;
			}

			#endregion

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
