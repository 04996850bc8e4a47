using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UpdateClient;
using UpdateSupport;
using Xunit;

namespace WorkTracer.Tests
{
	public class UpdateClientTests
	{
		// Answers on http://localhost/, where the client looks for CheckUpdate.asp (loopback is never
		// proxied): CheckUpdate.asp gives the service address, SOAP calls get the reply the test
		// queues for the called method.
		class FakeUpdateHost : IDisposable
		{
			readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 80);
			public readonly List<string> Requests = new List<string>();
			public readonly Dictionary<string, string> Results = new Dictionary<string, string>();
			public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

			public FakeUpdateHost()
			{
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			void Serve()
			{
				try
				{
					while (true)
						using (TcpClient client = listener.AcceptTcpClient())
							Answer(client.GetStream());
				}
				catch (Exception) { }
			}

			void Answer(NetworkStream stream)
			{
				StreamReader reader = new StreamReader(stream, Encoding.UTF8);
				string head = "", line;
				int length = 0;
				while ((line = reader.ReadLine()) != null && line.Length > 0)
				{
					head += line + "\n";
					if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(line.Substring(15).Trim());
					if (line.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase))
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
				}
				char[] body = new char[length];
				int read = 0;
				while (read < length)
					read += reader.Read(body, read, length - read);
				string request = head + new string(body);
				lock (Requests)
					Requests.Add(request);

				string type = "text/plain", reply;
				if (request.Contains("CheckUpdate.asp"))
					reply = "http://127.0.0.1:" + Port + "/UpdateHost/UpdateService.asmx\r\n";
				else if (request.StartsWith("GET "))
					reply = "part of " + request.Substring(4, request.IndexOf(' ', 4) - 4);
				else
				{
					string method = request.Substring(request.IndexOf("http://tempuri.org/") + 19);
					method = method.Substring(0, method.IndexOf('"'));
					type = "text/xml; charset=utf-8";
					reply = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
						+ "<" + method + "Response xmlns=\"http://tempuri.org/\">" + (Results.ContainsKey(method) ? Results[method] : "")
						+ "</" + method + "Response></soap:Body></soap:Envelope>";
				}
				byte[] data = Encoding.UTF8.GetBytes(reply);
				Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + type + "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write(data, 0, data.Length);
			}

			static void Write(Stream stream, string text)
			{
				byte[] data = Encoding.ASCII.GetBytes(text);
				stream.Write(data, 0, data.Length);
			}

			public void Dispose()
			{
				listener.Stop();
			}
		}

		static readonly RSAHelper Signer = new RSAHelper(1024);

		static LicenseKey MakeLicense()
		{
			RSAHelper user = new RSAHelper(1024);
			return LicenseKey.CreateLicense("WorkTracer", 17, "Ann", "Acme", "ann@example.org",
				user.GetXmlKey(false), user.GetXmlKey(true), Signer, "Issuer");
		}

		[Fact]
		public void ConnectFindsTheServiceLogsInWithTheSaltedPasswordAndReadsItsAnswers()
		{
			using (FakeUpdateHost host = new FakeUpdateHost())
			{
				LicenseKey license = MakeLicense();
				ActivationKey request = ActivationKey.CreateActivationRequest(17, "WorkTracer", "OS-1", license.PublicKey, license.PrivateKey);
				host.Results["Hello"] = "<HelloResult>s4lt</HelloResult>";
				host.Results["Activate"] = "<ActivateResult>" + WebUtility.HtmlEncode(ActivationKey.MakeActivationKey(request, 42, Signer, "Issuer").ToString())
					+ "</ActivateResult><activationID>42</activationID>";
				host.Results["GetUpdateList"] = "<GetUpdateListResult>&lt;updates /&gt;</GetUpdateListResult>";

				Client client = new Client(license, null, 0, (BuildNumber)"2.1.300");
				client.SetProxy("127.0.0.1", (ushort)host.Port, "user", "pass");
				Assert.True(client.Connect());
				Assert.Equal("s4lt", client.HelloSalt);
				Assert.Contains("/UpdateHost/CheckUpdate.asp?project=WorkTracer&build_number=2.1.300 ", host.Requests[0]);
				Assert.Contains("/UpdateHost/UpdateService.asmx ", host.Requests[2]);
				Assert.Contains("<userID>17</userID>", host.Requests[2]);
				Assert.Contains("<password>" + license.GetPassword("s4lt") + "</password>", host.Requests[2]);

				Assert.True(client.Activate("OS-1"));
				Assert.Equal(42, client.ActivationID);
				Assert.True(client.ActivateKey.ValidateSign(Signer));
				Assert.Equal("OS-1", client.ActivateKey.Binding);

				Assert.Equal("<updates />", client.GetUpdateList("en"));
				Assert.Contains("<build>2.1.300</build>", host.Requests[4]);
				Assert.Contains("<activationID>42</activationID>", host.Requests[4]);
			}
		}

		[Fact]
		public void DownloadAsksForTheRestOfTheFileAndAppendsIt()
		{
			using (FakeUpdateHost host = new FakeUpdateHost())
			{
				string file = Path.GetTempFileName();
				File.WriteAllText(file, "start|");
				long size;
				int read = new Client().Download("http://127.0.0.1/UpdateHost/update.zip", file, 6, out size);
				string text = File.ReadAllText(file);
				File.Delete(file);
				Assert.Equal("start|part of /UpdateHost/update.zip?range=6", text);
				Assert.Equal(text.Length - 6, read);
				Assert.Equal(read, size);
			}
		}

		[Fact]
		public void ConnectFailsWithoutALicenseOrAService()
		{
			using (FakeUpdateHost host = new FakeUpdateHost())
			{
				Client client = new Client(null, null, 0, (BuildNumber)"2.1.300");
				host.Results["Hello"] = "<HelloResult>s4lt</HelloResult>";
				Assert.False(client.Connect());
			}
			Client offline = new Client(MakeLicense(), null, 0, (BuildNumber)"2.1.300");
			Assert.False(offline.Connect());
			Assert.Null(offline.GetUpdateList("en"));
		}
	}
}
